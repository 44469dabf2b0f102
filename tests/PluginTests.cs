/*
 * Exercises the entry class DcaAppMain directly. The tests cover how Initialize takes its title
 * and project from the context, the default configuration before any run, that device operations
 * leave device comments unchanged, and that Dispose stops the bus worker that Plugin.Start
 * launched.
 */
using System.Linq;
using System.Xml;
using Knx.Ets.Sdk;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Project;
using Knx.Sdk.Demos.DcaApp;
using Xunit;

namespace DcaApp.Tests
{
    public class PluginTests
    {
        [Fact]
        public void Initialize_takes_the_title_from_the_user_configuration_and_adds_the_notes_entry()
        {
            var project = new Project();
            var main = new DcaAppMain();
            var user = new XmlDocument();
            user.LoadXml("<M0085-A010B><AppTitle>Hall 3 gateway</AppTitle></M0085-A010B>");

            main.Initialize(new InitializationContext() { Configuration = main.Configuration, UserConfiguration = user, Project = project });

            var title = main.UserConfiguration.SelectSingleNode("//M0085-A010B/AppTitle");
            Assert.Equal("Hall 3 gateway", title.InnerText);
            Assert.Same(project, main.ActiveProject);
            // Initialize creates an entry under ProjectNotesId, and that entry has empty data.
            Assert.Empty(project.AddinData[DcaAppMain.ProjectNotesId].Data);
        }

        [Fact]
        public void A_first_run_user_configuration_holds_the_default_title()
        {
            var main = new DcaAppMain();

            // Without Initialize, the constructor already supplies both XML documents, each rooted
            // at M0085-A010B.
            Assert.Equal("Dali Config Plug", main.UserConfiguration.SelectSingleNode("//M0085-A010B/AppTitle").InnerText);
            Assert.Equal("M0085-A010B", main.Configuration.DocumentElement.Name);
        }

        [Fact]
        public void Comments_are_kept_for_operations_and_when_the_property_window_opens()
        {
            var project = new Project();
            var device = new Device(project, "P-1_DI-2", "gateway", 0x1102) { Comment = "keep" };
            var main = new DcaAppMain();

            main.OnDeviceAffectingOperationIsStarting(DcaLifeCycleEventReasons.DevicePropertyWindowOpening, new[] { device });
            Assert.Equal("keep", device.Comment);

            main.OnDeviceAffectingOperationIsStarting(DcaLifeCycleEventReasons.Download, new[] { device });
            Assert.Equal("keep", device.Comment);
        }

        [Fact]
        public void Disposing_the_plugin_stops_the_bus_worker()
        {
            var main = Plugin.Start();

            main.Dispose();

            // A false bus state alone does not prove the worker stopped. The gateway read count
            // must also stay unchanged over 2.5 s, which shows nothing is still polling.
            Plugin.WaitFor(() => !FalconDemo.bus.dalibus.DaliBusState);
            int reads = Plugin.Memory.Reads;
            System.Threading.Thread.Sleep(2500);
            Assert.Equal(reads, Plugin.Memory.Reads);
        }
    }
}
