/*
 * Fixed index constants 0 to 18, one per named icon. The numbering skips DT7, so DT8 takes 13,
 * right after DT6 at 12.
 */
namespace Knx.Sdk.Demos.DcaApp.daliform.subform
{
    static class IconIdx
    {
        public const int Battery = 0;
        public const int Multicast = 1;
        public const int Timer = 2;
        public const int Download = 3;
        public const int Stop = 4;
        public const int Group = 5;
        public const int Info = 6;
        public const int DT1 = 7;
        public const int DT2 = 8;
        public const int DT3 = 9;
        public const int DT4 = 10;
        public const int DT5 = 11;
        public const int DT6 = 12;
        public const int DT8 = 13;
        public const int Setting = 14;
        public const int Save = 15;
        public const int Sync = 16;
        public const int Light = 17;
        public const int Member = 18;
    }
}
