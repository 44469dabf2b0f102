/*
 * Formats bytes as uppercase two-digit hex, each followed by a space: {0x0A, 0xFF} gives "0A FF ",
 * an empty array gives "".
 */
using System;

namespace FalconDemo.devRes
{
    static class appcomm
    {
        public static string BytesToString(Byte[] pBytes)
        {
            string str = "";
            for (int i = 0; i < pBytes.Length; i++)
            {
                str += (pBytes[i].ToString("X2") + " ");
            }
            return str;
        }
    }
}
