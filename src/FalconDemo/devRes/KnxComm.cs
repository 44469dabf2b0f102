/*
 * Maps a payload length in bytes to the matching KNX property type, from N8 for 1 byte up to N80
 * for 10 bytes, so a property write can state its data size.
 */
using Knx.Ets.Common.Types.Enumerations;

namespace FalconDemo.devRes
{
    public static class KnxComm
    {
        public static PropType getPropDptByBytes(byte[] pBytes)
        {
            switch (pBytes.Length)
            {
                case 1:
                    return PropType.N8;
                case 2:
                    return PropType.N16;
                case 3:
                    return PropType.N24;
                case 4:
                    return PropType.N32;
                case 5:
                    return PropType.N40;
                case 6:
                    return PropType.N48;
                case 7:
                    return PropType.N56;
                case 8:
                    return PropType.N64;
                case 9:
                    return PropType.N72;
                case 10:
                    return PropType.N80;
                // Lengths of 0 or above 10 fall back to N8, and a null array throws on Length.
                default:
                    return PropType.N8;
            }
        }
    }
}
