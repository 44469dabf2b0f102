/*
 * Holds the enums and plain structs used along the DALI request path. DaliCmdType tags each queued
 * DaliCmdReq. dalicomm turns a request into a DaliCmdOnce, whose property ID, element range, raw
 * bytes, expected OPFinishCode and poll count drive the worker in dalibus. PropReqData carries the
 * single property read or write that the worker sends. A DaliCmdOnce with a null nRawCmd is
 * handled as a read. DALI_CList and DALI_SPEC_CList give command byte values, and the other
 * structs hold device and group configuration and settings.
 */
using System.Collections.Generic;
using Knx.Ets.Common.Types.Enumerations;

namespace FalconDemo.devRes
{
    // DALI总线命令类型
    public enum DaliCmdType
    {
        /// <summary>
        /// Idle is 0, the value an unset DaliCmdReq.nCmd holds.
        /// </summary>
        Idle = 0,
        AssignShortAddr = 1,
        QueryDevice,
        ChangeGroup,
        ConfigSave,
        SendOneCmd,
        SaveScene,
        TempControl,
        /// <summary>
        /// Explicit values restart the numbering: ArcControl is 20 so Scene is 21, and after
        /// GetOpStatus at 0xf2, Terminal becomes 0xf3.
        /// </summary>
        ArcControl = 20,
        Scene,
        GetBusStatus = 0xf1,
        GetOpStatus = 0xf2,
        Terminal,
        /// <summary>
        /// The Local_ values run from 0xf8 to 0xfb; dalireq queues Local_BusDev and Local_DevConfig
        /// as refresh requests after commands that change devices.
        /// </summary>
        Local_BusDev = 0xf8,
        Local_DevConfig = 0xf9,
        Local_BusInfo = 0xfa,
        Local_OpResult = 0xfb
    }
    // 电信类型
    public enum DaliTelegramType
    {
        DIRECT_CTRL = 0, // 24bit（16bit+CMD），正向控制设备
        INDIRECT_CTRL = 1, // 24bit（16bit+CMD），反向控制设备
        ADDR_CMD = 2,  // 25bit（9bit地址短+1Bit0+16BitCMD），取得设备回信
        ANSWER = 3  // 9bit，设备应答数据
    }
    // DALI cmd列表
    public enum DALI_CList
    {
        // 寻址命令
        CALL_OFF = 0,
        CALL_UP = 1,
        CALL_DOWN = 2,
        CALL_STEP_UP = 3,
        CALL_STEP_DOWN = 4,
        CALL_MAX_LEVEL = 5,
        CALL_MIN_LEVEL = 6,
        CALL_STEP_DOWN_OFF = 7,
        CALL_STEP_UP_ON = 8,
        /// <summary>
        /// CALL_GO_TO_SCENE_B and CALL_GO_TO_SCENE_E share 0x10 and 0x1f with GO_TO_SCENE_B and
        /// GO_TO_SCENE_E below. Equal values behave the same once cast to a byte, but ToString may
        /// return either name.
        /// </summary>
        CALL_GO_TO_SCENE_B = 0x10,
        CALL_GO_TO_SCENE_E = 0x1f,
        DEVICE_RESET = 0x20,
        STORE_ACTUAL_LEVEL_TO_DTR = 0x21,
        STORE_DTR_AS_MAX_LEVEL = 0x2a,
        STORE_DTR_AS_MIN_LEVEL = 0x2b,
        STORE_DTR_AS_SYS_FAILURE_LEVEL = 0x2c,
        STORE_DTR_AS_POWER_ON_LEVEL = 0x2d,
        STORE_DTR_AS_FADE_TIME = 0x2E,
        STORE_DTR_AS_FADE_RATE = 0x2F,
        STORE_DTR_AS_SCENE_B = 0x40,
        STORE_DTR_AS_SCENE_E = 0x4F,
        /// <summary>
        /// bus_change_address sends this value as the command byte of a ConfigSave request.
        /// </summary>
        STORE_DTR_AS_SHORT_ADDRESS = 0x80,
        QUERY_STATUS = 0x90,
        QUERY_BALLAST = 0x91,
        QUERY_LAMP_FAILURE = 0x92,
        QUERY_LAMP_POWER_ON = 0x93,
        QUERY_LIMIT_ERROR = 0x94,
        QUERY_RESET_STATE = 0x95,
        QUERY_MISSING_SHORT_ADDR = 0x96,
        QUERY_VERSION_NUMBER = 0x97,
        QUERY_CONTENT_DTR = 0x98,
        QUERY_DEVICE_TYPE = 0x99,
        QUERY_PHYS_MIN_LEVEL = 0x9a,
        QUERY_POWER_FAILURE = 0x9B,
        QUERY_ACTUAL_LEVEL = 0xa0,
        QUERY_MAX_LEVEL = 0xa1,
        QUERY_MIN_LEVEL = 0xa2,
        QUEYR_POWER_ON_LEVEL = 0xa3,
        QUERY_SYSTEM_FAILURE_LEVEL = 0xa4,
        QUERY_FADE_TIME_RATE = 0xa5,
        QUERY_GROUP_0_7 = 0xc0,
        QUERY_GROUP_8_15 = 0xc1,
        QUERY_RANDOM_ADDRESS_H = 0xc2,
        QUERY_RANDOM_ADDRESS_M = 0xc3,
        QUERY_RANDOM_ADDRESS_L = 0xc4,
        // 与广播的10bit奇偶处理结果相同
        #region  0x00-0x1f
        GO_TO_SCENE_B = 0x10,
        /// <summary>
        /// This range covers 16 values, 0x10 to 0x1f. bus_recall_scene adds a scene number from 0
        /// to 15 to GO_TO_SCENE_B, so scene 15 lands exactly on GO_TO_SCENE_E.
        /// </summary>
        GO_TO_SCENE_E = 0x1f,
        #endregion
        // 与广播的10bit奇偶处理结果相同
        #region  0x40-0x5f
        STORE_DTR_TO_SCENE_B = 0x40,
        /// <summary>
        /// STORE_DTR_TO_SCENE_B and STORE_DTR_TO_SCENE_E repeat the values of STORE_DTR_AS_SCENE_B
        /// and STORE_DTR_AS_SCENE_E, 0x40 and 0x4F. Each B to E pair in these regions spans 16
        /// values.
        /// </summary>
        STORE_DTR_TO_SCENE_E = 0x4F,
        REMOVE_FROM_SCENE_B = 0x50,
        REMOVE_FROM_SCENE_E = 0x5F,
        #endregion

