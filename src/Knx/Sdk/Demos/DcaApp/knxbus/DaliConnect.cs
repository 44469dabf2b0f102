/*
 * Runs device property reads and writes over the KNX bus for the device that DcaAppMain marks as
 * current. DaliConnect keeps one shared HawkDeviceConnection: Connect builds or replaces it to
 * match DcaAppMain.Instance.NowDevice, the property calls go through it, and successful accesses
 * are reported to On_PropResult. HawkDeviceConnection creates a DeviceManagement from the active
 * project's root, connects it with fallbacks, and reconnects on demand before each property
 * access. DeviceConnection holds the device and the connection flag that the subclass updates.
 */
namespace Knx.Sdk.Demos.DcaApp.knxbus
{
    using Knx.Ets.Sdk.Project;
    using System;
    using FalconDemo.devRes;

    using Knx.Ets.Common.Types;
    using Knx.Ets.Common.Types.Enumerations;

    using Knx.Ets.Sdk.Network;
    using Knx.Ets.Sdk;

    using System.Windows.Forms;

    internal static class DaliConnect
    {

        /// <summary>
        /// Shared by every static member. The property calls use it directly, so Connect must have
        /// run first.
        /// </summary>
        private static HawkDeviceConnection mHWConnect;

        /// <summary>
        /// Raised with the bytes read or written and the request that produced them.
        /// </summary>
        public static event Func<byte[], PropReqData, int> On_PropResult;

 
        /// <summary>
        /// The existing connection is kept only while it is connected and its device address equals
        /// the current device's. Otherwise it is disposed, and a new connection-less one is made
        /// for the current device. True means the connect call returned without throwing;
        /// IsConnected reports whether the link is actually up.
        /// </summary>
        public static bool Connect()
        {
            try
            {
                if (mHWConnect != null)
                {
                    if (mHWConnect.IsConnected)
                    {
                        if (mHWConnect.Device.Address != DcaAppMain.Instance.NowDevice.Address)
                        {
                            mHWConnect.Dispose();
                            mHWConnect = new HawkDeviceConnection(DcaAppMain.Instance.NowDevice, 0, true);
                        }
                        else
                            return true;
                    }
                    else
                    {
                        mHWConnect.Dispose();
                        mHWConnect = new HawkDeviceConnection(DcaAppMain.Instance.NowDevice, 0, true);
                    }
                }
                else
                {
                    // With no connection yet and no current device, nothing is created and the
                    // result is false.
                    if (DcaAppMain.Instance.NowDevice == null)
                        return false;
                    mHWConnect = new HawkDeviceConnection(DcaAppMain.Instance.NowDevice, 0, true);
                }

                mHWConnect.Connect();
                return true;

            }
            catch
            {
                mHWConnect.Disconnect();
                return false;
            }
        }

        /// <summary>
        /// Disposing a connected HawkDeviceConnection disconnects it first. Clearing the field
        /// makes the next Connect start from scratch.
        /// </summary>
        public static void DisConnect()
        {
            try
            {
                if (mHWConnect != null)
                {
                    mHWConnect.Dispose();
                }
                mHWConnect = null;
            }
            catch
            {

            }
        }

        /// <summary>
        /// The raw calls pass the object index the caller chooses. Property_Write and Property_Read
        /// instead use index 7 inside HawkDeviceConnection.
        /// </summary>
        public static bool PropertyRawWrite(byte ObjIndex, byte pPropId, PropType pType, byte[] pData,
        ushort pStartIndex, ushort pCount)
        {
            return mHWConnect.WriteProperty(ObjIndex, pPropId, pType, pData, pStartIndex, pCount);
        }

        public static byte[] PropertyRawRead(byte ObjIndex, byte pPropId, PropType pType, ushort pStartIndex, ushort pCount)
        {
            return mHWConnect.ReadProperty(ObjIndex, pPropId, pType, pStartIndex, pCount);
        }

