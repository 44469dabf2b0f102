using System.Reflection;
using System.Windows.Forms;
using FalconDemo.devRes;
using Knx.Sdk.Demos.DcaApp.daliform.subform;
using Xunit;

namespace DcaApp.Tests
{
    public class FormTests
    {
        private static DataGridView Grid(Form pForm)
        {
            foreach (Control control in pForm.Controls)
            {
                if (control is DataGridView grid) return grid;
            }
            return null;
        }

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
            dalidev.mDevicesSetting[5].nConfig.nGroup0_7 = 0x04;
            dalidev.mDevicesSetting[6].nConfig.nOnline = true;
            using (var form = new dev_test())
            {
                form.Show();
                var grid = Grid(form);
                Assert.Equal(17, grid.Rows.Count);
                Assert.Equal("5", grid.Rows[2].Cells[2].Value);
                Assert.Equal("6", grid.Rows[16].Cells[2].Value);

                dalidev.mDevicesSetting[7].nConfig.nOnline = true;
                dalidev.mDevicesSetting[7].nConfig.nGroup0_7 = 0x04;
                form.UpdateGroupNo();
                Assert.Equal("5,7", grid.Rows[2].Cells[2].Value);

                grid.Rows[2].Cells[3].Value = "120";
                Click(grid, 4, 2);
                Click(grid, 4, 16);
                Plugin.WaitIdle();
            }

            Assert.Equal(new[] { new byte[] { 0x14, 1, 2, 120 }, new byte[] { 0x14, 2, 16, 254 } }, Plugin.Requests());
        }
    }
}
