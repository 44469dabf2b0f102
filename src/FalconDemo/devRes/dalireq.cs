/*
 * Entry points for the DALI screens. Most methods first check that the bus worker is alive and
 * otherwise show a localized message and return false; they then turn their arguments into one or
 * more DaliCmdReq entries on the dalibus queue. Commands that change devices are followed by local
 * refresh requests, first Local_BusDev and then Local_DevConfig. The queue is first in, first out,
 * so these refreshes run after the command itself. A true result only means the requests were
 * queued.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DcaApp = Knx.Sdk.Demos.DcaApp;
using FalconDemo.bus;

namespace FalconDemo.devRes
{
    static class dalireq
    {
        // 发送一条指令，进行全区域查询
        public static bool bus_query_device(byte pAddr, List<byte> pQCmd)
        {
            if (!bus_check()) return false;

            List<byte> MBox = new List<byte>();

            MBox.Add(pAddr);
            MBox.AddRange(pQCmd);
            dalibus.dali_cmd_request(DaliCmdType.QueryDevice, MBox.ToArray());
            // 如果是组地址更新地址表中配置值
            if (pAddr > 63)
            {
                // Above 63 the refresh covers all 64 device addresses: one Local_BusDev for start
                // 0 and count 64, then one Local_DevConfig of 0x1b entries from 0 for each
                // address. Counting the query, that is 66 requests.
                MBox = new List<byte>() { 0, 64 };
                dalibus.dali_cmd_request(DaliCmdType.Local_BusDev, MBox.ToArray());
                for (byte i = 0; i < 64; i++)
                {
                    MBox = new List<byte>() { i, 0,0x1b };
                    dalibus.dali_cmd_request(DaliCmdType.Local_DevConfig, MBox.ToArray());
                }
            }
            else
            {
                // For a single address, the same two refresh steps run for that device alone, with
                // a count of 1.
                MBox = new List<byte>() { pAddr, 1 };
                dalibus.dali_cmd_request(DaliCmdType.Local_BusDev, MBox.ToArray());
                MBox = new List<byte>() { pAddr, 0,0x1b };
                dalibus.dali_cmd_request(DaliCmdType.Local_DevConfig, MBox.ToArray());
            }

            return true;
        }

        // 地址分配处理
        public static bool bus_assign_addr(byte pAssMode)
        {
            if (!bus_check()) return false;

            byte[] MBox = new byte[] { pAssMode };
            dalibus.dali_cmd_request(DaliCmdType.AssignShortAddr, MBox);
            // 更新地址表中配置值
            MBox = new byte[] { 0, 64 };
            dalibus.dali_cmd_request(DaliCmdType.Local_BusDev, MBox);
            for (byte i = 0; i < 64; i++)
            {
                MBox = new byte[] { i, 0 ,0x1b};
                dalibus.dali_cmd_request(DaliCmdType.Local_DevConfig, MBox);
            }

            return true;
        }
        // 变更组号
        public static bool bus_change_group(byte pAddr, byte pDestGroup)
        {
            if (!bus_check()) return false;

            byte[] MBox = new byte[] { pAddr, pDestGroup };
            dalibus.dali_cmd_request(DaliCmdType.ChangeGroup, MBox);
            // Refreshes two config entries from index 9 for the device. This repeats bus_check,
            // which passes again unless the worker died in between.
            bus_query_device_local(pAddr, 9, 2);

            return true;
        }
        // 刷新个别设备配置（本地刷新）
        public static bool bus_query_device_local(byte pAddr, byte pStart, byte pCnt)
        {
            if (!bus_check()) return false;

            byte[] MBox = new byte[] { pAddr, 1 };
            dalibus.dali_cmd_request(DaliCmdType.Local_BusDev, MBox);
            MBox = new byte[] { pAddr,  pStart, pCnt};
            dalibus.dali_cmd_request(DaliCmdType.Local_DevConfig, MBox);

            return true;
        }
        // 刷新所有配置（本地刷新所有）
        public static bool bus_query_device_local_all()
        {
            // There is no bus_check here, so this queues even when no worker runs; the requests
            // wait for one unless dali_disconnect clears them.
            List<byte> MBox = new List<byte>() { 0, 64 };
            dalibus.dali_cmd_request(DaliCmdType.Local_BusDev, MBox.ToArray());
            for (byte i = 0; i < 64; i++)
            {
                MBox = new List<byte>() { i, 0 ,0x1b };
                dalibus.dali_cmd_request(DaliCmdType.Local_DevConfig, MBox.ToArray());
            }

            return true;
        }
        // 变更设备或者组序号
        public static bool bus_change_address(byte pAddr, byte pDestAddr)
        {
            if (!bus_check()) return false;
            // The third byte is the destination times two plus one, e.g. destination 5 gives 11.
            // Both the old and the new address are refreshed after the store.
            byte[] MBox = new byte[] { pAddr, (byte)DALI_CList.STORE_DTR_AS_SHORT_ADDRESS, (byte)(((pDestAddr) * 2) + 1) };
            dalibus.dali_cmd_request(DaliCmdType.ConfigSave, MBox);
            bus_query_device_local(pAddr, 0, 0x1b);
            bus_query_device_local(pDestAddr, 0, 0x1b);

            return true;
        }
        // 传送配置指令组
        public static bool bus_config_store(byte pAddr, List<byte> pConfig)
        {
            if (!bus_check()) return false;

            List<byte> MBox;
            int MStep = 8;

            // Config bytes go out in chunks of up to 8, each prefixed with the address, so 20
            // bytes become requests of 9, 9 and 5 bytes. An empty list sends no ConfigSave
            // request.
            for (int i = 0; i < pConfig.Count; i += MStep)
            {
                MBox = new List<byte>();
                MBox.Add(pAddr);
                MBox.AddRange(pConfig.Skip(i).Take(MStep));
                dalibus.dali_cmd_request(DaliCmdType.ConfigSave, MBox.ToArray());
            }
            // Only addresses 0 to 63 get the follow-up refresh of 27 (0x1b) entries.
            if (pAddr < 64)
            {
                bus_query_device_local(pAddr, 0, 27);
            }
            return true;
        }


      
        // 发送一条指令
        public static bool bus_one_cmd(byte[] pConfig)
        {
            if (!bus_check()) return false;

            dalibus.dali_cmd_request(DaliCmdType.SendOneCmd, pConfig);
            return true;
        }

        // 调整光强
        public static bool bus_arc_control(byte pAType, byte pAddr, byte pLevel)
        {
            if (!bus_check()) return false;

            byte[] MBox = new byte[] { pAType, pAddr, pLevel };
            dalibus.dali_cmd_request(DaliCmdType.ArcControl, MBox);
            return true;
        }
       
        // 调整色温
        public static bool bus_temperature_control(byte pAType, byte pAddr, byte pTcHi, byte pTcLo)
        {
            if (!bus_check()) return false;

            byte[] MBox = new byte[] { pAType, pAddr, pTcHi, pTcLo };
            dalibus.dali_cmd_request(DaliCmdType.TempControl, MBox);
            return true;
        }

        // 调用场景
        public static bool bus_recall_scene(byte pAType, byte pAddr, byte pSceneNo)
        {
            if (!bus_check()) return false;
            if (pSceneNo > 15) return false;

            byte[] MBox;
            if (pAType == 0)
            {
                // The address byte is the short address times two plus one, e.g. address 3 gives
                // 7; type 1 adds 0x80, so group 3 gives 0x87; type 2 sends 0xff. The command byte
                // is GO_TO_SCENE_B plus the scene, so scene 4 gives 0x14.
                MBox = new byte[] { (byte)(pAddr * 2 + 1), (byte)(DALI_CList.GO_TO_SCENE_B + pSceneNo), 0, 1 };
            }
            else if (pAType == 1)
            {
                MBox = new byte[] { (byte)(pAddr * 2 + 1 + 0x80), (byte)(DALI_CList.GO_TO_SCENE_B + pSceneNo), 0, 1 };
            }
            else if (pAType == 2)
            {
                MBox = new byte[] { 0xff, (byte)(DALI_CList.GO_TO_SCENE_B + pSceneNo), 0, 1 };
            }
            else return false;

            // Only types 0, 1 and 2 reach this point; any other type returned false without
            // queuing anything.
            dalibus.dali_cmd_request(DaliCmdType.SendOneCmd, MBox);
            return true;
        }
        // 是否连接总线
        //   true 连接正常
        public static bool bus_check()
        {
            // Every failed check shows its own message box, so each rejected helper call shows
            // one.
            if (!dalibus.DaliBusState)
            {
                string MMsg = DcaApp.ResourceCulture.GetString("message_dali_not_connected");
                MessageBox.Show(MMsg);
                return false;
            }
            return true;
        }

        public static void bus_Terminal()
        {
            // The queue is cleared before Terminal is enqueued, so the clear cannot remove it.
            // ClearWaitCmd also sets the flag that cuts short the running command's status
            // polling, and there is no bus_check.
            dalibus.ClearWaitCmd();
            dalibus.dali_cmd_request(DaliCmdType.Terminal, null);
        }
    }
}
