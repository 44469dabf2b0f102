// Stand-in for ETS's device management (the host program cannot be had here) and, behind it, the
// gateway (a device that cannot be had here): the gateway's property memory. What is written is
// stored and read back, every write is recorded and printed, nothing is made up.
using System;
using System.Collections.Generic;
using System.Linq;
using Knx.Ets.Common.Types.Enumerations;
using Knx.Ets.Sdk.Project;

namespace Knx.Ets.Sdk.Network
{
    [Flags]
    public enum WriteOptions
    {
        None = 0,
        SendToDevice = 1,
        UpdateProject = 2
    }

    /// <summary>
    /// One property write as the gateway received it.
    /// </summary>
    public class PropertyWrite
    {
        public Device Device;
        public byte ObjectIndex;
        public byte PropertyId;
        public ushort Start;
        public byte[] Data;
    }

    /// <summary>
    /// The gateway's property memory, kept per device so that a reconnect sees the same data.
    /// Elements are counted from 1; what was never written reads as zero.
    /// </summary>
    public class GatewayMemory
    {
        private static readonly Dictionary<Device, GatewayMemory> mMemories = new Dictionary<Device, GatewayMemory>();
        private static readonly List<PropertyWrite> mWrites = new List<PropertyWrite>();
        private readonly Dictionary<int, List<byte>> mProperties = new Dictionary<int, List<byte>>();
        private int mReads;

        public static GatewayMemory Of(Device pDevice)
        {
            lock (mMemories)
            {
                if (!mMemories.TryGetValue(pDevice, out var memory))
                {
                    memory = new GatewayMemory();
                    mMemories[pDevice] = memory;
                }
                return memory;
            }
        }

        /// <summary>
        /// Every write to any gateway, in the order it came.
        /// </summary>
        public static List<PropertyWrite> Writes
        {
            get { lock (mWrites) return mWrites.ToList(); }
        }

        public static void ClearWrites()
        {
            lock (mWrites) mWrites.Clear();
        }

        public int Reads
        {
            get { lock (mProperties) return mReads; }
        }

        /// <summary>
        /// How many of the next reads the gateway leaves unanswered, as a busy device does; only a test sets it.
        /// </summary>
        public int Unanswered { get; set; }

        /// <summary>
        /// Stores pData at element pStart (1-based) of the property; each element is pData.Length / pCount bytes.
        /// </summary>
        public void Put(byte pObjIndex, byte pPropId, ushort pStart, ushort pCount, byte[] pData)
        {
            int size = pData.Length / Math.Max((int)pCount, 1);
            int offset = (Math.Max((int)pStart, 1) - 1) * size;
            lock (mProperties)
            {
                var bytes = Property(pObjIndex, pPropId);
                while (bytes.Count < offset + pData.Length) bytes.Add(0);
                for (int i = 0; i < pData.Length; i++) bytes[offset + i] = pData[i];
            }
        }

        public byte[] Get(byte pObjIndex, byte pPropId, ushort pStart, ushort pCount, uint pBytesPerElement)
        {
            int offset = (Math.Max((int)pStart, 1) - 1) * (int)pBytesPerElement;
            var result = new byte[pCount * pBytesPerElement];
            lock (mProperties)
            {
                mReads++;
                if (Unanswered > 0)
                {
                    Unanswered--;
                    throw new TimeoutException("The gateway did not answer.");
                }
                var bytes = Property(pObjIndex, pPropId);
                for (int i = 0; i < result.Length && offset + i < bytes.Count; i++) result[i] = bytes[offset + i];
            }
            return result;
        }

        private List<byte> Property(byte pObjIndex, byte pPropId)
        {
            int key = pObjIndex * 0x100 + pPropId;
            if (!mProperties.TryGetValue(key, out var bytes))
            {
                bytes = new List<byte>();
                mProperties[key] = bytes;
            }
            return bytes;
        }

        internal static void Record(PropertyWrite pWrite)
        {
            lock (mWrites) mWrites.Add(pWrite);
            Console.WriteLine(string.Format("gateway {0}: write object {1}, property {2}, start {3}: {4}",
                pWrite.Device.IndividualAddressString, pWrite.ObjectIndex, pWrite.PropertyId, pWrite.Start,
                BitConverter.ToString(pWrite.Data).Replace("-", " ")));
        }
    }

    /// <summary>
    /// Reads and writes a device's interface object properties.
    /// </summary>
    public class DeviceManagement : IDisposable
    {
        private Device mDevice;
        private bool mConnected;

        public DeviceManagement(Device pDevice)
        {
            mDevice = pDevice;
        }

        public ushort MaxApduLength
        {
            get { return 254; }
        }

        public ushort MaxUsedApduLength { get; set; }

        public void Connect()
        {
            if (mDevice == null) throw new ObjectDisposedException("DeviceManagement");
            mConnected = true;
        }

        public void Disconnect()
        {
            mConnected = false;
        }

        public void Dispose()
        {
            mConnected = false;
            mDevice = null;
        }

        public byte[] ReadProperty(byte pObjIndex, byte pPropId, PropType pType, ushort pStart, ushort pCount, uint pBytesPerElement)
        {
            check_connected();
            return GatewayMemory.Of(mDevice).Get(pObjIndex, pPropId, pStart, pCount, pBytesPerElement);
        }

        public void WriteProperty(byte pObjIndex, byte pPropId, PropType pType, ushort pStart, ushort pCount, byte[] pData, byte[] pKey, WriteOptions pOptions)
        {
            check_connected();
            GatewayMemory.Of(mDevice).Put(pObjIndex, pPropId, pStart, pCount, pData);
            GatewayMemory.Record(new PropertyWrite() { Device = mDevice, ObjectIndex = pObjIndex, PropertyId = pPropId, Start = pStart, Data = (byte[])pData.Clone() });
        }

        private void check_connected()
        {
            if (!mConnected) throw new InvalidOperationException("Device management is not connected.");
        }
    }
}
