// Stand-in for ETS's add-in views (the host program cannot be had here). The interfaces declare only
// members whose signatures carry no WPF type, since Mono cannot load a class that implements an
// interface method naming one; a host calls GetDcaUi on the plug-in itself.
using System.Collections.Generic;
using System.Xml;
using Knx.Ets.Sdk.Project;

namespace Knx.Ets.Sdk.AddIns.AddInViews
{
    public interface IInitializationContext
    {
        XmlDocument Configuration { get; }
        XmlDocument UserConfiguration { get; }
        Project.Project Project { get; }
    }

    /// <summary>
    /// The context that the host hands to Initialize.
    /// </summary>
    public class InitializationContext : IInitializationContext
    {
        public XmlDocument Configuration { get; set; }
        public XmlDocument UserConfiguration { get; set; }
        public Project.Project Project { get; set; }
    }

    public interface IDeviceConfigurationAddIn
    {
        string AppId { get; }
        XmlDocument Configuration { get; }
        XmlDocument UserConfiguration { get; }
        void Initialize(IInitializationContext initializationContext);
        bool ShowConfigurationDialog(XmlDocument configuration, XmlDocument userConfiguration);
    }

    public interface IDeviceConfigurationLifeCycleEvent
    {
        void OnDeviceAffectingOperationIsStarting(DcaLifeCycleEventReasons reason, IEnumerable<Device> affectedDevices);
    }
}
