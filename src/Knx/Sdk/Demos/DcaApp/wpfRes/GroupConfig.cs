/*
 * Row model for one group, with the same one-based display numbering and level clamp as
 * DeviceConfig and a fixed icon.
 */
namespace Knx.Sdk.Demos.DcaApp.wpfRes
{
    public class GroupConfig
    {
        private int level = 0;
        public int GroupNo
        {
            get;set;
        }
        public string GroupDesc
        {
            get; set;
        }
        /// <summary>
        /// GroupNo 2 shows 3, but 0xFF shows 255 rather than 256. Writing a value stores one less.
        /// </summary>
        public int ShowGroupNo
        {
            get
            {
                if (GroupNo == 0xFF) return 255;
                return GroupNo + 1;
            }
            set
            {
                GroupNo = value - 1;
            }
        }
        public int Level
        {
            get { return level; }
            set { level= value;
                if (level > 254) level = 254;
            }
        }
        public string ImageSource
        {
            get
            {
                // Every group uses this same image, relative to mainpageres.mIconPath.
                return mainpageres.mIconPath + "images\\17.png";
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
