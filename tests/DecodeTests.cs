/*
 * Checks how a device config is decoded from its 27 gateway elements by index. It also checks how
 * the two group registers give a group number or the broadcast slot, and how the online lookups
 * answer for present and absent addresses.
 */
using FalconDemo.devRes;
using Xunit;

namespace DcaApp.Tests
{
    public class DecodeTests
    {
        [Fact]
        public void A_device_config_read_puts_every_scene_level_in_its_own_slot()
        {
            var config = new DALIDevConfig() { nSceneLevel = new int[16] };
            // 27 elements as the gateway holds them: ballast, type, physical min, actual, max, min, power on,
            // failure, fade time/rate, groups 0-7, groups 8-15, then scenes 0 to 15.
            for (int i = 0; i < 27; i++)
            {
                dalidecode.config_update_by_index(ref config, i, (byte)(100 + i));
            }

            for (int scene = 0; scene < 16; scene++)
            {
                // Element i was given 100 + i and scenes start at element 11, so scene s holds 111
                // + s.
                Assert.Equal(111 + scene, config.nSceneLevel[scene]);
            }
            Assert.Equal(101, config.nDeviceTye);
            Assert.Equal(104, config.nMaxLevel);
            Assert.Equal(105, config.nMinLevel);
            // Element 8 packs the fade time in the high nibble and the fade rate in the low one:
            // 108 is 0x6C, which gives a time of 6 and a rate of 12.
            Assert.Equal(108 / 16, config.nFadeTime);
            Assert.Equal(108 % 16, config.nFadeRate);
        }

        [Fact]
        public void The_group_registers_give_a_group_only_for_a_single_bit()
        {
            var config = new DALIDevConfig() { nSceneLevel = new int[16] };
            dalidecode.config_update_by_index(ref config, 9, 0x00);
            // 0x04 in the groups 8 to 15 register is bit 2, so the device is in group 10.
            dalidecode.config_update_by_index(ref config, 10, 0x04);

            Assert.Equal(10, config.nGroupNo);
            Assert.Equal(10, dalidev.GetGroupNobyRegValue(config.nGroup0_7, config.nGroup8_15));
            // Two bits set, or none at all, give 16, the broadcast slot.
            Assert.Equal(16, dalidev.GetGroupNobyRegValue(0x01, 0x04));
            Assert.Equal(16, dalidev.GetGroupNobyRegValue(0, 0));
        }

        [Fact]
        public void An_online_device_is_reported_present_with_its_type_and_config()
        {
            // The settings are initialised for the gateway and channel 0 is chosen before device 9
            // is marked online, so both lookups see it.
            dalidev.InitConfig(Plugin.Gateway.Id);
            dalidev.ChangeChannel(0);
            dalidev.mDevicesSetting[9].nConfig.nOnline = true;
            dalidev.mDevicesSetting[9].nConfig.nDeviceTye = 6;
            var config = new DALIDevConfig();

            Assert.True(dalidev.GetOnlineDeviceExistStatusByAddr(9, out int type));
            Assert.Equal(6, type);
            Assert.True(dalidev.GetOnlineConfigByAddr(9, ref config));
            Assert.Equal(6, config.nDeviceTye);
            Assert.False(dalidev.GetOnlineDeviceExistStatusByAddr(10, out type));
            Assert.False(dalidev.GetOnlineConfigByAddr(10, ref config));
        }
    }
}
