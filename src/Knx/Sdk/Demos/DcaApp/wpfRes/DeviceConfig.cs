/*
 * Row model for one device in the page lists. It shows zero-based numbers through one-based
 * display properties, and it takes its group description and type icon from the shared mainpageres
 * state. A GroupNo above 15 means no group and displays as "---".
 */
using System;
using System.Linq;

namespace Knx.Sdk.Demos.DcaApp.wpfRes
{
    public class DeviceConfig
    {
        private int level = 0;
        /// <summary>
        /// When false, DeviceTypeIcon returns an empty path, so no icon is shown.
        /// </summary>
        public bool exist = false;
        public int DeviceType { get; set; } = 0;
        public int GroupNo = 0;
        public int DeviceNo
        {
            get;set;
        }
        public string DeviceDesc
        {
            get; set;
        }
        /// <summary>
        /// One-based view of DeviceNo: DeviceNo 0 shows 1, and writing 5 stores 4.
        /// </summary>
        public int ShowDeviceNo
        {
            get
            {
                return DeviceNo + 1;
            }
            set
            {
                DeviceNo = value - 1;
            }
        }
        /// <summary>
        /// Valid groups are 0 to 15: GroupNo 3 shows "4", while 16 or 255 shows "---". GroupNoBind
        /// below gives the same number without the offset.
        /// </summary>
        public string ShowGroupNoBind
        {
            get
            {
                if (GroupNo > 15) return "---";
                return (GroupNo + 1).ToString();
            }
        }
        public string GroupNoBind
        {
            get
            {
                if (GroupNo > 15) return "---";
                return GroupNo.ToString();
            }
        }
        public string GroupDescBind
        {
            get {
                if (GroupNo > 15) return "---";
                // A group that is not loaded gives an empty description instead of indexing past
                // the list.
                if (mainpageres.mGroupConfig.Count <= GroupNo) return "";
                return mainpageres.mGroupConfig[GroupNo].GroupDesc;
                }
        }

        /// <summary>
        /// Types 1 to 8 map to the ltyp-N images, and 0xFF reuses ltyp-8. Any other type, such as 0
        /// or 9, falls back to ltyp-1. Every path is prefixed with mainpageres.mIconPath.
        /// </summary>
        public string DeviceTypeIcon
        {
            get
            {
                if (!exist) return "";
                switch (DeviceType)
                {
                    case 1:
                        return mainpageres.mIconPath + "images\\ltyp-1.png";
                    case 2:
                        return mainpageres.mIconPath + "images\\ltyp-2.png";
                    case 3:
                        return mainpageres.mIconPath + "images\\ltyp-3.png";
                    case 4:
                        return mainpageres.mIconPath + "images\\ltyp-4.png";
                    case 5:
                        return mainpageres.mIconPath + "images\\ltyp-5.png";
                    case 6:
                        return mainpageres.mIconPath + "images\\ltyp-6.png";
                    case 7:
                        return mainpageres.mIconPath + "images\\ltyp-7.png";
                    case 8:
                        return mainpageres.mIconPath + "images\\ltyp-8.png";
                    case 0xff:
                        return mainpageres.mIconPath + "images\\ltyp-8.png";
                }
                return mainpageres.mIconPath + "images\\ltyp-1.png";
            }
        }
        /// <summary>
        /// Only an upper clamp applies: setting 300 stores 254, while negative values are kept as
        /// given.
        /// </summary>
        public int Level
        {
            get { return level; }
            set
            {
                level = value;
                if (level > 254) level = 254;
            }
        }

        public string BtnConfigStr
        {
            get; set;
        }
        public string BtnTestStr
        {
            get; set;
        }
    }
}