        /// <summary>
        /// Up to two write attempts are made; when both fail, nTryCount goes from 2 to 1 to 0 and
        /// the loop ends with false. A success stops the loop. True is returned only when
        /// On_PropResult has a handler, which is then raised with the written data.
        /// </summary>
        public static bool Property_Write(PropReqData pPropData)
        {

            bool bres = false;
            int nTryCount = 2;
            while (nTryCount > 0)
            {
                bres = mHWConnect.Property_Write(pPropData);

                if (bres == false)
                {
                    nTryCount--;
                }
                else
                {
                    break;
                }
            }

            if (bres == true)
            {                
                if(On_PropResult != null)
                {
                    On_PropResult(pPropData.nData, pPropData);
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Makes up to two attempts the same way as Property_Write, stopping at the first non-null
        /// result. On_PropResult is raised even when both attempts return null. Any exception is
        /// shown in a message box and yields null.
        /// </summary>
        public static byte[] Property_Read(PropReqData pPropData)
        {
            try
            {
                byte[] result = null;

                int nTryCount = 2;
                while (nTryCount > 0)
                {
                    // Property id 0x01 is sent as 0x81 on every attempt. The request object is set
                    // back to 0x01 after the access, so callers see their own id.
                    if (pPropData.nPropId == 0x01) pPropData.nPropId = 0x81;
                    result = mHWConnect.Property_Read(pPropData);
                    if (pPropData.nPropId == 0x81) pPropData.nPropId = 0x01;

                    if (result == null)
                    {
                        nTryCount--;
                    }
                    else if (result != null)
                    {
                        break;
                    }
                }
                On_PropResult?.Invoke(result, pPropData);

                return result;
            }
            catch(Exception e)
            {
                
                MessageBox.Show(e.ToString());
                return null;
            }

          
        }

        /// <summary>
        /// False when no connection object exists.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                if (mHWConnect != null)
                    return mHWConnect.IsConnected;
                else
                    return false;
            }
        }

    }

    
    /// <summary>
    /// Base connection: Connect and Disconnect only set the flag, and the property methods return
    /// false and null until a subclass overrides them.
    /// </summary>
    public class DeviceConnection : IDisposable
            {
                private const byte BaseObjId = 6;
                private Device mDevice;
                private bool mIsConnected;

                public byte ChannelObjId { get; private set; }

                public Device Device
                {
                    get
                    {
                        return this.mDevice;
                    }
                }

                public virtual bool IsConnected
                {
                    get
                    {
                        return this.mIsConnected;
                    }
                    protected set
                    {
                        this.mIsConnected = value;
                    }
                }

                public bool IsConnectionLess { get; internal set; }

                public DeviceConnection(Device theDevice, int theIndex = 0, bool isConnectionLess = false)
                {
                    this.mDevice = theDevice;
                    this.IsConnectionLess = isConnectionLess;
                }

                public virtual void Connect()
                {
                    this.mIsConnected = true;
                }

                /// <summary>
                /// Builds a HawkDeviceConnection for the given device, index and connection-less
                /// flag.
                /// </summary>
                public static DeviceConnection createDeviceConnection(Device theDevice, int theIndex, bool isConnectionLess = false, bool useIpConnection = false)
                {
                    return new HawkDeviceConnection(theDevice, theIndex, isConnectionLess);
                }

                public virtual void Disconnect()
                {

                    this.mIsConnected = false;
                }

                /// <summary>
                /// Only releases the device reference. The subclass closes its link before calling
                /// this.
                /// </summary>
                public virtual void Dispose()
                {
                    this.mDevice = null;
                }


        public virtual bool Property_Write(PropReqData pPropData)
        {
            return false;
        }

        public virtual byte[] Property_Read(PropReqData pPropData)
        {
            return null;
        }

    }

    /// <summary>
    /// Talks to a device through a DeviceManagement created from the active project's root. Reads
    /// and writes connect on demand while IsConnected is false.
    /// </summary>
    public class HawkDeviceConnection : DeviceConnection
    {
        private DeviceManagement mDeviceManagement;

        private Func<uint> resolveBcuKey;

        public HawkDeviceConnection(Device theDevice, int theIndex, bool isConnectionLess = false)
          : base(theDevice, theIndex, isConnectionLess)
        {

        }

