/*
 * Holds the gateway's DALI configuration for two channels, A and B, each with 64 device slots and
 * 17 group slots, the last of which is the broadcast group. mChannel picks the active channel, and
 * the public properties read or write only that channel's arrays. InitConfig or ReadConfig must
 * run first: they load the settings from cache or file, fall back to defaults, and then build a
 * per-device backup. BackupDeviceConfig and RecoveryDeviceConfig use that backup to snapshot and
 * restore one device's settable values.
 */
using DcaApp = Knx.Sdk.Demos.DcaApp;
using System;
using System.Collections.Generic;
using System.Text;

namespace FalconDemo.devRes
{
    static class dalidev
    {
        /// <summary>
        /// Active channel, 0 or 1; every per-channel accessor masks it with &amp; 1.
        /// </summary>
        static private byte mChannel = 0;

        /// <summary>
        /// Full file path of the assembly running this code.
        /// </summary>
        static public string mDcaDllPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

        static public byte DaliChn { get { return (mChannel); } }

        static public string DaliChannelDesc
        {
            get
            {
                if (mChannel == 0) return ("A");
                else if (mChannel == 1) return ("B");
                else return ("ERROR");
            }
        }


        /// <summary>
        /// Per-channel settings with two entries once loaded; it stays null until InitConfig or
        /// ReadConfig runs, so the properties below throw before that.
        /// </summary>
        static DaliChannelSetting[] mCurrentGatewaySetting;

        /// <summary>
        /// Copy of each channel's device configs, rebuilt from mCurrentGatewaySetting after every
        /// load.
        /// </summary>
        static DaliUserSetting[] mCurrentUserConfigBackup;

        static Dictionary<string, DaliChannelSetting[]> mAutoSaveData;

        static public DALIDevConfig[] mDaliConfigBackup
        {
            get
            {
                return mCurrentUserConfigBackup[mChannel & 1].nDevice;
            }
            set
            {
                mCurrentUserConfigBackup[mChannel & 1].nDevice = value;
            }
        }

        static public DeviceSetting[] mDevicesSetting
        {
            get
            {
                return mCurrentGatewaySetting[mChannel & 1].nDevice;
            }
            set
            {
                mCurrentGatewaySetting[mChannel & 1].nDevice = value;
            }
        }

        static public GroupSetting[] mGroupsSetting
        {
            get
            {
                return mCurrentGatewaySetting[mChannel & 1].nGroup;
            }
            set
            {
                mCurrentGatewaySetting[mChannel & 1].nGroup = value;
            }
        }

        /// <summary>
        /// Slot 16 of the group array holds the broadcast entry.
        /// </summary>
        static public GroupSetting mBroadcastSetting
        {
            get
            {
                return mCurrentGatewaySetting[mChannel & 1].nGroup[16];
            }
            set
            {
                mCurrentGatewaySetting[mChannel & 1].nGroup[16] = value;
            }
        }



        static public void ChangeChannel(int pChn)
        {
            // Values above 1 are ignored and the current channel stays selected.
            if (pChn > 1) return;
            mChannel = (byte)pChn;
        }


        public static bool GetOnlineDeviceExistStatusByAddr(int pAddr, out int pDevType)
        {
            pDevType = 0;
            // True only for an online device at a valid address; pDevType then holds its type.
            if (pAddr > 63) return (false);

            if (!mDevicesSetting[pAddr].nConfig.nOnline) return (false);

            pDevType = mDevicesSetting[pAddr].nConfig.nDeviceTye;

            return (true);
        }

        /// <summary>
        /// Returns false without touching pConfig when the address is above 63 or the device is not
        /// marked online.
        /// </summary>
        public static bool GetOnlineConfigByAddr(int pAddr, ref DALIDevConfig pConfig)
        {
            if (pAddr > 63) return (false);

            if (!mDevicesSetting[pAddr].nConfig.nOnline) return (false);

            // Copies the whole struct, but nSceneLevel is an array, so it still refers to the same
            // array as the live setting.
            pConfig = mDevicesSetting[pAddr].nConfig;

            return (true);
        }


        public static int GetGroupNoByAddr(int pDevNo)
        {
            return (GetGroupNobyRegValue(mDevicesSetting[pDevNo].nConfig.nGroup0_7, 
                mDevicesSetting[pDevNo].nConfig.nGroup8_15));
        }


