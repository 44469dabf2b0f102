using System.Windows.Forms;

using FalconDemo.devRes;

namespace Knx.Sdk.Demos.DcaApp.daliform.subform
{
    /// <summary>
    /// Row indexes of the config grid for a device. SceneLevel starts 16 rows, 11 to 26, one per scene,
    /// so TestLevel is 27.
    /// </summary>
    static class DeviceRowsIndex
    {
        public const int Addr = 0;
        public const int Desc = 1;
        public const int DevType = 2;
        public const int Group = 3;
        public const int FadeTime = 4;
        public const int FadeRate = 5;
        public const int MaxLevel = 6;
        public const int MinLevel = 7;
        public const int PowerOnLevel = 8;
        public const int FailureLevel = 9;
        public const int PhysMinLevel = 10;
        public const int SceneLevel = 11;
        public const int TestLevel = 27;
        public const int GoToScene = 28;
        public const int TestTC = 29;
    }
    /// <summary>
    /// Row indexes of the config grid for a group, which has no type or scene rows.
    /// </summary>
    static class GroupRowsIndex
    {
        public const int Addr = 0;
        public const int Desc = 1;
        public const int FadeTime = 2;
        public const int FadeRate = 3;
        public const int MaxLevel = 4;
        public const int MinLevel = 5;
        public const int PowerOnLevel = 6;
        public const int FailureLevel = 7;
        public const int TestLevel = 8;
        public const int GoToScene = 9;
        public const int TestTC = 10;
    }
}