        // 与广播的10bit奇偶处理结果相同
        #region  0x60-0x7f
        ADD_TO_GROUP_B = 0x60,
        ADD_TO_GROUP_E = 0x6F,
        REMOVE_FROM_GOURP_B = 0x70,
        REMOVE_FROM_GOURP_E = 0x7F,
        #endregion
        // 与广播的10bit奇偶处理结果相同
        #region  0xa0-0xbf

        QUERY_SCENE_LEVEL_0 = 0xb0,
        QUERY_SCENE_LEVEL_1 = 0xb1,
        QUERY_SCENE_LEVEL_2 = 0xb2,
        QUERY_SCENE_LEVEL_3 = 0xb3,
        QUERY_SCENE_LEVEL_4 = 0xb4,
        QUERY_SCENE_LEVEL_5 = 0xb5,
        QUERY_SCENE_LEVEL_6 = 0xb6,
        QUERY_SCENE_LEVEL_7 = 0xb7,
        QUERY_SCENE_LEVEL_8 = 0xb8,
        QUERY_SCENE_LEVEL_9 = 0xb9,
        QUERY_SCENE_LEVEL_A = 0xba,
        QUERY_SCENE_LEVEL_B = 0xbb,
        QUERY_SCENE_LEVEL_C = 0xbc,
        QUERY_SCENE_LEVEL_D = 0xbd,
        QUERY_SCENE_LEVEL_E = 0xbe,
        /// <summary>
        /// QUERY_SCENE_LEVEL_0 to QUERY_SCENE_LEVEL_F run from 0xb0 to 0xbf, so the entry for scene
        /// n is 0xb0 plus n.
        /// </summary>
        QUERY_SCENE_LEVEL_F = 0xbf,
        #endregion
        // 与广播的10bit奇偶处理结果相同
        #region  0xe0-0xff
        QUERY_APP_EXT_CMD_B = 0xe0,
        /// <summary>
        /// At 0xff, QUERY_APP_EXT_CMD_E is the largest value a command byte can hold.
        /// </summary>
        QUERY_APP_EXT_CMD_E = 0xff
        #endregion
    }

