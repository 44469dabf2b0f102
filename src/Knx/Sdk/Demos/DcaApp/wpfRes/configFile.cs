/*
 * Reads and writes arrays of channel settings as JSON files, either in a per-device cache under a
 * fixed folder or at a path the caller gives. The cache file name is the device id followed by
 * ".json".
 */
using System.IO;
using System.Reflection;

namespace Knx.Sdk.Demos.DcaApp.wpfRes
{
    internal static class configFile
    {
        public static string mDcaDllPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
        /// <summary>
        /// If the cache folder is missing, it is created and false is returned at once, since no
        /// cached file can exist yet. Otherwise pSaveConfig is filled from that device's .json
        /// file.
        /// </summary>
        public static bool ReadCacheConfig(string pDeviceid, ref FalconDemo.devRes.DaliChannelSetting[] pSaveConfig)
        {
            string mConfigFile = "C:\\User\\Appdata\\Dali\\ConfigCache";
            if (!Directory.Exists(mConfigFile))
            {
                Directory.CreateDirectory(mConfigFile);
                return false;
            }
            else
            {
                mConfigFile = mConfigFile + "\\" + pDeviceid + ".json";
                return json.CONFIG_FILE.dali_read_config(mConfigFile, ref pSaveConfig);
            }
        }
        public static bool WriteCacheConfig(string pDeviceid, FalconDemo.devRes.DaliChannelSetting[] pSaveConfig)
        {
            string mConfigFile = "C:\\User\\Appdata\\Dali\\ConfigCache";
            // Creating the folder first makes sure the target directory exists before the save is
            // attempted.
            if (!Directory.Exists(mConfigFile))
            {
                Directory.CreateDirectory(mConfigFile);
            }

            mConfigFile = mConfigFile + "\\" + pDeviceid + ".json";
            return json.CONFIG_FILE.dali_save_config(mConfigFile, pSaveConfig);
        }
        public static bool ImportConfig(string pPath, ref FalconDemo.devRes.DaliChannelSetting[] pSaveConfig)
        {
            return json.CONFIG_FILE.dali_read_config(pPath, ref pSaveConfig);
        }
        public static bool ExportConfig(string pPath, FalconDemo.devRes.DaliChannelSetting[] pSaveConfig)
        {
            return json.CONFIG_FILE.dali_save_config(pPath, pSaveConfig);
        }
    }
}
