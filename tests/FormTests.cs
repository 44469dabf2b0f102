/*
 * Drives the plug-in's WinForms pages, the group test page dev_test and the device or group config
 * page dev_config, against the simulated gateway that Plugin.Start sets up. The tests check both
 * what the grids show and the request bytes that the bus worker writes. Each test calls
 * Plugin.Start, which clears the recorded writes, then seeds the shared static
 * dalidev.mDevicesSetting cache, opens a form and clicks cells or presses buttons. Results are
 * read from Plugin.Requests, so every action that queues bus work is followed by Plugin.WaitIdle
 * before the form is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FalconDemo.devRes;
using Knx.Sdk.Demos.DcaApp;
using Knx.Sdk.Demos.DcaApp.daliform.subform;
using Xunit;

namespace DcaApp.Tests
{
    public class FormTests
    {
        /// <summary>
        /// Searches only the form's top-level controls and returns the first grid, or null if the
        /// grid sits inside a container.
        /// </summary>
        private static DataGridView Grid(Form pForm)
        {
            foreach (Control control in pForm.Controls)
            {
                if (control is DataGridView grid) return grid;
            }
            return null;
        }

        /// <summary>
        /// DataGridView has no public way to raise CellClick, so this sets the current cell and
        /// then calls the protected OnCellClick by reflection, so the event reaches the form's
        /// handler as a mouse click would.
        /// </summary>
        private static void Click(DataGridView pGrid, int pColumn, int pRow)
        {
            pGrid.CurrentCell = pGrid.Rows[pRow].Cells[pColumn];
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pGrid, new object[] { new DataGridViewCellEventArgs(pColumn, pRow) });
        }

        [Fact]
        public void The_group_test_page_lists_online_members_and_sends_group_and_broadcast_levels()
        {
            Plugin.Start();
            dalidev.mDevicesSetting[5].nConfig.nOnline = true;
            // Group mask 0x04 has bit 2 set, which is why the test expects "5" in group row 2.
            dalidev.mDevicesSetting[5].nConfig.nGroup0_7 = 0x04;
            dalidev.mDevicesSetting[6].nConfig.nOnline = true;
            using (var form = new dev_test())
            {
                form.Show();
                var grid = Grid(form);
                // Sixteen group rows plus a final row at index 16.
                Assert.Equal(17, grid.Rows.Count);
                Assert.Equal("5", grid.Rows[2].Cells[2].Value);
                Assert.Equal("6", grid.Rows[16].Cells[2].Value);

                dalidev.mDevicesSetting[7].nConfig.nOnline = true;
                dalidev.mDevicesSetting[7].nConfig.nGroup0_7 = 0x04;
                // The open page does not notice cache changes by itself; UpdateGroupNo re-reads
                // the masks, so row 2 becomes "5,7".
                form.UpdateGroupNo();
                Assert.Equal("5,7", grid.Rows[2].Cells[2].Value);

                grid.Rows[2].Cells[3].Value = "120";
                // Clicking the send column sends row 2 with the typed level 120, and row 16, which
                // has no typed level, with 254, which gives the two expected requests.
                Click(grid, 4, 2);
                Click(grid, 4, 16);
                // Waits before disposal so both queued requests reach the gateway.
                Plugin.WaitIdle();
            }

            Assert.Equal(new[] { new byte[] { 0x14, 1, 2, 120 }, new byte[] { 0x14, 2, 16, 254 } }, Plugin.Requests());
        }

        private static dev_config OpenConfig(bool pIsGroup, int pNo)
        {
            // The modify fields are set before Show so the page builds the rows for that group or
            // device when it first appears.
            var form = new dev_config() { mModifyIsGroup = pIsGroup, mModifyNo = pNo };
            form.Show();
            return form;
        }

        private static void Press(Form pForm, string pButton)
        {
            ((Button)pForm.Controls.Find(pButton, true)[0]).PerformClick();
            Plugin.WaitIdle();
        }

        [Fact]
        public void The_device_config_shows_the_device_and_stores_its_group_and_settings()
        {
            Plugin.Start();
            dalidev.mDevicesSetting[4].nConfig.nOnline = true;
            // Mask 0x08 has bit 3 set, which matches the group index 3 in the first expected
            // request.
            dalidev.mDevicesSetting[4].nConfig.nGroup0_7 = 0x08;
            dalidev.mDevicesSetting[4].nConfig.nDeviceTye = 6;
            dalidev.mDevicesSetting[4].nConfig.nMaxLevel = 200;
            // The page rebuilds the group names localised and one-based.
            dalicomm.dicGroupNo[3] = ResourceCulture.GetString("lbl_Group_no") + "4";
            using (var form = OpenConfig(false, 4))
            {
                var grid = Grid(form);
                Assert.Equal("5", grid.Rows[0].Cells[2].Value);
                Assert.Equal(6, grid.Rows[2].Cells[2].Value);
                Assert.Equal(dalicomm.dicGroupNo[3], grid.Rows[3].Cells[2].Value);
                Assert.Equal(dalicomm.dicDT6CurveM[200], grid.Rows[6].Cells[2].Value);

                Press(form, "btn_StoreDevice");
            }

            var requests = Plugin.Requests();
            Assert.Equal(new byte[] { 0x03, 4, 3 }, requests[0]);
            // The settings may be split over several requests, so only each header is checked
            // here; the payloads after the headers are joined and compared as one sequence:
            // sixteen pairs 0x40 to 0x4F with 0xff, then the settings pairs that include max level
            // 200.
            Assert.All(requests.Skip(1), r => Assert.Equal(new byte[] { 0x04, 4 }, r.Take(2)));
            var expected = new List<byte>();
            for (int i = 0; i < 16; i++) expected.AddRange(new byte[] { (byte)(0x40 + i), 0xff });
            expected.AddRange(new byte[] { 0x2B, 1, 0x2A, 200, 0x2F, 1, 0x2E, 1, 0x2D, 0xfe, 0x2C, 254 });
            Assert.Equal(expected, requests.Skip(1).SelectMany(r => r.Skip(2)));
        }

        [Fact]
        public void A_group_config_is_stored_to_its_group_address_and_broadcast_to_0xFF()
        {
            Plugin.Start();
            using (var form = OpenConfig(true, 2))
            {
                Press(form, "btn_StoreDevice");
            }
            using (var form = OpenConfig(true, 16))
            {
                Assert.Equal(255, Grid(form).Rows[0].Cells[2].Value);
                Press(form, "btn_StoreDevice");
            }

            // Each store writes two requests; group 2 is addressed as 0x82 and group 16 as 0xFF.
            Assert.Equal(new byte[] { 0x82, 0x82, 0xFF, 0xFF }, Plugin.Requests().Select(r => r[1]));
            Assert.Equal(new byte[] { 0x04, 0x82, 0x2B, 1, 0x2A, 0xfe, 0x2F, 1, 0x2E, 1 }, Plugin.Requests()[0]);
        }

        [Fact]
        public void Read_from_device_queries_it_and_restore_puts_the_backup_back()
        {
            Plugin.Start();
            dalidev.mDevicesSetting[4].nConfig.nOnline = true;
            dalidev.mDevicesSetting[4].nConfig.nMaxLevel = 100;
            dalidev.mDevicesSetting[4].nConfig.nSceneLevel[0] = 50;
            using (var form = OpenConfig(false, 4))
            {
                Assert.Equal(dalicomm.dicDT6CurveM[100], Grid(form).Rows[6].Cells[2].Value);
                // Only the read sends a request. Applying the backup puts its values back into the
                // cache without any bus write, so max level becomes 254 and scene 0 becomes 255
                // instead of 100 and 50.
                Press(form, "btn_ReadFromDevice");
                Press(form, "btn_ApplyUserConfig");

                Assert.Equal(dalicomm.dicDT6CurveM[254], Grid(form).Rows[6].Cells[2].Value);
            }

            Assert.Equal(new byte[] { 0x02, 4, 0xFF }, Plugin.Requests().Single());
            Assert.Equal(254, dalidev.mDevicesSetting[4].nConfig.nMaxLevel);
            Assert.Equal(255, dalidev.mDevicesSetting[4].nConfig.nSceneLevel[0]);
        }

        [Fact]
        public void Switching_the_config_form_between_a_group_and_a_device_rebuilds_its_rows()
        {
            Plugin.Start();
            using (var form = OpenConfig(true, 2))
            {
                var grid = Grid(form);
                form.mModifyIsGroup = false;
                form.mModifyNo = 4;
                form.UpdateConfigToModify();
                // A device page has 30 rows and a group page 11. Row 0 shows the number one-based:
                // "5" for device 4 and "3" for group 2.
                Assert.Equal(30, grid.Rows.Count);
                Assert.Equal("5", grid.Rows[0].Cells[2].Value);

                form.mModifyIsGroup = true;
                form.mModifyNo = 2;
                form.UpdateConfigToModify();
                Assert.Equal(11, grid.Rows.Count);
                Assert.Equal("3", grid.Rows[0].Cells[2].Value);
            }
        }
    }
}
