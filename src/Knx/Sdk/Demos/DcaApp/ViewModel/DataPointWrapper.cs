/*
 * Wraps one datapoint type or subtype as a checkable entry for one group object instance, keeping
 * IsSelected equal to whether that entry is in the instance's DatapointTypes collection. Setting
 * IsSelected adds the entry to that collection or removes it. The CollectionChanged handler copies
 * changes made from any side back into the flag. Dispose has to run before a wrapper is dropped,
 * because the subscription made in the constructor keeps the wrapper attached to the collection.
 */
namespace Knx.Sdk.Demos.DcaApp.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    using Knx.Ets.Sdk;
    using Knx.Ets.Sdk.MasterData;
    using Knx.Ets.Sdk.Project;

    public class DataPointWrapper : ViewModelBase
    {
        private bool _isSelected;

        private bool _disposed;

        public DataPointWrapper(ComObjectInstanceRef parentInstanceRef, DomObject datapoint)
        {
            ComObjectInstance = parentInstanceRef;
            DataPointType = datapoint;
            // The cast lets LINQ Contains test membership once, so the entry starts checked when
            // the type is already assigned to the group object.
            _isSelected = ((IEnumerable<DomObject>)parentInstanceRef.DatapointTypes).Contains(datapoint);
            parentInstanceRef.DatapointTypes.CollectionChanged += DatapointTypesOnCollectionChanged;
        }

        /// <summary>
        /// Only a change that lists this wrapper's own entry touches the flag. A Reset, or a change
        /// that concerns other entries only, carries this entry in neither list and leaves the flag
        /// as it is.
        /// </summary>
        private void DatapointTypesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems != null && args.NewItems.Contains(DataPointType))
            {
                _isSelected = true;
                OnPropertyChanged("IsSelected");
            }
            else if (args.OldItems != null && args.OldItems.Contains(DataPointType))
            {
                _isSelected = false;
                OnPropertyChanged("IsSelected");
            }
        }

        private ComObjectInstanceRef ComObjectInstance { get; set; }

        private DomObject DataPointType { get; set; }

        /// <summary>
        /// A plain type is compared by its own ObjectSize and a subtype by its parent type's
        /// ObjectSize. Any other kind of object counts as not matching. DeviceWrapper filters its
        /// visible list on this value.
        /// </summary>
        public bool HasCorrectLength
        {
            get
            {
                var datapointType = DataPointType as DatapointType;

                if (datapointType != null)
                {
                    return datapointType.ObjectSize == this.ComObjectInstance.ObjectSize;
                }

                var datapointSubtype = DataPointType as DatapointSubtype;
                if (datapointSubtype != null)
                {
                    return datapointSubtype.Parent.ObjectSize == this.ComObjectInstance.ObjectSize;
                }

                return false;
            }
        }

        public string Text
        {
            get
            {
                return this.DataPointType != null ? this.DataPointType.ToString() : string.Empty;
            }
        }

        public bool IsSubType
        {
            get
            {
                return this.DataPointType != null && this.DataPointType is DatapointSubtype;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                if (_isSelected != value)
                {
                    // The flag is stored before the collection is changed. If the collection then
                    // raises CollectionChanged for this entry, the handler sets the same value
                    // again, so IsSelected can be raised twice for one change.
                    _isSelected = value;
                    if (value)
                    {
                        if (IsSubType)
                        {
                            AddDatapointSubtypeToComObject((DatapointSubtype)DataPointType);
                        }
                        else
                        {
                            AddDatapointTypeToComObject((DatapointType)DataPointType);
                        }
                    }
                    else
                    {
                        if (IsSubType)
                        {
                            RemoveDatapointSubtypeFromComObject((DatapointSubtype)DataPointType);
                        }
                        else
                        {
                            RemoveDatapointTypeFromComObject((DatapointType)DataPointType);
                        }
                    }

                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Each add and remove method does nothing once ComObjectInstance is null, which Dispose
        /// sets.
        /// </summary>
        public void AddDatapointTypeToComObject(DatapointType dpt)
        {
            if (this.ComObjectInstance != null)
            {
                this.ComObjectInstance.DatapointTypes.AddDatapointType(dpt);
            }
        }

        public void AddDatapointSubtypeToComObject(DatapointSubtype dpt)
        {
            if (this.ComObjectInstance != null)
            {
                this.ComObjectInstance.DatapointTypes.AddDatapointSubType(dpt);
            }
        }

        /// <summary>
        /// The entry is wrapped in a one-element array because the collection's removal calls take
        /// a sequence.
        /// </summary>
        public void RemoveDatapointTypeFromComObject(DatapointType dpt)
        {
            if (this.ComObjectInstance != null)
            {
                this.ComObjectInstance.DatapointTypes.RemoveDatapointTypes(new[] { dpt });
            }
        }

        public void RemoveDatapointSubtypeFromComObject(DatapointSubtype dpt)
        {
            if (this.ComObjectInstance != null)
            {
                this.ComObjectInstance.DatapointTypes.RemoveDatapointSubtypes(new[] { dpt });
            }
        }

        /// <summary>
        /// Unsubscribing before the references are cleared stops a disposed wrapper from reacting
        /// to later collection changes. The _disposed flag turns a second call into a no-op.
        /// </summary>
        public override void Dispose()
        {
            if (!_disposed)
            {
                base.Dispose();
                ComObjectInstance.DatapointTypes.CollectionChanged -= DatapointTypesOnCollectionChanged;
                this.ComObjectInstance = null;
                this.DataPointType = null;
                _disposed = true;
            }
        }
    }
}
