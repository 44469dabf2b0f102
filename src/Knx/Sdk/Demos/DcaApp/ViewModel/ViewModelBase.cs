/*
 * Base for the view models. It raises PropertyChanged and fills in the name from the calling
 * member when none is given. Dispose drops every subscriber, so later notifications reach nobody.
 */
namespace Knx.Sdk.Demos.DcaApp.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class ViewModelBase : INotifyPropertyChanged, IDisposable
    {

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
            PropertyChanged = null;
        }
    }
}
