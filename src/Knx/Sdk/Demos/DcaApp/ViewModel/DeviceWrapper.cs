/*
 * Presents a device in the main list through three parts: a filtered view of its parameters, a
 * view of its group objects, and a list of datapoint wrappers sized to match whichever group
 * object is current. Selecting a group object rebuilds the wrapper list from the KNX master data.
 * Replacing or clearing that list disposes the previous wrappers. Changes to the device's
 * CompletionStatus are passed on under the same property name.
 */
namespace Knx.Sdk.Demos.DcaApp.ViewModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;

    using Knx.Ets.Common.Types.Enumerations;
    using Knx.Ets.Sdk;
    using Knx.Ets.Sdk.MasterData;
    using Knx.Ets.Sdk.Project;

    /// <summary>
    /// Wraps a Device for the list and marks it as DcaAppMain's current device when it is
    /// constructed. It views the device's active parameters and its group objects, and follows
    /// the device's completion status and the current group object.
    /// </summary>
    public class DeviceWrapper : ViewModelBase
    {
        private readonly Device _device;

        private readonly CollectionViewSource _parameterRefViewSource;

        private readonly CollectionViewSource _comObjectSource;

        private IEnumerable<DataPointWrapper> _dataPointTypes;

        public DeviceWrapper(Device device)
        {
            _device = device;
            // With a null device no views are made, so ParameterRef and ActiveComObjects return
            // null and no handlers are attached. SetNowDevice still runs, with null.
            if (_device != null)
            {
                _parameterRefViewSource = new CollectionViewSource() { Source = _device.ParameterInstanceRefs };
                _parameterRefViewSource.Filter += OnParameterRefViewSourceOnFilter;
                _comObjectSource = new CollectionViewSource() { Source = _device.ComObjectInstanceRefs };
                ActiveComObjects.CurrentChanged += ActiveComObjectRefChanged;
                _device.PropertyChanged += DeviceOnPropertyChanged;
            }
            DcaAppMain.SetNowDevice(device);
        }

        private void DeviceOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // All other device property changes are ignored.
            if (propertyChangedEventArgs.PropertyName == "CompletionStatus")
            {
                OnPropertyChanged("CompletionStatus");
            }
        }

        private void ActiveComObjectRefChanged(object sender, System.EventArgs eventArgs)
        {
            // When there is no current item, the previous wrapper list stays in place.
            var coInstance = ActiveComObjects.CurrentItem as ComObjectInstanceRef;
            if (coInstance != null)
            {
                // Each master-data type contributes itself followed by its subtypes, all bound to
                // the current group object; a type with three subtypes yields four wrappers.
                // Assigning through the setter disposes the wrappers built for the previously
                // selected group object.
                DatapointTypes = _device.Root.KnxMasterData.DatapointTypes.SelectMany(GetDataPointTypes).Select(dpst => new DataPointWrapper(coInstance, dpst)).ToList();
                // The filter shows only wrappers whose size matches the group object's. The full
                // list, including the entries that don't match, stays in DatapointTypes.
                CollectionViewSource.GetDefaultView(DatapointTypes).Filter = o => ((DataPointWrapper)o).HasCorrectLength;
            }
        }

        /// <summary>
        /// The iterator yields lazily; the ToList call in the caller runs it to the end.
        /// </summary>
        private IEnumerable<DomObject> GetDataPointTypes(DatapointType dpt)
        {
            yield return dpt;
            foreach (var dpst in dpt.DatapointSubtypes)
            {
                yield return dpst;
            }
        }

        public string DisplayName
        {
            get
            {
                return _device != null ? _device.ToString() : string.Empty;
            }
        }

        public CompletionStatus CompletionStatus
        {
            get
            {
                return _device != null ? _device.CompletionStatus : CompletionStatus.None;
            }
        }

        private void OnParameterRefViewSourceOnFilter(object sender, FilterEventArgs args)
        {
            // Whether a parameter is listed depends on its IsActive value at the moment the view
            // applies the filter.
            args.Accepted = ((ParameterInstanceRef)args.Item).IsActive;
        }

        public ICollectionView ParameterRef
        {
            get
            {
                return _parameterRefViewSource != null ? _parameterRefViewSource.View : null;
            }
        }

        public ICollectionView ActiveComObjects
        {
            get
            {
                return _comObjectSource != null ? _comObjectSource.View : null;
            }
        }

        public IEnumerable<DataPointWrapper> DatapointTypes
        {
            get
            {
                return _dataPointTypes;
            }
            set
            {
                // Assigning the same list instance does nothing. A different list, or null, first
                // disposes every wrapper of the old list, so none of them stays subscribed to a
                // group object's collection.
                if (!ReferenceEquals(_dataPointTypes, value))
                {
                    if (_dataPointTypes != null)
                    {
                        foreach (var datapoint in _dataPointTypes)
                        {
                            datapoint.Dispose();
                        }
                    }

                    _dataPointTypes = value;
                    OnPropertyChanged("DatapointTypes");
                }
            }
        }

        /// <summary>
        /// Removing the CurrentChanged handler depends on the view existing, which holds whenever
        /// _device is non-null.
        /// </summary>
        public override void Dispose()
        {
            if (_device != null)
            {
                _device.PropertyChanged -= DeviceOnPropertyChanged;
                ActiveComObjects.CurrentChanged -= ActiveComObjectRefChanged;
            }
            // Assigning null disposes the last datapoint-type wrappers.
            DatapointTypes = null;
            base.Dispose();
        }
    }
}
