using System;
using System.AddIn;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Windows.Interop;

using Knx.Ets.Common.Types;
using Knx.Ets.Sdk;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Project;
using System.Runtime.CompilerServices;
using Knx.Sdk.Demos.DcaApp.View;
using Knx.Sdk.Demos.DcaApp.wpfRes;
using Knx.Sdk.Demos.DcaApp.ViewModel;


namespace Knx.Sdk.Demos.DcaApp
{
    /// <summary>
    /// The add in loader.
    /// </summary>
    [AddIn("Dali gateway plug", Publisher = "JALRATIX", Version = "1.3.2.5")]
    public class DcaAppMain : IDeviceConfigurationAddIn, IDisposable, IDeviceConfigurationLifeCycleEvent
    {
        #region fields

        private Logger _logger = new Logger(typeof(DcaAppMain));
        private XmlDocument _configuration;
        private XmlDocument _userConfiguration;
        /// <summary>
        /// Static, so ActiveProject is shared by every instance and holds the project from the
        /// latest Initialize.
        /// </summary>
        private static Project _project;
        private IEnumerable<Device> _devices;
        private static Device _NowDevice;
        #endregion

        /// <summary>
        /// Each construction replaces the static instance, so Instance is the add-in created last.
        /// </summary>
        private static DcaAppMain mInstance;
        public DcaAppMain()
        {
            mInstance = this;
            this.Title = "Dali Config Plug";
        }

        public static void SetNowDevice(Device pDevice)
        {
            _NowDevice = pDevice;
        }

        public void Dispose()
        {
            FalconDemo.bus.dalibus.Dispose();
        }

        /// <summary>
        /// This id is also the root element name of the configuration documents, so it must stay a
        /// valid XML name.
        /// </summary>
        public static string Id
        {
            get { return "M0085-A010B"; }
        }

        public static string ProjectNotesId
        {
            get { return "ProjectNotes"; }
        }

        /// <summary>
        /// Gets the identifier of this add in.
        /// </summary>
        public string AppId
        {
            get
            {
                return Id;
            }
        }

        /// <summary>
        /// Gets an Xml document containing the configuration of your add in.
        /// </summary>
        public XmlDocument Configuration
        {
            get
            {
                // Built on first use when the host has not supplied a document.
                return _configuration ?? (_configuration = CreateDoc());
            }
        }

        public XmlDocument UserConfiguration
        {
            get
            {
                // A fresh user configuration gets an AppTitle node holding the current Title,
                // which SetTitle reads back later.
                if (_userConfiguration == null)
                {
                    _userConfiguration = CreateDoc();
                    var addInNode = _userConfiguration.SelectSingleNode(String.Format("//{0}", AppId));
                    if (addInNode != null)
                    {
                        var appTitleNode = _userConfiguration.CreateElement(string.Empty, "AppTitle", string.Empty);
                        appTitleNode.InnerText = Title;
                        addInNode.AppendChild(appTitleNode);
                    }
                }
                return _userConfiguration;
            }
        }


        private XmlDocument CreateDoc()
        {
            var newDoc = new XmlDocument();
            var xmldecl = newDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            var root = newDoc.DocumentElement;
            // DocumentElement is still null here, so the declaration lands as the first node and
            // the root follows it.
            newDoc.InsertBefore(xmldecl, root);
            var newElem = newDoc.CreateElement(string.Empty, AppId, string.Empty);
            newDoc.AppendChild(newElem);
            return newDoc;
        }

        private string Title { get; set; }

        /// <summary>
        /// Leaves Title unchanged when the user configuration has no AppTitle node.
        /// </summary>
        private void SetTitle()
        {
            var title = UserConfiguration.SelectSingleNode(String.Format("//{0}/AppTitle", this.AppId));
            if (title != null)
            {
                Title = title.InnerText;
            }
        }

        /// <summary>
        /// Gets the add in UI, that is to be rendered in the device property window.
        /// </summary>
        /// <returns>Always null, this add in has no such UI.</returns>
        public FrameworkElement GetAddInUI()
        {

            return null;
        }

        /// <summary>
        /// This is triggerend when the SelectionChanged in device treeview is fired.
        /// </summary>
        /// <param name="selectedObjects">enumeration of selected object.</param>
        public void Ets4SelectionChanged(IEnumerable<DomObject> selectedObjects)
        {
        }

