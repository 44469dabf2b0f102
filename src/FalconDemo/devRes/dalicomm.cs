/*
 * Holds the property ids and display lookup tables for two DALI channels, and turns a DaliCmdReq
 * into a DaliCmdOnce that describes one property access. CreateDaliOncebyDaliReq reads the active
 * channel from dalidev.DaliChn and picks that channel's entry from the two-element PID arrays. It
 * then either packs the command and its parameters as raw bytes or sets up a plain property read
 * for the Local_ types. For each command type it also fixes the wait count, the wait interval and
 * the OPFinishCode the result stands for. The dictionaries map integer indexes to label text for
 * fade times, fade rates, scenes, groups and curve levels, and each ends with a "Not Change"
 * entry.
 */
using System;
using System.Collections.Generic;
using Knx.Ets.Common.Types.Enumerations;

namespace FalconDemo.devRes
{
    static class dalicomm
    {
        /// <summary>
        /// Each PID array holds one property id per channel, indexed by dalidev.DaliChn, so channel
        /// 0 uses the first entry and channel 1 the second; CreateDaliOncebyDaliReq rejects any
        /// other channel before indexing.
        /// </summary>
        public static Byte[] PID_OP_STATUS = new Byte[2] { 201, 202 };
        /// <summary>
        /// Bus status property, read by the Local_BusInfo case, one id per channel.
        /// </summary>
        public static Byte[] PID_BUS_STATUS = new Byte[2] { 203, 204 };
        /// <summary>
        /// Request property that the raw command bytes are written to; being private, only the
        /// builder below uses it.
        /// </summary>
        static Byte[] PID_REQ_STATUS = new Byte[2] { 205, 206 };
        /// <summary>
        /// Device status property, read in element ranges by the Local_BusDev case.
        /// </summary>
        static Byte[] PID_DEVS_STATUS = new Byte[2] { 207, 208 };
        /// <summary>
        /// Fade time labels for indexes 0 to 15, with 16 meaning leave the setting as it is; the
        /// times about double every two steps, e.g. 2 is 1.0s, 4 is 2.0s and 6 is 4.0s.
        /// </summary>
        public static System.Collections.Generic.Dictionary<int, string> dicFadeTime = new Dictionary<Int32, string>()
        {
            {0, "<0.7s"},
            {1, "0.7s"},
            {2, "1.0s"},
            {3, "1.4s"},
            {4, "2.0s"},
            {5, "2.8s"},
            {6, "4.0s"},
            {7, "5.6s"},
            {8, "8.0s"},
            {9, "11.3s"},
            {10, "16s"},
            {11, "22.6s"},
            {12, "32s"},
            {13, "45.2s"},
            {14, "64s"},
            {15, "90.5s"},
            {16, "Not Change"}
        };
        /// <summary>
        /// Group labels for keys 0 to 15 counted from zero, plus 16 for no group and 17 for
        /// unchanged; dicGroup labels the same keys counting from 1.
        /// </summary>
        public static System.Collections.Generic.Dictionary<int, string> dicGroupNo = new Dictionary<Int32, string>()
        {
            {0, "Group 0"},
            {1, "Group 1"},
            {2, "Group 2"},
            {3, "Group 3"},
            {4, "Group 4"},
            {5, "Group 5"},
            {6, "Group 6"},
            {7, "Group 7"},
            {8, "Group 8"},
            {9, "Group 9"},
            {10, "Group 10"},
            {11, "Group 11"},
            {12, "Group 12"},
            {13, "Group 13"},
            {14, "Group 14"},
            {15, "Group 15"},
            {16, "Not Join"},
            {17, "Not Change"}
        };
        /// <summary>
        /// Fade rate labels: index 0 is not used, 1 to 15 fall from 358 to 2.8 steps per second,
        /// about halving every two steps (1 is 358, 3 is 179, 5 is 89), and 16 means unchanged.
        /// </summary>
        public static System.Collections.Generic.Dictionary<int, string> dicFadeRate = new Dictionary<Int32, string>()
        {
            {0, "NotUse"},
            {1, "358 Steps/s"},
            {2, "253 Steps/s"},
            {3, "179 Steps/s"},
            {4, "127 Steps/s"},
            {5, "89 Steps/s"},
            {6, "63 Steps/s"},
            {7, "45 Steps/s"},
            {8, "32 Steps/s"},
            {9, "22 Steps/s"},
            {10, "16 Steps/s"},
            {11, "11.2 Steps/s"},
            {12, "7.9 Steps/s"},
            {13, "5.6 Steps/s"},
            {14, "4.0 Steps/s"},
            {15, "2.8 Steps/s"},
            {16, "Not Change"}
        };
        /// <summary>
        /// Zero-based keys carry one-based text, so key 0 shows sceneNo.1 and key 15 shows
        /// sceneNo.16; 16 means unchanged.
        /// </summary>
        public static System.Collections.Generic.Dictionary<int, string> dicScene = new Dictionary<Int32, string>()
        {
            {0, "sceneNo.1"},
            {1, "sceneNo.2"},
            {2, "sceneNo.3"},
            {3, "sceneNo.4"},
            {4, "sceneNo.5"},
            {5, "sceneNo.6"},
            {6, "sceneNo.7"},
            {7, "sceneNo.8"},
            {8, "sceneNo.9"},
            {9, "sceneNo.10"},
            {10, "sceneNo.11"},
            {11, "sceneNo.12"},
            {12, "sceneNo.13"},
            {13, "sceneNo.14"},
            {14, "sceneNo.15"},
            {15, "sceneNo.16"},
            {16, "Not Change"}
        };
        /// <summary>
        /// Same zero-based keys and one-based text as dicScene, with 16 reading Remove where
        /// dicGroupNo has Not Join, and 17 meaning unchanged.
        /// </summary>
        public static Dictionary<int, string> dicGroup = new Dictionary<Int32, string>()
        {
            {0, "groupNo.1"},
            {1, "groupNo.2"},
            {2, "groupNo.3"},
            {3, "groupNo.4"},
            {4, "groupNo.5"},
            {5, "groupNo.6"},
            {6, "groupNo.7"},
            {7, "groupNo.8"},
            {8, "groupNo.9"},
            {9, "groupNo.10"},
            {10, "groupNo.11"},
            {11, "groupNo.12"},
            {12, "groupNo.13"},
            {13, "groupNo.14"},
            {14, "groupNo.15"},
            {15, "groupNo.16"},
            {16, "Remove" },
            {17, "Not Change"}
        };
        /// <summary>
        /// Percentage labels for levels 0 to 254, from 0% at 0 and 0.100% at 1 up to 100% at 254,
        /// each step about 2.8% above the one before (0.100, 0.103, 0.106); 255 is MASK and 256
        /// means unchanged.
        /// </summary>
        public static System.Collections.Generic.Dictionary<int, string> dicDT6CurveM = new Dictionary<Int32, string>()
        {
            {0, "0%"},
            {1, "0.100%"},
            {2, "0.103%"},
            {3, "0.106%"},
            {4, "0.109%"},
            {5, "0.112%"},
            {6, "0.115%"},
            {7, "0.118%"},
            {8, "0.121%"},
            {9, "0.124%"},
            {10, "0.128%"},
            {11, "0.131%"},
            {12, "0.135%"},
            {13, "0.139%"},
            {14, "0.143%"},
            {15, "0.147%"},
            {16, "0.151%"},
            {17, "0.155%"},
            {18, "0.159%"},
            {19, "0.163%"},
            {20, "0.168%"},
            {21, "0.173%"},
            {22, "0.177%"},
            {23, "0.182%"},
            {24, "0.187%"},
            {25, "0.193%"},
            {26, "0.198%"},
            {27, "0.203%"},
            {28, "0.209%"},
            {29, "0.215%"},
            {30, "0.221%"},
            {31, "0.227%"},
            {32, "0.233%"},
            {33, "0.24%"},
            {34, "0.246%"},
            {35, "0.253%"},
            {36, "0.26%"},
            {37, "0.267%"},
            {38, "0.275%"},
            {39, "0.282%"},
            {40, "0.29%"},
            {41, "0.298%"},
            {42, "0.306%"},
            {43, "0.315%"},
            {44, "0.324%"},
            {45, "0.332%"},
            {46, "0.342%"},
            {47, "0.351%"},
            {48, "0.361%"},
            {49, "0.371%"},
            {50, "0.381%"},
            {51, "0.392%"},
            {52, "0.402%"},
            {53, "0.414%"},
            {54, "0.425%"},
            {55, "0.437%"},
            {56, "0.449%"},
            {57, "0.461%"},
            {58, "0.474%"},
            {59, "0.487%"},
            {60, "0.501%"},
            {61, "0.515%"},
            {62, "0.529%"},
            {63, "0.543%"},
            {64, "0.559%"},
            {65, "0.574%"},
            {66, "0.59%"},
            {67, "0.606%"},
            {68, "0.623%"},
            {69, "0.64%"},
            {70, "0.658%"},
            {71, "0.676%"},
            {72, "0.695%"},
            {73, "0.714%"},
            {74, "0.734%"},
            {75, "0.754%"},
            {76, "0.775%"},
            {77, "0.796%"},
            {78, "0.819%"},
            {79, "0.841%"},
            {80, "0.864%"},
            {81, "0.888%"},
            {82, "0.913%"},
            {83, "0.938%"},
            {84, "0.964%"},
            {85, "0.991%"},
            {86, "1.018%"},
            {87, "1.047%"},
            {88, "1.076%"},
            {89, "1.105%"},
            {90, "1.136%"},
            {91, "1.167%"},
            {92, "1.2%"},
            {93, "1.233%"},
            {94, "1.267%"},
            {95, "1.302%"},
            {96, "1.338%"},
            {97, "1.375%"},
            {98, "1.413%"},
            {99, "1.452%"},
            {100, "1.492%"},
            {101, "1.534%"},
            {102, "1.576%"},
            {103, "1.62%"},
            {104, "1.665%"},
            {105, "1.711%"},
            {106, "1.758%"},
            {107, "1.807%"},
            {108, "1.857%"},
            {109, "1.908%"},
            {110, "1.961%"},
            {111, "2.015%"},
            {112, "2.071%"},
            {113, "2.128%"},
            {114, "2.187%"},
            {115, "2.248%"},
            {116, "2.31%"},
            {117, "2.374%"},
            {118, "2.44%"},
            {119, "2.507%"},
            {120, "2.577%"},
            {121, "2.648%"},
            {122, "2.721%"},
            {123, "2.797%"},
            {124, "2.874%"},
            {125, "2.954%"},
            {126, "3.035%"},
            {127, "3.119%"},
            {128, "3.206%"},
            {129, "3.294%"},
            {130, "3.386%"},
            {131, "3.479%"},
            {132, "3.576%"},
            {133, "3.675%"},
            {134, "3.776%"},
            {135, "3.881%"},
            {136, "3.988%"},
            {137, "4.099%"},
            {138, "4.212%"},
            {139, "4.329%"},
            {140, "4.449%"},
            {141, "4.572%"},
            {142, "4.698%"},
            {143, "4.828%"},
            {144, "4.962%"},
            {145, "5.099%"},
            {146, "5.24%"},
            {147, "5.385%"},
            {148, "5.535%"},
            {149, "5.688%"},
            {150, "5.845%"},
            {151, "6.007%"},
            {152, "6.173%"},
            {153, "6.344%"},
            {154, "6.52%"},
            {155, "6.7%"},
            {156, "6.886%"},
            {157, "7.076%"},
            {158, "7.272%"},
            {159, "7.473%"},
            {160, "7.68%"},
            {161, "7.893%"},
            {162, "8.111%"},
            {163, "8.336%"},
            {164, "8.567%"},
            {165, "8.804%"},
            {166, "9.047%"},
            {167, "9.298%"},
            {168, "9.555%"},
            {169, "9.82%"},
            {170, "10.091%"},
            {171, "10.371%"},
            {172, "10.658%"},
            {173, "10.953%"},
            {174, "11.256%"},
            {175, "11.568%"},
            {176, "11.888%"},
            {177, "12.217%"},
            {178, "12.555%"},
            {179, "12.902%"},
            {180, "13.26%"},
            {181, "13.627%"},
            {182, "14.004%"},
            {183, "14.391%"},
            {184, "14.79%"},
            {185, "15.199%"},
            {186, "15.62%"},
            {187, "16.052%"},
            {188, "16.496%"},
            {189, "16.953%"},
            {190, "17.422%"},
            {191, "17.905%"},
            {192, "18.4%"},
            {193, "18.909%"},
            {194, "19.433%"},
            {195, "19.971%"},
            {196, "20.524%"},
            {197, "21.092%"},
            {198, "21.675%"},
            {199, "22.275%"},
            {200, "22.892%"},
            {201, "23.526%"},
            {202, "24.177%"},
            {203, "24.846%"},
            {204, "25.534%"},
            {205, "26.241%"},
            {206, "26.967%"},
            {207, "27.713%"},
            {208, "28.48%"},
            {209, "29.269%"},
            {210, "30.079%"},
            {211, "30.911%"},
            {212, "31.767%"},
            {213, "32.646%"},
            {214, "33.55%"},
            {215, "34.479%"},
            {216, "35.433%"},
            {217, "36.414%"},
            {218, "37.422%"},
            {219, "38.457%"},
            {220, "39.522%"},
            {221, "40.616%"},
            {222, "41.74%"},
            {223, "42.895%"},
            {224, "44.083%"},
            {225, "45.303%"},
            {226, "46.557%"},
            {227, "47.846%"},
            {228, "49.17%"},
            {229, "50.531%"},
            {230, "51.93%"},
            {231, "53.367%"},
            {232, "54.844%"},
            {233, "56.362%"},
            {234, "57.922%"},
            {235, "59.526%"},
            {236, "61.173%"},
            {237, "62.866%"},
            {238, "64.607%"},
            {239, "66.395%"},
            {240, "68.233%"},
            {241, "70.121%"},
            {242, "72.062%"},
            {243, "74.057%"},
            {244, "76.107%"},
            {245, "78.213%"},
            {246, "80.378%"},
            {247, "82.603%"},
            {248, "84.889%"},
            {249, "87.239%"},
            {250, "89.654%"},
            {251, "92.135%"},
            {252, "94.686%"},
            {253, "97.307%"},
            {254, "100%"},
            {255, "MASK"},
            {256, "Not Change"},
        };
        
