/*
 * Round-trips the per-channel DALI settings through a config file and checks the failure paths. An
 * export holds both channels, and an import restores each of them together with the config backup.
 * Unparsable input resets everything to the defaults. A path whose folder does not exist makes
 * both export entry points return false. A file that another stream has locked makes the import
 * return false instead of throwing.
 */
using System.IO;
using FalconDemo.devRes;
using Knx.Sdk.Demos.DcaApp.wpfRes;
using Xunit;

namespace DcaApp.Tests
{
    public class ConfigFileTests
    {
        [Fact]
        public void An_exported_configuration_imports_back_on_both_channels()
        {
            Plugin.Start();
            string path = Path.GetTempFileName();
            dalidev.mDevicesSetting[4].nDesc = "Corridor";
            dalidev.mDevicesSetting[4].nConfig.nSceneLevel[11] = 77;
            dalidev.mGroupsSetting[2].nDesc = "Hall";
            // Device 4 gets a different name on channel 1, so the import test can tell the two
            // channels apart.
            dalidev.ChangeChannel(1);
            dalidev.mDevicesSetting[4].nDesc = "Stairs";
            dalidev.SaveConfig(path);

            // Back on channel 0 the values are overwritten, so only the import can bring back
            // "Corridor" and 77.
            dalidev.ChangeChannel(0);
            dalidev.mDevicesSetting[4].nDesc = "changed";
            dalidev.mDevicesSetting[4].nConfig.nSceneLevel[11] = 1;
            Assert.True(dalidev.ReadConfig(path));

            Assert.Equal("Corridor", dalidev.mDevicesSetting[4].nDesc);
            Assert.Equal(77, dalidev.mDevicesSetting[4].nConfig.nSceneLevel[11]);
            // The import also refreshes mDaliConfigBackup, not just the live settings.
            Assert.Equal(77, dalidev.mDaliConfigBackup[4].nSceneLevel[11]);
            Assert.Equal("Hall", dalidev.mGroupsSetting[2].nDesc);
            dalidev.ChangeChannel(1);
            Assert.Equal("Stairs", dalidev.mDevicesSetting[4].nDesc);
            dalidev.ChangeChannel(0);
            File.Delete(path);
        }

        [Fact]
        public void A_failed_import_falls_back_to_the_defaults()
        {
            Plugin.Start();
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "not json");
            dalidev.mDevicesSetting[4].nDesc = "Corridor";

            Assert.False(dalidev.ReadConfig(path));

            Assert.NotEqual("Corridor", dalidev.mDevicesSetting[4].nDesc);
            // The defaults have scene level 0xff and 17 group slots: groups 0 to 15 plus the
            // broadcast slot 16.
            Assert.Equal(0xff, dalidev.mDevicesSetting[4].nConfig.nSceneLevel[0]);
            Assert.Equal(17, dalidev.mGroupsSetting.Length);
            File.Delete(path);
        }

        [Fact]
        public void An_export_that_cannot_be_written_reports_failure()
        {
            Plugin.Start();
            // The random folder is never created, so the write cannot succeed.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "config.json");

            Assert.False(dalidev.SaveConfig(path));
            Assert.False(configFile.ExportConfig(path, new DaliChannelSetting[2]));
        }

        [Fact]
        public void A_file_open_elsewhere_imports_while_it_is_only_read_and_fails_cleanly_while_locked()
        {
            Plugin.Start();
            string path = Path.GetTempFileName();
            Assert.True(dalidev.SaveConfig(path));

            // FileShare.Read still lets the import open the file for reading.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.True(dalidev.ReadConfig(path));
            }
            var settings = new DaliChannelSetting[0];
            // FileShare.None blocks every other open, so ImportConfig must fail and return false.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.False(configFile.ImportConfig(path, ref settings));
            }
            File.Delete(path);
        }
    }
}
