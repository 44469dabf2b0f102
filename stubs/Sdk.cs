// Stand-in for ETS's SDK root types (the host program cannot be had here): the object model's base,
// the logger, the life-cycle reasons and the root that opens a device management.
using System;
using Knx.Ets.Sdk.MasterData;
using Knx.Ets.Sdk.Network;
using Knx.Ets.Sdk.Project;

namespace Knx.Ets.Sdk
{
    public class DomObject
    {
        public ProjectRoot Root { get; protected set; }
    }

    public class ProjectRoot
    {
        public KnxMasterData KnxMasterData { get; } = new KnxMasterData();

        public bool IsConnectionAvailable(Device pDevice)
        {
            return pDevice != null;
        }

        public DeviceManagement CreateDeviceManagement(Device pDevice, bool pConnectionLess)
        {
            return new DeviceManagement(pDevice);
        }
    }

    public class Logger
    {
        private readonly string mName;

        public Logger(Type pType)
        {
            mName = pType.Name;
        }

        public void Info(string pText)
        {
            Console.WriteLine("[INFO] " + mName + ": " + pText);
        }
    }

    public enum DcaLifeCycleEventReasons
    {
        DevicePropertyWindowOpening,
        Download,
        Unload
    }
}
