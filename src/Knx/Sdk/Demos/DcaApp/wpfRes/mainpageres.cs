/*
 * Static state shared across the page: the group and device row lists, the page status text and
 * the icon path prefix.
 */
using System.Collections.ObjectModel;

namespace Knx.Sdk.Demos.DcaApp.wpfRes
{
    internal static class mainpageres
    {
        public static ObservableCollection<GroupConfig> mGroupConfig;
        public static ObservableCollection<DeviceConfig> mDeviceConfig;
        public static PageInfo mPageInfo;
        public static string mIconPath="";
    }
}