        /// <summary>
        /// Combines both registers into one 16-bit mask and returns a group only when exactly one
        /// bit is set: p0_7 = 0 and p8_15 = 0x04 give 0x0400, which is group 10. No bit or more
        /// than one bit gives 16, the same index as the broadcast slot.
        /// </summary>
        public static int GetGroupNobyRegValue(int p0_7, int p8_15)
        {
            int glevel = p8_15 * 0x100 + p0_7;
            switch (glevel)
            {
                case 0x0001: return (0);
                case 0x0002: return (1);
                case 0x0004: return (2);
                case 0x0008: return (3);
                case 0x0010: return (4);
                case 0x0020: return (5);
                case 0x0040: return (6);
                case 0x0080: return (7);
                case 0x0100: return (8);
                case 0x0200: return (9);
                case 0x0400: return (10);
                case 0x0800: return (11);
                case 0x1000: return (12);
                case 0x2000: return (13);
                case 0x4000: return (14);
                case 0x8000: return (15);
            }
            return 16;
        }


        /// <summary>
        /// Rebuilds both channels from scratch. Labels come from localized resource strings
        /// followed by a 1-based number, so slot 0 is shown as 1. Devices start with no group
        /// (nGroupNo 0xff) and all scene levels at 0xff, while groups 0–15 carry their own index as
        /// nGroupNo.
        /// </summary>
        private static void SetGatewaySettingToDefault()
        {
            mCurrentGatewaySetting = new DaliChannelSetting[2];
            string gr_str = DcaApp.ResourceCulture.GetString("lbl_Group_no");
            string dev_str = DcaApp.ResourceCulture.GetString("lbl_Device_no");
            string brd_str = DcaApp.ResourceCulture.GetString("lbl_Broadcast");

            for (int i = 0; i < 2; i++)
            {
                mCurrentGatewaySetting[i].nDevice = new DeviceSetting[64];
                mCurrentGatewaySetting[i].nGroup = new GroupSetting[17];
                for (int j = 0; j < 64; j++)
                {
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nSceneLevel = new int[16];
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nDevStatus = 65535;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nFadeRate = 1;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nFadeTime = 1;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nMaxLevel = 0xfe;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nMinLevel = 1;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nPowerOnLevel = 0xfe;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nGroup0_7 = 0;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nGroup8_15 = 0;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nDeviceTye = 65535;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nSystemFailureLevel = 254;
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nSceneLevel = new int[16];
                    for (int k = 0; k < 16; k++)
                        mCurrentGatewaySetting[i].nDevice[j].nConfig.nSceneLevel[k] = 0xff;
                    mCurrentGatewaySetting[i].nDevice[j].nDesc = dev_str + (j + 1).ToString();
                    mCurrentGatewaySetting[i].nDevice[j].nConfig.nGroupNo = 0xff;
                    mCurrentGatewaySetting[i].nDevice[j].nTC = 3000;
                    mCurrentGatewaySetting[i].nDevice[j].nTestLevel = 254;
                }

                for (int j = 0; j < 17; j++)
                {

                    mCurrentGatewaySetting[i].nGroup[j].nDesc = gr_str + (j + 1).ToString();
                    mCurrentGatewaySetting[i].nGroup[j].nConfig.nGroupNo = j;
                    mCurrentGatewaySetting[i].nGroup[j].nConfig.nFadeRate = 1;
                    mCurrentGatewaySetting[i].nGroup[j].nConfig.nFadeTime = 1;
                    mCurrentGatewaySetting[i].nGroup[j].nConfig.nMaxLevel = 0xfe;
                    mCurrentGatewaySetting[i].nGroup[j].nConfig.nMinLevel = 1;
                    mCurrentGatewaySetting[i].nGroup[j].nConfig.nPowerOnLevel = 0xfe;
                    mCurrentGatewaySetting[i].nGroup[j].nConfig.nSystemFailureLevel = 254;
                    mCurrentGatewaySetting[i].nGroup[j].nTC = 3000;
                    mCurrentGatewaySetting[i].nGroup[j].nTestLevel = 254;
                }


                // The seventeenth slot is relabelled as broadcast and given no group number.
                mCurrentGatewaySetting[i].nGroup[16].nDesc = brd_str;
                mCurrentGatewaySetting[i].nGroup[16].nConfig.nGroupNo = 0xff;
            }

        }


