/*
 * Holds the main view model: the device list, the title delegate and the project notes, which are
 * kept as add-in data in the project. The constructor wraps every device once and makes the first
 * one the current item of the list's default view. ProjectNotes and Clear both work on the single
 * add-in data entry keyed by DcaAppMain.ProjectNotesId, stored as UTF-8 bytes. RelayCommand turns
 * a delegate into the ICommand that Clear exposes.
 */
namespace Knx.Sdk.Demos.DcaApp.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;

    using Knx.Ets.Sdk.Project;

    public class RelayCommand : ICommand
    {
        readonly Action<object> _execute;

        readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        /// <summary>
        /// A null canExecute makes the command always enabled, while a null execute is rejected at
        /// once.
        /// </summary>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so WPF calls CanExecute again
        /// whenever it requeries commands, not on a call from this class.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    public class DcaDemoVM : ViewModelBase
    {
        private readonly Func<string> _getTitle;

        private readonly IEnumerable<DeviceWrapper> _devices;

        private readonly Project _project;

        public DcaDemoVM(IEnumerable<Device> devices, Func<string> getTitle, Project project)
        {
            _getTitle = getTitle;
            _project = project;
            // ToList builds the wrappers once; a lazy Select would create new DeviceWrapper
            // objects on every enumeration. Each wrapper calls DcaAppMain.SetNowDevice in its
            // constructor, so the last device in the list is the current device when this line
            // finishes.
            _devices = devices.Select(device => new DeviceWrapper(device)).ToList();
            // The default view of this same list instance is the one that bound list controls
            // share, so moving it to the first item selects the first device on screen.
            var collectionView = CollectionViewSource.GetDefaultView(_devices);
            collectionView.MoveCurrentToFirst();
        }

        public string Title
        {
            get
            {
                // The delegate runs on each get and no change notification is raised, so the shown
                // title changes only when the binding reads it again.
                return _getTitle();
            }
        }

        ICommand _clear;

        public ICommand Clear
        {
            get
            {
                // The command is built on first read and cached in _clear. Deletion failures, such
                // as having no stored entry, are swallowed. The finally step still raises
                // ProjectNotes, so the view reads the notes again.
                return _clear ?? (_clear = new RelayCommand(o =>
                {
                    try
                    {
                        var addInData = _project.AddinData[DcaAppMain.ProjectNotesId];
                        _project.AddinData.Delete(addInData);
                    }
                    catch (Exception)
                    {
                        // reset to empty text not possible
                    }
                    finally
                    {
                        OnPropertyChanged("ProjectNotes");
                    }
                }));
            }
        }

        public string ProjectNotes
        {
            get
            {
                // A stored entry with null Data reads as an empty string. Any exception from the
                // lookup or the decoding returns null instead.
                try
                {
                    var data = _project.AddinData[DcaAppMain.ProjectNotesId].Data;
                    return data != null ? System.Text.Encoding.UTF8.GetString(data) : string.Empty;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            set
            {
                // Comparing against the stored text skips a rewrite when nothing changed. The old
                // entry is deleted and the new one is added in finally, so the add runs whether or
                // not a delete took place. For example, "ab" is stored as the two bytes 0x61 0x62.
                if (!string.Equals(ProjectNotes, value))
                {
                    try
                    {
                        var addInData = _project.AddinData[DcaAppMain.ProjectNotesId];
                        _project.AddinData.Delete(addInData);
                    }
                    catch (Exception)
                    {
                        // no notes entry stored yet: the first save only adds one
                    }
                    finally
                    {
                        _project.AddinData.Add(DcaAppMain.ProjectNotesId, System.Text.Encoding.UTF8.GetBytes(value));
                        OnPropertyChanged("ProjectNotes");
                    }
                }
            }
        }

        public IEnumerable<DeviceWrapper> Devices
        {
            get
            {
                return _devices;
            }
        }

        /// <summary>
        /// Device wrappers are disposed before the base class clears PropertyChanged.
        /// </summary>
        public override void Dispose()
        {
            foreach (var deviceViewModel in _devices)
            {
                deviceViewModel.Dispose();
            }
            base.Dispose();
        }
    }
}
