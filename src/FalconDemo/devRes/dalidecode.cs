/*
 * Turns raw 16-bit DALI forward frames into readable command descriptions and folds query replies
 * into a device's configuration record. get_cmd_desc splits a frame into an address byte and a
 * command byte, then uses bit tests to pick a special, direct-arc or indirect command. mConfigMap
 * is an ordered list of query commands. config_update_by_index maps a step index to one of those
 * queries, and config_update stores the one-byte answer in the matching DALIDevConfig field.
 * get_group_no and get_groupNo_by_query both reduce group bitmasks to the lowest set bit.
 */
using System.Linq;

namespace FalconDemo.devRes
{
    static class dalidecode
    {
        /// <summary>
        /// Shared by every get_cmd_desc call; each call replaces it with a fresh instance before
        /// filling it, so no field carries over from the previous frame.
        /// </summary>
        static DaliCmdDesc mDaliCmd;
        /// <summary>
        /// Decodes one frame in order: special commands first, then the address from the high byte,
        /// then direct arc power or an indirect command from the low byte; each branch returns as
        /// soon as its description is set.
        /// </summary>
        public static DaliCmdDesc get_cmd_desc(ushort pdata)
        {
            mDaliCmd = new DaliCmdDesc();
            //special command;
            if ((pdata & 0xF000) == 0xA000 || (pdata & 0xF000) == 0xB000)
            {
                // A top nibble of 0xA or 0xB (frames 0xA000–0xBFFF) marks a special command: the
                // whole high byte, not an address, selects which one, and nIsShortAddr is left at
                // its default.
                mDaliCmd.nCmdType = DaliTelegramType.ADDR_CMD;
                // Example: 0xA300 / 0x100 = 0xA3, which is cast to the enum; a high byte with no
                // matching case leaves nCmdDesc unset.
                DALI_SPEC_CList sclist = (DALI_SPEC_CList)(((pdata / 0x100) & 0x00ff));
                switch (sclist)
                {
                    case DALI_SPEC_CList.TERMINATE:
                        mDaliCmd.nCmdDesc = "TERMINATE";
                        break;
                    case DALI_SPEC_CList.DTR:
                        mDaliCmd.nCmdDesc = "DATA TRANSFER REGISTER (DTR)";
                        break;
                    case DALI_SPEC_CList.INITIALISE:
                        mDaliCmd.nCmdDesc = "INITIALISE";
                        break;
                    case DALI_SPEC_CList.RANDOMISE:
                        mDaliCmd.nCmdDesc = "RANDOMISE";
                        break;
                    case DALI_SPEC_CList.COMPARE:
                        mDaliCmd.nCmdDesc = "COMPARE";
                        break;
                    case DALI_SPEC_CList.WITHDRAW:
                        mDaliCmd.nCmdDesc = "WITHDRAW";
                        break;
                    case DALI_SPEC_CList.SEARCHADDRH:
                        mDaliCmd.nCmdDesc = "SEARCHADDRH";
                        break;
                    case DALI_SPEC_CList.SEARCHADDRM:
                        mDaliCmd.nCmdDesc = "SEARCHADDRM";
                        break;
                    case DALI_SPEC_CList.SEARCHADDRL:
                        mDaliCmd.nCmdDesc = "SEARCHADDRL";
                        break;
                    case DALI_SPEC_CList.PROG_SHORT_ADDR:
                        mDaliCmd.nCmdDesc = "PROGRAM SHORT ADDRESS";
                        // The address sits in bits 1–6 of the low byte: for a low byte of 0x0B,
                        // 0x0B / 2 = 5 and 5 & 0x3F = 5.
                        mDaliCmd.nAddr = (pdata / 0x02) & 0x3f;
                        break;
                    case DALI_SPEC_CList.VERIFY_SHORT_ADDR:
                        mDaliCmd.nCmdDesc = "VERIFY SHORT ADDRESS";
                        mDaliCmd.nAddr = (pdata / 0x02) & 0x3f;
                        break;
                    case DALI_SPEC_CList.QUERY_SHORT_ADDR:
                        mDaliCmd.nCmdDesc = "QUERY SHORT ADDRESS";
                        break;
                }
                // Returning here keeps the address decoding below from overwriting nAddr or
                // nCmdType.
                return mDaliCmd;

            }

            //normal command;
            if ((pdata & 0x8000) > 0)
            {
                // Bit 15 set means a group address in bits 9–12, e.g. 0x9E00 / 0x200 = 0x4F and
                // 0x4F & 0x0F = 15; frames 0xA000–0xBFFF have already returned above.
                mDaliCmd.nIsShortAddr = false;
                mDaliCmd.nAddr = (((pdata / 0x200)) & 0x000f);
            }
            else
            {
                mDaliCmd.nIsShortAddr = true;
                // Bit 15 clear means a short address in bits 9–14, range 0–63, e.g. 0x0A80 / 0x200
                // = 5.
                mDaliCmd.nAddr = (((pdata / 0x200)) & 0x003f);
            }

            // Bit 8 clear selects direct arc power, whose level is the whole low byte, so 0x0A80
            // gives short address 5 with level 0x80 = 128.
            if ((pdata & 0x0100) < 1)
            {
                mDaliCmd.nCmdType = DaliTelegramType.DIRECT_CTRL;
                mDaliCmd.nPara = pdata & 0x00ff;
                mDaliCmd.nCmdDesc = "DIRECT ARC POWER(" + mDaliCmd.nPara.ToString() + ")";
                return mDaliCmd;
            }

            mDaliCmd.nCmdType = DaliTelegramType.INDIRECT_CTRL;
            // With bit 8 set, the low byte is the command code; the range checks below run before
            // the switch, so a code inside any of these ranges never reaches it.
            DALI_CList mcmd = (DALI_CList)(pdata & 0x00ff);

            if ((mcmd >= DALI_CList.GO_TO_SCENE_B) && (mcmd <= DALI_CList.GO_TO_SCENE_E))
            {
                // The scene number is the low nibble of the command code; the store, remove, group
                // and query-scene ranges below use the same nibble rule.
                mDaliCmd.nPara = (int)mcmd & 0x0f;
                mDaliCmd.nCmdDesc = "go to scene (" + mDaliCmd.nPara + ")";
                return mDaliCmd;
            }

            if ((mcmd >= DALI_CList.STORE_DTR_AS_SCENE_B) && (mcmd <= DALI_CList.STORE_DTR_AS_SCENE_E))
            {
                mDaliCmd.nPara = (int)mcmd & 0x0f;
                mDaliCmd.nCmdDesc = "store DTR as scene (" + mDaliCmd.nPara + ")";
                return mDaliCmd;
            }
            if ((mcmd >= DALI_CList.REMOVE_FROM_SCENE_B) && (mcmd <= DALI_CList.REMOVE_FROM_SCENE_E))
            {
                mDaliCmd.nPara = (int)mcmd & 0x0f;
                mDaliCmd.nCmdDesc = "remove from scene (" + mDaliCmd.nPara + ")";
                return mDaliCmd;
            }
            // Group commands likewise take group 0–15 from the low nibble of the code.
            if ((mcmd >= DALI_CList.ADD_TO_GROUP_B) && (mcmd <= DALI_CList.ADD_TO_GROUP_E))
            {
                mDaliCmd.nPara = (int)mcmd & 0x0f;
                mDaliCmd.nCmdDesc = "add to group (" + mDaliCmd.nPara + ")";
                return mDaliCmd;
            }
            if ((mcmd >= DALI_CList.REMOVE_FROM_GOURP_B) && (mcmd <= DALI_CList.REMOVE_FROM_GOURP_E))
            {
                mDaliCmd.nPara = (int)mcmd & 0x0f;
                mDaliCmd.nCmdDesc = "remove from goup (" + mDaliCmd.nPara + ")";
                return mDaliCmd;
            }
            if ((mcmd >= DALI_CList.QUERY_SCENE_LEVEL_0) && (mcmd <= DALI_CList.QUERY_SCENE_LEVEL_F))
            {
                mDaliCmd.nPara = (int)mcmd & 0x0f;
                mDaliCmd.nCmdDesc = "query scene level,scene (" + mDaliCmd.nPara + ")";
                return mDaliCmd;
            }
            if ((mcmd >= DALI_CList.QUERY_APP_EXT_CMD_B) && (mcmd <= DALI_CList.QUERY_APP_EXT_CMD_E))
            {
                // The low nibble here is taken relative to the enum value, so it equals the offset
                // within the range only if QUERY_APP_EXT_CMD_B sits on a multiple of 16.
                mDaliCmd.nPara = (int)mcmd & 0x0f;
                mDaliCmd.nCmdDesc = "query application Ext. command." + mDaliCmd.nPara + ")";
                return mDaliCmd;
            }


            // The switch is on the raw byte value; any code not listed falls to default.
            switch ((byte)mcmd)
            {
                case (byte)DALI_CList.CALL_OFF:
                    mDaliCmd.nCmdDesc = "OFF";
                    break;
                case (byte)DALI_CList.CALL_UP:
                    mDaliCmd.nCmdDesc = "UP";
                    break;
                case (byte)DALI_CList.CALL_DOWN:
                    mDaliCmd.nCmdDesc = "DOWN";
                    break;
                case (byte)DALI_CList.CALL_STEP_UP:
                    mDaliCmd.nCmdDesc = "STEP UP";
                    break;
                case (byte)DALI_CList.CALL_STEP_DOWN:
                    mDaliCmd.nCmdDesc = "STEP DOWN";
                    break;
                case (byte)DALI_CList.CALL_MAX_LEVEL:
                    mDaliCmd.nCmdDesc = "RECALL MAX LEVEL";
                    break;
                case (byte)DALI_CList.CALL_MIN_LEVEL:
                    mDaliCmd.nCmdDesc = "RECALL MIN LEVEL";
                    break;
                case (byte)DALI_CList.CALL_STEP_DOWN_OFF:
                    mDaliCmd.nCmdDesc = "STEP DOWN AND OFF";
                    break;
                case (byte)DALI_CList.CALL_STEP_UP_ON:
                    mDaliCmd.nCmdDesc = "ON AND STEP UP";
                    break;
                case (byte)DALI_CList.DEVICE_RESET:
                    mDaliCmd.nCmdDesc = "RESET";
                    break;
                case (byte)DALI_CList.STORE_ACTUAL_LEVEL_TO_DTR:
                    mDaliCmd.nCmdDesc = "STORE ACTUAL LEVEL IN THE DTR";
                    break;
                case (byte)DALI_CList.STORE_DTR_AS_MAX_LEVEL:
                    mDaliCmd.nCmdDesc = "STORE THE DTR AS MAX LEVEL";
                    break;
                case (byte)DALI_CList.STORE_DTR_AS_MIN_LEVEL:
                    mDaliCmd.nCmdDesc = "STORE THE DTR AS MIN LEVEL";
                    break;
                case (byte)DALI_CList.STORE_DTR_AS_SYS_FAILURE_LEVEL:
                    mDaliCmd.nCmdDesc = "STORE THE DTR AS SYSTEM FAILURE LEVEL";
                    break;
                case (byte)DALI_CList.STORE_DTR_AS_POWER_ON_LEVEL:
                    mDaliCmd.nCmdDesc = "STORE THE DTR AS POWER ON LEVEL";
                    break;
                case (byte)DALI_CList.STORE_DTR_AS_FADE_TIME:
                    mDaliCmd.nCmdDesc = "STORE THE DTR AS FADE TIME";
                    break;
                case (byte)DALI_CList.STORE_DTR_AS_FADE_RATE:
                    mDaliCmd.nCmdDesc = "TORE THE DTR AS FADE RATE";
                    break;
                case (byte)DALI_CList.STORE_DTR_AS_SHORT_ADDRESS:
                    mDaliCmd.nCmdDesc = "STORE DTR AS SHORT ADDRESS";
                    break;
                case (byte)DALI_CList.QUERY_STATUS:
                    mDaliCmd.nCmdDesc = "QUERY STATUS";
                    break;
                case (byte)DALI_CList.QUERY_BALLAST:
                    mDaliCmd.nCmdDesc = "QUERY BALLAST";
                    break;
                case (byte)DALI_CList.QUERY_LAMP_FAILURE:
                    mDaliCmd.nCmdDesc = "QUERY LAMP FAILURE";
                    break;
                case (byte)DALI_CList.QUERY_LAMP_POWER_ON:
                    mDaliCmd.nCmdDesc = "QUERY LAMP POWER ON";
                    break;
                case (byte)DALI_CList.QUERY_LIMIT_ERROR:
                    mDaliCmd.nCmdDesc = "QUERY LIMIT ERROR";
                    break;
                case (byte)DALI_CList.QUERY_RESET_STATE:
                    mDaliCmd.nCmdDesc = "QUERY RESET STATE";
                    break;
                case (byte)DALI_CList.QUERY_MISSING_SHORT_ADDR:
                    mDaliCmd.nCmdDesc = "QUERY MISSING SHORT ADDRESS";
                    break;
                case (byte)DALI_CList.QUERY_VERSION_NUMBER:
                    mDaliCmd.nCmdDesc = "QUERY VERSION NUMBER";
                    break;
                case (byte)DALI_CList.QUERY_CONTENT_DTR:
                    mDaliCmd.nCmdDesc = "QUERY CONTENT DTR ";
                    break;
                case (byte)DALI_CList.QUERY_DEVICE_TYPE:
                    mDaliCmd.nCmdDesc = "QUERY DEVICE TYPE";
                    break;
                case (byte)DALI_CList.QUERY_PHYS_MIN_LEVEL:
                    mDaliCmd.nCmdDesc = "QUERY PHYSICAL MINIMUM LEVEL";
                    break;
                case (byte)DALI_CList.QUERY_POWER_FAILURE:
                    mDaliCmd.nCmdDesc = "QUERY POWER FAILURE";
                    break;
                case (byte)DALI_CList.QUERY_ACTUAL_LEVEL:
                    mDaliCmd.nCmdDesc = "QUERY ACTUAL LEVEL";
                    break;
                case (byte)DALI_CList.QUERY_MAX_LEVEL:
                    mDaliCmd.nCmdDesc = "QUERY MAX LEVEL";
                    break;
                case (byte)DALI_CList.QUERY_MIN_LEVEL:
                    mDaliCmd.nCmdDesc = "QUERY MIN LEVEL";
                    break;
                case (byte)DALI_CList.QUEYR_POWER_ON_LEVEL:
                    mDaliCmd.nCmdDesc = "QUERY POWER ON LEVEL";
                    break;
                case (byte)DALI_CList.QUERY_SYSTEM_FAILURE_LEVEL:
                    mDaliCmd.nCmdDesc = "QUERY SYSTEM FAILURE LEVEL";
                    break;
                case (byte)DALI_CList.QUERY_FADE_TIME_RATE:
                    mDaliCmd.nCmdDesc = "QUERY FADE TIME / FADE RATE";
                    break;
                case (byte)DALI_CList.QUERY_GROUP_0_7:
                    mDaliCmd.nCmdDesc = "QUERY GROUPS 0-7";
                    break;
                case (byte)DALI_CList.QUERY_GROUP_8_15:
                    mDaliCmd.nCmdDesc = "QUERY GROUPS 8-15";
                    break;
                case (byte)DALI_CList.QUERY_RANDOM_ADDRESS_H:
                    mDaliCmd.nCmdDesc = "QUERY RANDOM ADDRESS (H)";
                    break;
                case (byte)DALI_CList.QUERY_RANDOM_ADDRESS_M:
                    mDaliCmd.nCmdDesc = "QUERY RANDOM ADDRESS (M)";
                    break;
                case (byte)DALI_CList.QUERY_RANDOM_ADDRESS_L:
                    mDaliCmd.nCmdDesc = "QUERY RANDOM ADDRESS (L)";
                    break;
                default:
                    // Covers every command byte not matched above, including enum values that have
                    // no case here.
                    mDaliCmd.nCmdDesc = "NOT DEFINE";
                    break;
            }
            // nPara is left at its default for these plain commands, since none of the cases set
            // it.
            return mDaliCmd;
        }