        /// <summary>
        /// Fills pOnceCmd from pReq and returns true when the command type is handled. It returns
        /// false for a channel other than 0 or 1, an unlisted type, an offline device under
        /// Local_DevConfig, or any exception such as too few parameters. Once the defaults below
        /// are written, a false result can leave pOnceCmd partly changed.
        /// </summary>
        public static bool CreateDaliOncebyDaliReq(DaliCmdReq pReq, ref DaliCmdOnce pOnceCmd)
        {
            try
            {
                int dalichn = dalidev.DaliChn;
                if (dalichn < 0 || dalichn > 1) return false;

                // Defaults for the raw-command cases: one element at index 1, no waiting, a
                // one-bit-set property type and an empty byte list; the Local_ cases below replace
                // some of them.
                pOnceCmd.nEleStartIndex = 1;
                pOnceCmd.nEleCnt = 1;
                pOnceCmd.nWaitCnt = 0;
                pOnceCmd.nPDT = Knx.Ets.Common.Types.Enumerations.PropType.OneBitSet;
                pOnceCmd.nRawCmd = new List<byte>();
                // Codes below the Local_ types become one raw command written to the request
                // property: the command byte first, then its parameters. The Local_ types are local
                // reads and set their own property.
                if (pReq.nCmd < DaliCmdType.Local_BusDev)
                {
                    pOnceCmd.nPropId = PID_REQ_STATUS[dalichn];
                    pOnceCmd.nRawCmd.Add((Byte)pReq.nCmd);
                    // With a null parameter array only the command byte is sent, so nRawCmd has
                    // one entry and any read of nRawCmd[1] or nRawCmd[2] in the switch ends in the
                    // catch and returns false.
                    if (pReq.nPara != null)
                    {
                        for (int i = 0; i < pReq.nPara.Length; i++)
                        {
                            pOnceCmd.nRawCmd.Add(pReq.nPara[i]);
                        }
                    }
                }
                switch (pReq.nCmd)
                {
                    case DaliCmdType.AssignShortAddr:
                        // Address assignment gets the largest budget here: 420 waits at interval
                        // 1000, a product of 420000 against 3000 for a three-wait case at the same
                        // interval.
                        pOnceCmd.nWaitCnt = 420;
                        pOnceCmd.nWaitInterval = 1000;
                        pOnceCmd.ResultOP = OPFinishCode.OPF_QUERY_MANY_Finished;
                        break;
                    case DaliCmdType.QueryDevice:
                        // nRawCmd[1] is the first parameter, the target address: 0 to 63 selects
                        // one device and gets the single-device result, while anything above, e.g.
                        // 0xFF, expects many results.
                        if (pOnceCmd.nRawCmd[1] > 63)
                        {
                            pOnceCmd.nWaitCnt = 240; //广播寻找设备时间较长，因此等待时间也较长
                            pOnceCmd.ResultOP = OPFinishCode.OPF_QUERY_MANY_Finished;
                        }
                        else
                        {
                            pOnceCmd.nWaitCnt = 3;
                            pOnceCmd.ResultOP = OPFinishCode.OPF_QUERY_ONE_Finised;
                        }
                        pOnceCmd.nWaitInterval = 1000;
                        break;
                    case DaliCmdType.ChangeGroup:
                        // A group change reads back one device, so it uses the single-device
                        // result with three waits.
                        pOnceCmd.nWaitCnt = 3;
                        pOnceCmd.ResultOP = OPFinishCode.OPF_QUERY_ONE_Finised;
                        pOnceCmd.nWaitInterval = 1000;
                        break;
                    case DaliCmdType.ConfigSave:
                        pOnceCmd.nWaitCnt = 3;
                        // The second parameter byte decides the result: a short-address store
                        // reads back one device, otherwise a first parameter of 0x80 or more is
                        // treated as a group store.
                        if (pOnceCmd.nRawCmd[2] == (byte)DALI_CList.STORE_DTR_AS_SHORT_ADDRESS)
                        {
                            pOnceCmd.ResultOP = OPFinishCode.OPF_QUERY_ONE_Finised;
                        }
                        else
                        {
                            // Example: parameters {0x85, x}, with x not the short-address store,
                            // give OPF_STORE_GRP_CFG_Finished, while {0x05, x} gives
                            // OPF_QUERY_ONE_Finised; at least two parameters are needed to reach
                            // this point.
                            if (pOnceCmd.nRawCmd[1] >= 0x80)
                            {
                                pOnceCmd.ResultOP = OPFinishCode.OPF_STORE_GRP_CFG_Finished;
                            }
                            else
                            {
                                pOnceCmd.ResultOP = OPFinishCode.OPF_QUERY_ONE_Finised;
                            }
                        }
                        pOnceCmd.nWaitInterval = 500;
                        break;
                    case DaliCmdType.SendOneCmd:
                        // SendOneCmd, TempControl and ArcControl all use three waits at interval
                        // 500 and differ only in their finish code.
                        pOnceCmd.nWaitCnt = 3;
                        pOnceCmd.ResultOP = OPFinishCode.OPF_SEND_CMD;
                        pOnceCmd.nWaitInterval = 500;
                        break;
                    case DaliCmdType.SaveScene:
                        pOnceCmd.nWaitCnt = 3;
                        pOnceCmd.ResultOP = OPFinishCode.OPF_STORE_SCENE_Finished;
                        pOnceCmd.nWaitInterval = 1000;
                        break;
                    case DaliCmdType.TempControl:
                        pOnceCmd.nWaitCnt = 3;
                        pOnceCmd.ResultOP = OPFinishCode.OPF_TC_Finished;
                        pOnceCmd.nWaitInterval = 500;
                        break;
                    case DaliCmdType.ArcControl:
                        pOnceCmd.nWaitCnt = 3;
                        pOnceCmd.ResultOP = OPFinishCode.OPF_SEND_CMD;
                        pOnceCmd.nWaitInterval = 500;
                        break;
                    case DaliCmdType.Scene:
                        pOnceCmd.nWaitCnt = 3;
                        // nRawCmd[2] is the second parameter: 0x80 or more, e.g. 0x81, gives the
                        // scene-store result, while 0x00 to 0x7F give a plain send.
                        if (pOnceCmd.nRawCmd[2] >= 0x80)
                            pOnceCmd.ResultOP = OPFinishCode.OPF_STORE_SCENE_Finished;
                        else
                            pOnceCmd.ResultOP = OPFinishCode.OPF_SEND_CMD;
                        pOnceCmd.nWaitInterval = 500;
                        break;
                    // Terminal keeps the defaults set above, including zero waits, and still
                    // returns true.
                    case DaliCmdType.Terminal:
                        break;
                    case DaliCmdType.Local_OpResult:
                        // The Local_ cases read a property rather than write a command, so the
                        // byte list is dropped and the type becomes a one-byte value.
                        pOnceCmd.nRawCmd = null;
                        pOnceCmd.nPDT = PropType.UnsignedChar;
                        pOnceCmd.nPropId = PID_OP_STATUS[dalichn];
                        break;
                    case DaliCmdType.Local_BusInfo:
                        pOnceCmd.nRawCmd = null;
                        pOnceCmd.nPDT = PropType.UnsignedChar;
                        pOnceCmd.nPropId = PID_BUS_STATUS[dalichn];
                        break;
                    case DaliCmdType.Local_BusDev:
                        pOnceCmd.nRawCmd = null;
                        pOnceCmd.nPDT = PropType.SignedChar;
                        pOnceCmd.nPropId = PID_DEVS_STATUS[dalichn];
                        // Element indexes start at 1, so the zero-based start in nPara[0] is
                        // shifted: nPara {10, 5} reads elements 11 to 15. A null or short nPara
                        // throws and ends as false.
                        pOnceCmd.nEleStartIndex = pReq.nPara[0] + 1;
                        pOnceCmd.nEleCnt = pReq.nPara[1];
                        break;
                    case DaliCmdType.Local_DevConfig:
                        pOnceCmd.nRawCmd = null;
                        // Device index nPara[0] must be marked online in dalidev.mDevicesSetting;
                        // otherwise false is returned with nRawCmd already null and the rest
                        // unfilled.
                        if (!dalidev.mDevicesSetting[pReq.nPara[0]].nConfig.nOnline) return false;
                        pOnceCmd.nPDT = PropType.SignedChar;
                        // Each device has its own property and each channel a block of 64 of them:
                        // device 5 is property 6 on channel 0 and 5 + 1 + 64 = 70 on channel 1.
                        pOnceCmd.nPropId = pReq.nPara[0] + 1 + dalichn * 64;
                        // Start and count come from nPara[1] and nPara[2], with the same one-based
                        // shift as Local_BusDev.
                        pOnceCmd.nEleStartIndex = pReq.nPara[1] + 1;
                        pOnceCmd.nEleCnt = pReq.nPara[2];
                        break;
                    default:
                        // Unlisted types are rejected, but any raw bytes already built stay in
                        // pOnceCmd.
                        return false;
                }
                return true;
            }
            catch { return false; }
        }
    }
}