    // DALI cmd列表 扩展设备
    public enum DALI_SPEC_CList
    {
        /// <summary>
        /// These values overlap DALI_CList numerically (0xa1 is also QUERY_MAX_LEVEL), so only the
        /// enum type, not the byte, tells the two sets apart.
        /// </summary>
        TERMINATE = 0xa1,
        DTR = 0xa3,
        INITIALISE = 0xa5,
        RANDOMISE = 0xa7,
        COMPARE = 0xa9,
        WITHDRAW = 0xab,
        SEARCHADDRH = 0xb1,
        SEARCHADDRM = 0xb3,
        SEARCHADDRL = 0xb5,
        PROG_SHORT_ADDR = 0xb7,
        VERIFY_SHORT_ADDR = 0xb9,
        QUERY_SHORT_ADDR = 0xbb
    }
    // 传送控制指令用的结构体
    public struct DaliCmdReq
    {
        // 控制指令
        public DaliCmdType nCmd;     //0
        // 传送参数1--n
        public byte[] nPara;
    }
    // 转换总线命令结构
    public struct DaliCmdOnce
    {
        // 端口号(与buscomm.h PropertyID完全一致)
        public int nPropId;
        // 起始的元素序号
        public int nEleStartIndex;
        // 元素数量
        public int nEleCnt;
        // 处理发生错误
        public bool nError;
        // 等待命令处理
        public bool nIsProcess;
        // 命令字节，如果为空则为查询操作
        public List<byte> nRawCmd;
        // 预期的结果代码
        public OPFinishCode ResultOP;
        // 等待查询的次数
        public int nWaitCnt;
        // 每次查询的等待时间（毫秒）
        public int nWaitInterval;
        // 数据结构
        public Knx.Ets.Common.Types.Enumerations.PropType nPDT;
    }
    // DALI cmd描述
    public struct DaliCmdDesc
    {
        public bool nIsShortAddr;
        public int nAddr;
        public int nPara;
        public int nCmdId;
        public DaliTelegramType nCmdType;
        public string nCmdDesc;
    }
    // Dali设备配置
    public struct DALIDevConfig
    {
        public int nDevAddr;
        public bool nOnline;
        public int nGroupNo;
        public int nDevStatus;
        public int nBallastStatus;
        public int nDeviceTye;
        public int nPhysMinLevel;
        public int nActualLevel;
        public int nMaxLevel;
        public int nMinLevel;
        public int nPowerOnLevel;
        public int nSystemFailureLevel;
        public int nGroup0_7;
        public int nGroup8_15;
        /// <summary>
        /// nSceneLevel is an array, so copying a DALIDevConfig copies only the reference and both
        /// copies share the scene levels; it is null until assigned.
        /// </summary>
        public int[] nSceneLevel;
        public int nFadeTime;
        public int nFadeRate;

    }
    // Dali组配置
    public struct DALIGroupConfig
    {
        public int nGroupNo;
        public int nFadeTime;
        public int nFadeRate;
        public int nMaxLevel;
        public int nMinLevel;
        public int nPowerOnLevel;
        public int nSystemFailureLevel;
    }
    // Dali设备用户设置
    public struct DaliUserSetting
    {
        /// <summary>
        /// Null until assigned, like every array field in these structs.
        /// </summary>
        public DALIDevConfig[] nDevice;
    }
    // Dali设备描述设置
    public struct DeviceSetting
    {
        public string nDesc;
        /// <summary>
        /// Embedded by value, so a copied DeviceSetting has its own DALIDevConfig fields but still
        /// shares the nSceneLevel array.
        /// </summary>
        public DALIDevConfig nConfig;
        public bool nUseOnlineFlag;
        public bool nUpdateFlag;
        public int nTestLevel;
        public int nGotoScene;
        public int nTC;
    }
    public struct GroupSetting
    {
        public string nDesc;
        public DALIGroupConfig nConfig;
        public int nTestLevel;
        public int nGotoScene;
        public int nTC;
    }
    // 通道用设置
    public struct DaliChannelSetting
    {
        public DeviceSetting[] nDevice;
        public GroupSetting[] nGroup;
    }