        /// <summary>
        /// Sets nGroupNo to the lowest group whose bit is set, checking groups 0–7 before 8–15:
        /// nGroup0_7 = 0x0C gives 2, and nGroup0_7 = 0 with nGroup8_15 = 0x10 gives 12. A register
        /// of 256 or more is skipped, and if no bit is found nGroupNo becomes 0xFFFF.
        /// </summary>
        public static void get_group_no(ref DEVICE_CONFIG pDev)
        {

            // Single-bit masks for bits 0–7, tested from the lowest bit up so the first hit is the
            // lowest group.
            int[] mg = new int[] { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40, 0x80 };

            if (pDev.nGroup0_7 < 256)
            {
                for (int i = 0; i < 8; i++)
                {
                    if ((pDev.nGroup0_7 & mg[i]) > 0)
                    {
                        pDev.nGroupNo = i;
                        return;
                    }
                }
            }
            if (pDev.nGroup8_15 < 256)
            {
                for (int i = 0; i < 8; i++)
                {
                    if ((pDev.nGroup8_15 & mg[i]) > 0)
                    {
                        pDev.nGroupNo = i + 8;
                        return;
                    }
                }
            }
            pDev.nGroupNo = 0xFFFF;
        }


        /// <summary>
        /// Query order walked by index: entries 0–26 are real queries (ballast through scene level
        /// F). The trailing CALL_OFF entries mark indexes that carry no configuration value.
        /// </summary>
        static DALI_CList[] mConfigMap = new DALI_CList[] {

            DALI_CList.QUERY_BALLAST,
            DALI_CList.QUERY_DEVICE_TYPE,
            DALI_CList.QUERY_PHYS_MIN_LEVEL,

            DALI_CList.QUERY_ACTUAL_LEVEL,
            DALI_CList.QUERY_MAX_LEVEL,
            DALI_CList.QUERY_MIN_LEVEL,
            DALI_CList.QUEYR_POWER_ON_LEVEL,
            DALI_CList.QUERY_SYSTEM_FAILURE_LEVEL,

            DALI_CList.QUERY_FADE_TIME_RATE,
            DALI_CList.QUERY_GROUP_0_7,
            DALI_CList.QUERY_GROUP_8_15,

            DALI_CList.QUERY_SCENE_LEVEL_0,
            DALI_CList.QUERY_SCENE_LEVEL_1,
            DALI_CList.QUERY_SCENE_LEVEL_2,
            DALI_CList.QUERY_SCENE_LEVEL_3,
            DALI_CList.QUERY_SCENE_LEVEL_4,
            DALI_CList.QUERY_SCENE_LEVEL_5,
            DALI_CList.QUERY_SCENE_LEVEL_6,
            DALI_CList.QUERY_SCENE_LEVEL_7,
            DALI_CList.QUERY_SCENE_LEVEL_8,
            DALI_CList.QUERY_SCENE_LEVEL_9,
            DALI_CList.QUERY_SCENE_LEVEL_A,
            DALI_CList.QUERY_SCENE_LEVEL_B,
            DALI_CList.QUERY_SCENE_LEVEL_C,
            DALI_CList.QUERY_SCENE_LEVEL_D,
            DALI_CList.QUERY_SCENE_LEVEL_E,
            DALI_CList.QUERY_SCENE_LEVEL_F,

            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
            DALI_CList.CALL_OFF,
        };