        /// <summary>
        /// The management object is made once and then reused. Failed attempts end in the outer
        /// catch, which disposes the management so the next call creates a new one, and leaves
        /// IsConnected false. Errors from the attempts are not thrown to the caller.
        /// </summary>
        public override void Connect()
        {
            try
            {
                if (this.mDeviceManagement == null)
                {



                    this.IsConnected = false;

                    if (!this.Device.HasIndividualAddress || !DcaAppMain.Instance.ActiveProject.Root.IsConnectionAvailable(this.Device))
                    {


                    }

                    this.mDeviceManagement = DcaAppMain.Instance.ActiveProject.Root.CreateDeviceManagement(this.Device, this.IsConnectionLess);

                }
                if (!this.IsConnected)
                {
                    try
                    {
                        this.mDeviceManagement.Connect();
                        // The APDU length used is the smaller of the device's and the management's
                        // maximum; for example, 55 against 254 gives 55. A result of zero leaves
                        // the management's own setting unchanged.
                        ushort apduLength = (ushort)Math.Min(this.Device.ReadMaxApduLength, this.mDeviceManagement.MaxApduLength);
                        if (apduLength > 0)
                        {
                            this.mDeviceManagement.MaxUsedApduLength = apduLength;
                        }
                        this.IsConnected = true;
                    }
                    catch (Exception e)
                    {
                        // Only these two exceptions get a retry. Any other exception is rethrown
                        // to the outer catch.
                        if (!(e is NotSupportedException) && !(e is System.UnauthorizedAccessException))
                        {
                            throw;
                        }

                        int retryCount = 1;

                        // A NotSupportedException replaces the management with a
                        // connection-oriented one and records that the connection is no longer
                        // connection-less.
                        if (e is NotSupportedException)
                        {
                            this.mDeviceManagement.Disconnect();
                            this.mDeviceManagement.Dispose();

                            this.mDeviceManagement = DcaAppMain.Instance.ActiveProject.Root.CreateDeviceManagement(this.Device, false);

                            this.IsConnectionLess = false;

                        }

                        // retryCount starts at 1, so the loop allows two more connect attempts.
                        // Each UnauthorizedAccessException lowers the count; after two of them the
                        // loop ends with IsConnected still false. Any other exception leaves
                        // through the outer catch.
                        while (retryCount >= 0)
                        {
                            try
                            {
                                this.mDeviceManagement.Connect();
                                ushort apduLength = (ushort)Math.Min(this.Device.ReadMaxApduLength, this.mDeviceManagement.MaxApduLength);
                                if (apduLength > 0)
                                {
                                    this.mDeviceManagement.MaxUsedApduLength = apduLength;
                                }
                            }
                            catch (UnauthorizedAccessException)
                            {

                                retryCount -= 1;
                                continue;
                            }
                            this.IsConnected = true;
                            return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (this.mDeviceManagement != null)
                {
                    this.mDeviceManagement.Dispose();
                    this.mDeviceManagement = null;
                }
                this.IsConnected = false;

            }
        }


        /// <summary>
        /// Expects a management object to exist. Dispose calls this only while IsConnected is true.
        /// </summary>
        public override void Disconnect()
        {
            this.mDeviceManagement.Disconnect();
            this.IsConnected = false;
        }

        /// <summary>
        /// Disconnects first when connected, then disposes and clears the management before the
        /// base class drops the device.
        /// </summary>
        public override void Dispose()
        {
            if (this.IsConnected)
            {
                this.Disconnect();
            }
            if (this.mDeviceManagement != null)
            {
                this.mDeviceManagement.Dispose();
                this.mDeviceManagement = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Maps a request onto object index 7, using the request's property id and type.
        /// </summary>
        public override bool Property_Write(PropReqData pPropData)
        {
            // nElementNo is passed as the element count. nStartIndex is truncated to ushort.
            return this.WriteProperty(7, pPropData.nPropId, pPropData.nDPT, pPropData.nData, (ushort)pPropData.nStartIndex, pPropData.nElementNo);
        }

        public override byte[] Property_Read(PropReqData pPropData)
        {
            return this.ReadProperty(7, pPropData.nPropId, pPropData.nDPT, (ushort)pPropData.nStartIndex, pPropData.nElementNo);
        }
        
        /// <summary>
        /// Connects on demand. A failed connection or any exception returns null, so null covers
        /// both "no link" and "failed read". The byte count for read access comes from the property
        /// type.
        /// </summary>
        public byte[] ReadProperty(byte ObjIndex, byte pPropId, PropType pType, ushort index, ushort count)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.Connect();
                    if (this.mDeviceManagement == null || !this.IsConnected)
                    {
                        return null;
                    }
                }
                uint byteCountForReadAccess = pType.GetByteCountForReadAccess();

                return this.mDeviceManagement.ReadProperty(ObjIndex, pPropId, pType, index, count, byteCountForReadAccess);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same on-demand connect as ReadProperty. A failed connection is thrown and
        /// caught here, so every failure returns false. The write is sent to the device and also
        /// updates the project.
        /// </summary>
        public bool WriteProperty(byte ObjId, byte pPropId, PropType pType, byte[] bytes, ushort index, ushort count)
        {
            try
            {
                if (!this.IsConnected)
                {
                    this.Connect();
                    if (this.mDeviceManagement == null || !this.IsConnected)
                    {
                        throw new Exception("Write Property: Device Management: Connection failed.");
                    }
                }

                this.mDeviceManagement.WriteProperty(ObjId, pPropId, pType, index, count, bytes, null, WriteOptions.SendToDevice | WriteOptions.UpdateProject);

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

    }

}