    // 设备配置数据
    public struct DEVICE_CONFIG
    {
        public string nDevDesc;
        public int nDevStatus;
        public int nBallastStatus;
        public int nDeviceTye;
        public int nPhysMinLevel;
        public int nActualLevel;
        public int nMaxLevel;
        public int nMinLevel;
        public int nPowerOnLevel;
        public int nSystemFailureLevel;
        public int nGroup0_7;
        public int nGroup8_15;
        public int nGroup0_7No;
        public int nGroup8_15No;
        public int nGroupNo;
        /// <summary>
        /// As in DALIDevConfig, this array is shared between copies of the struct.
        /// </summary>
        public int[] nSceneLevel;
        public int nFadeTime;
        public int nFadeRate;
        public bool nUpdateFlag;
        public int nTestLevel;
        public int nGotoScene;
        public int nTC;
    }

    // 组配置数据
    public struct GROUP_CONFIG
    {
        public string nDesc;
        public int nFadeTime;
        public int nFadeRate;
        public int nMaxLevel;
        public int nMinLevel;
        public int nPowerOnLevel;
        public int nSystemFailureLevel;
        public int nTestLevel;
        public int nGotoScene;
        public int nTC;
    }

    // Dali 指令执行结果
    public enum OPFinishCode
    {
        /* Process Codes */
        // 地址分配指令执行成功
        OPF_ASS_Finished = 0x1,
        // 快速查询地址
        OPF_ASS_QueryFast = 0x2,
        // 增加组指令执行成功
        OPF_CHGG_Add_Finised = 0x3,
        // 移出组指令执行成功
        OPF_CHGG_Remove_Finished = 0x4,
        // 查询单个设备命令执行成功
        OPF_QUERY_ONE_Finised = 0x5,
        // 查询多个设备命令执行成功
        OPF_QUERY_MANY_Finished = 0x6,
        // 执行单个地址命令成功
        OPF_SEND_CMD = 0x7,
        // 查询单个设备中
        OPF_QUERY_ONE_STEP = 0x8, // 查询单个负载中
         // 存储地址修改完成
        OPF_STORE_CHA_Finished = 0x9,
        // 存储地址修改失败
        OPF_STORE_CHA_Failure = 0xa,
        // 存储设备配置数据执行完成
        OPF_STORE_DEV_CFG_Finished = 0xb,
        // 存储组配置数据执行完成
        OPF_STORE_GRP_CFG_Finished = 0xc,
        // 场景命令执行完毕
        OPF_STORE_SCENE_Finished = 0xd,
        // 色温命令设定完毕
        OPF_TC_Finished = 0xe,
    }

    /// <summary>
    /// Built by create_dali_prop_read and create_dali_prop_write in dalibus, which set only the
    /// object index, property ID, start index, element count, type and data. Every other field
    /// keeps its default of 0, false or null.
    /// </summary>
    public struct PropReqData
    {
        // 查询信息
        public byte nObjectIndex;
        // Object_Type
        public byte nPropId;
        /// <summary>
        /// Signed 16-bit: the read helper casts an int start index to short, so values above 32767
        /// wrap to negative.
        /// </summary>
        public short nStartIndex;
        /// <summary>
        /// One byte: writes always use 1, and reads keep only the low byte of the requested count.
        /// </summary>
        public byte nElementNo;

        // 对应于JavaScriptObject
        public PropType nDPT;
        // 传送数据
        public byte[] nData;
        public string nStringDPT;
        public string nStringData;

        // 仅仅进行AD转换，不写入数据
        public bool nOnlyRead;

        // 出错返回重发等待时间
        public int nSleepMs;
        // 轮询查询停止模式
        //  0： 不停止
        //  1： device模式，所有数据为0xff时候停止
        //  2： line模式，所有数据为0x00时候停止
        //  3： 终止卡片进程，转移到下一个序原位置
        public int nPollInterval;
        public int nPollRetryCnt;
        public byte nPollStopMode;
    }
}