        /// <summary>
        /// Indexes of 32 and above return CALL_OFF without touching the array, and indexes 27–31
        /// also give CALL_OFF from the padding; pindex must not be negative.
        /// </summary>
        public static DALI_CList get_cmd_by_index(int pindex)
        {
            if (pindex >= 32) return (DALI_CList.CALL_OFF);
            return (mConfigMap[pindex]);
        }

        /// <summary>
        /// Stores one query reply byte in the field that matches the query; a command with no case
        /// and outside the scene range leaves the record unchanged. QUERY_STATUS is the only
        /// command here that marks the device online.
        /// </summary>
        public static void config_update(ref DALIDevConfig pDevice, DALI_CList pCmd, byte pData)
        {

            switch (pCmd)
            {
                case DALI_CList.QUERY_ACTUAL_LEVEL:
                    pDevice.nActualLevel = pData;
                    break;
                case DALI_CList.QUEYR_POWER_ON_LEVEL:
                    pDevice.nPowerOnLevel = pData;
                    break;
                case DALI_CList.QUERY_SYSTEM_FAILURE_LEVEL:
                    pDevice.nSystemFailureLevel = pData;
                    break;
                case DALI_CList.QUERY_BALLAST:
                    pDevice.nBallastStatus = pData;
                    break;
                case DALI_CList.QUERY_STATUS:
                    pDevice.nDevStatus = pData;
                    pDevice.nOnline = true;
                    break;
                case DALI_CList.QUERY_MIN_LEVEL:
                    pDevice.nMinLevel = pData;
                    break;
                case DALI_CList.QUERY_MAX_LEVEL:
                    pDevice.nMaxLevel = pData;
                    break;
                case DALI_CList.QUERY_GROUP_0_7:
                    pDevice.nGroup0_7 = pData;
                    // A zero mask returns 0xff, so nGroupNo keeps its previous value instead of
                    // being cleared.
                    int mLowGroupNo = get_groupNo_by_query(pData);
                    if (mLowGroupNo < 8)
                        pDevice.nGroupNo = mLowGroupNo;
                    break;
                case DALI_CList.QUERY_GROUP_8_15:
                    pDevice.nGroup8_15 = pData;
                    // Any bit set here overrides a group number taken from the 0–7 query: with the
                    // map order (0–7 first), replies 0x04 then 0x01 leave nGroupNo at 8.
                    int mHighGroupNo = get_groupNo_by_query(pData);
                    if (mHighGroupNo < 8)
                        pDevice.nGroupNo = mHighGroupNo + 8;
                    break;
                case DALI_CList.QUERY_DEVICE_TYPE:
                    pDevice.nDeviceTye = pData;
                    break;
                case DALI_CList.QUERY_FADE_TIME_RATE:
                    // The high nibble is the fade time and the low nibble the fade rate: 0x47
                    // gives time 4 and rate 7.
                    pDevice.nFadeTime = pData / 16;
                    pDevice.nFadeRate = pData % 16;
                    break;
                case DALI_CList.QUERY_PHYS_MIN_LEVEL:
                    pDevice.nPhysMinLevel = pData;
                    break;
            }
            // This check sits outside the switch because the scene queries have no case there. The
            // index is the command minus scene 0, and nSceneLevel must already be allocated with
            // enough entries (the defaults allocate 16).
            if ((pCmd >= DALI_CList.QUERY_SCENE_LEVEL_0) && (pCmd <= DALI_CList.QUERY_SCENE_LEVEL_F))
            {
                int mIndex = (int)pCmd - (int)DALI_CList.QUERY_SCENE_LEVEL_0;
                pDevice.nSceneLevel[mIndex] = pData;
            }

        }


        /// <summary>
        /// The same single-bit masks as in get_group_no, held as bytes for get_groupNo_by_query.
        /// </summary>
        static byte[] mc8BitMask = new byte[]
                {
            0x01,0x02,0x04,0x08,0x10,0x20,0x40,0x80
                };


        /// <summary>
        /// Returns the position of the lowest set bit, e.g. 0x28 gives 3, or 0xff when no bit is
        /// set; callers test the result for &lt; 8.
        /// </summary>
        private static int get_groupNo_by_query(byte pdata)
        {
            for (int i = 0; i < 8; i++)
            {
                if ((pdata & mc8BitMask[i]) > 0) return i;
            }
            return 0xff;
        }

        /// <summary>
        /// Maps a query step index to its command and stores the reply; CALL_OFF, from the padding
        /// or an out-of-range index, means nothing is written.
        /// </summary>
        public static void config_update_by_index(ref DALIDevConfig pDevice, int pIndex, byte pData)
        {
            DALI_CList mcmd = get_cmd_by_index(pIndex);
            if (mcmd == DALI_CList.CALL_OFF) return;
            config_update(ref pDevice, mcmd, pData);
        }



    }
}
