using System;
using System.Windows;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Project;
using Knx.Sdk.Demos.DcaApp;

namespace DcaHost
{
    /// <summary>
    /// Does ETS's part and no more: a project with one gateway, the plug-in loaded and initialised, its page in a window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var project = new Project();
            var gateway = new Device(project, "P-0001-0_DI-1", "KNX DALI gateway", 0x1101);

            var main = new DcaAppMain();
            // As on a first run, ETS hands back the add-in's own configuration documents.
            main.Initialize(new InitializationContext() { Configuration = main.Configuration, UserConfiguration = main.UserConfiguration, Project = project });

            var window = new Window() { Title = gateway.ToString(), Width = 1100, Height = 700, Content = main.GetDcaUi(new[] { gateway }) };
            window.Closed += (s, e) => main.Dispose();
            new Application().Run(window);
        }
    }
}