        /// <summary>
        /// This function was introduced with ETS 4.0. The specified event is called when the user selects an item in the toolbar of this add-in.
        /// </summary>
        /// <param name="itemIdentifier">The tag of the selected toolbar item.</param>
        public void ToolbarItemClick(string itemIdentifier)
        {
        }

        private IInitializationContext iInitializationContext;
        public IInitializationContext IInitializationContext
        {
            get
            {
                return iInitializationContext;
            }
        }

        /// <summary>
        /// Initialize this add-in.
        /// </summary>
        /// <param name="initializationContext">This context provides the configuration data, the user configuration, the currently eventual loaded ets project
        /// and an as api enabled ets instance.</param>
        public void Initialize(IInitializationContext initializationContext)
        {
            _configuration = initializationContext.Configuration;
            _userConfiguration = initializationContext.UserConfiguration;
            _project = initializationContext.Project;
            
            iInitializationContext = initializationContext;
            // Runs after the user configuration is taken over, so the title comes from the host's
            // document.
            SetTitle();

            // ProjectNote
            if (!initializationContext.Project.AddinData.Any())
            {
                initializationContext.Project.AddinData.Add(ProjectNotesId, new byte[0]);
            }
        }

        /// <summary>
        /// Gets the sidebar control.
        /// </summary>
        /// <param name="selectedObjects">The currently selected objects.</param>
        /// <returns>The Sidebar Control or null if there should be no sidebar control.</returns>
        public FrameworkElement GetSidebarControl(IEnumerable<object> selectedObjects)
        {
            return null;
        }

        /// <summary>
        /// Gets the sidebar properties.
        /// </summary>
        /// <param name="selectedObjects">The currently selected objects.</param>
        /// <returns>The sidebar properties or null if there are no sidebar properties.</returns>
        public FrameworkElement GetSidebarProperties(IEnumerable<object> selectedObjects)
        {
            return null;
        }

        /// <summary>
        /// takes over the given configuration without showing a dialog.
        /// </summary>
        /// <param name="configuration">configuration object.</param>
        /// <param name="userConfiguration">user configuration.</param>
        /// <returns>
        /// always false.
        /// </returns>
        public bool ShowConfigurationDialog(XmlDocument configuration, XmlDocument userConfiguration)
        {
            _configuration = configuration;
            _userConfiguration = userConfiguration;
            return false;
        }

        /// <summary>
        /// writes the Comment property of the given devices back unchanged, which touches each
        /// device without losing the user's comment.
        /// </summary>
        /// <param name="devices">devices whose comment is written.</param>
        private void EnforceWriteAccess(IEnumerable<Device> devices)
        {
            foreach (var device in devices)
            {
                device.Comment = device.Comment;
            }
        }

        /// <summary>
        /// get dca ui.
        /// </summary>
        /// <param name="devices">all devices by this add-in.</param>
        public FrameworkElement GetDcaUi(IEnumerable<Device> devices)
        {
            _devices = devices;
           // Logs the count and address plus name of every device passed in.
           _logger.Info(string.Format("DCA DEMO current selection (count {0}): {1}", _devices.Count(), string.Join(", ", _devices.Select(d => string.Format("{0} {1}", d.IndividualAddressString, d.Name)))));

            var dcaAppUi = new DcaAppUi();

            // ViewModels
            dcaAppUi.DataContext = new DcaDemoVM(devices, () => Title, _project);
            return dcaAppUi;
        }

        /// <summary>
        /// called when a project is opened.
        /// </summary>
        /// <param name="openedProject"></param>
        public void OnProjectOpened(Project openedProject)
        {
        }

        /// <summary>
        /// called when a project is closing.
        /// </summary>
        /// <param name="closingProject"></param>
        /// <param name="changesSinceProjectOpened"></param>
        public void OnProjectClosing(Project closingProject, bool changesSinceProjectOpened)
        {
        }

        public void OnDeviceAffectingOperationIsStarting(DcaLifeCycleEventReasons reason, IEnumerable<Device> affectedDevices)
        {
            // touch the comment field of the affected devices
            if (reason != DcaLifeCycleEventReasons.DevicePropertyWindowOpening)
            {
                EnforceWriteAccess(affectedDevices);
            }
        }
        // Gets Singleton instance
        public static DcaAppMain Instance
        {
            get { return mInstance; }
        }
        public Project ActiveProject
        {
            get { return _project; }
        }
        public Device NowDevice
        {
            get { return _NowDevice; }
        }
    }
}
