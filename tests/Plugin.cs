using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FalconDemo.bus;
using FalconDemo.devRes;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Network;
using Knx.Ets.Sdk.Project;
using Knx.Sdk.Demos.DcaApp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DcaApp.Tests
{
    /// <summary>
    /// Joins the plug-in as ETS and the page do: one project with one gateway, the add-in created and
    /// initialised, the gateway as its current device, the cached config loaded and the bus worker running.
    /// </summary>
    static class Plugin
    {
        public static readonly Project Project = new Project();
        public static readonly Device Gateway = new Device(Project, "P-0001-0_DI-1", "DALI gateway", 0x1101);

        public static GatewayMemory Memory
        {
            get { return GatewayMemory.Of(Gateway); }
        }

        public static DcaAppMain Start()
        {
            var main = new DcaAppMain();
            main.Initialize(new InitializationContext() { Configuration = main.Configuration, UserConfiguration = main.UserConfiguration, Project = Project });
            DcaAppMain.SetNowDevice(Gateway);
            dalidev.InitConfig(Gateway.Id);
            dalidev.ChangeChannel(0);
            // The gateway answers every command at once: finished pairs for one command, one query, many queries and a group store.
            Memory.Put(7, 201, 1, 1, new byte[] { 0xC0, 0xF2, 0x07, 0xF2, 0x05, 0xF2, 0x06, 0xF2, 0x0C });
            dalibus.ClearWaitCmd();
            dalibus.dali_connect();
            WaitFor(() => dalibus.DaliBusState && Memory.Reads > 0);
            GatewayMemory.ClearWrites();
            return main;
        }

        /// <summary>
        /// The requests written to the current channel's request property 205 since the last Start.
        /// </summary>
        public static List<byte[]> Requests()
        {
            return GatewayMemory.Writes.Where(w => w.PropertyId == 205).Select(w => w.Data).ToList();
        }

        public static void WaitFor(Func<bool> pDone, int pSeconds = 20)
        {
            var end = DateTime.Now.AddSeconds(pSeconds);
            while (!pDone())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Waits until the worker has taken every queued request and done with it.
        /// </summary>
        public static void WaitIdle()
        {
            WaitFor(() => dalibus.WaitCmdNum == 0);
            int reads = Memory.Reads;
            WaitFor(() => Memory.Reads > reads + 1);
        }
    }
}