        /// <summary>
        /// A false read or any exception falls back to defaults; the backup is rebuilt either way,
        /// so it always matches what was loaded.
        /// </summary>
        public static void InitConfig(string nDeviceId)
        {
            try
            {
                if (!DcaApp.wpfRes.configFile.ReadCacheConfig(nDeviceId, ref mCurrentGatewaySetting))
                {
                    SetGatewaySettingToDefault();
                }
            }
            catch (Exception)
            {
                SetGatewaySettingToDefault();
            }
            BackupAllChannelDaliConfig();
        }

        public static void SaveCacheConfig(string nDeviceId)
        {
            try
            {
                // Write errors are swallowed, and the caller gets no signal of failure.
                DcaApp.wpfRes.configFile.WriteCacheConfig(nDeviceId, mCurrentGatewaySetting);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns the export result, or false if the export throws.
        /// </summary>
        public static bool SaveConfig(string pPath)
        {
            try
            {
                return DcaApp.wpfRes.configFile.ExportConfig(pPath, mCurrentGatewaySetting);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies only the settable levels, fade, group and scene values; the online flag, status,
        /// device type and actual level stay as they are in pOutConfig. The scene array is cloned
        /// so the copy does not share it, which requires pInConfig.nSceneLevel to be non-null.
        /// </summary>
        public static void CopyDaliConfig(DALIDevConfig pInConfig, ref DALIDevConfig pOutConfig)
        {
            pOutConfig.nFadeRate = pInConfig.nFadeRate;
            pOutConfig.nFadeTime = pInConfig.nFadeTime;
            pOutConfig.nGroup0_7 = pInConfig.nGroup0_7;
            pOutConfig.nGroup8_15 = pInConfig.nGroup8_15;
            pOutConfig.nGroupNo = pInConfig.nGroupNo;
            pOutConfig.nMaxLevel = pInConfig.nMaxLevel;
            pOutConfig.nMinLevel = pInConfig.nMinLevel;
            pOutConfig.nPowerOnLevel = pInConfig.nPowerOnLevel;
            pOutConfig.nSystemFailureLevel = pInConfig.nSystemFailureLevel;
            pOutConfig.nSceneLevel = (int[])pInConfig.nSceneLevel.Clone();
        }

        /// <summary>
        /// On failure the settings are reset to defaults rather than kept, and the return value
        /// still reports whether the import worked.
        /// </summary>
        public static bool ReadConfig(string pPath)
        {
            bool r = false;
            try
            {
                r = DcaApp.wpfRes.configFile.ImportConfig(pPath, ref mCurrentGatewaySetting);
            }
            catch (Exception)
            {

            }
            if (!r)
            {
                SetGatewaySettingToDefault();
            }

            BackupAllChannelDaliConfig();

            return r;
        }


        /// <summary>
        /// Allocates a fresh backup for both channels, which drops any earlier per-device
        /// snapshots.
        /// </summary>
        static private void BackupAllChannelDaliConfig()
        {
            mCurrentUserConfigBackup = new DaliUserSetting[2];
            for (int i = 0; i < 2; i++)
            {
                mCurrentUserConfigBackup[i].nDevice = new DALIDevConfig[64];
                for (int j = 0; j < 64; j++)
                {
                    CopyDaliConfig(mCurrentGatewaySetting[i].nDevice[j].nConfig,
                        ref mCurrentUserConfigBackup[i].nDevice[j]);
                }
            }
        }

        /// <summary>
        /// Snapshots one device on the active channel only; addresses above 63 are ignored.
        /// </summary>
        public static void BackupDeviceConfig(int pAddr)
        {
            if (pAddr > 63) return;
            if (mDaliConfigBackup == null) mDaliConfigBackup = new DALIDevConfig[64];
            CopyDaliConfig(mDevicesSetting[pAddr].nConfig, ref mDaliConfigBackup[pAddr]);
        }

        /// <summary>
        /// Writes the snapshot over the live config on the active channel; status fields keep their
        /// live values because CopyDaliConfig skips them.
        /// </summary>
        public static void RecoveryDeviceConfig(int pAddr)
        {
            if (pAddr > 63) return;
            if (mDaliConfigBackup == null) return;
            CopyDaliConfig(mDaliConfigBackup[pAddr], ref mDevicesSetting[pAddr].nConfig);
        }

    }
}
