using FalconDemo.devRes;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Knx.Sdk.Demos.DcaApp.daliform.subform
{
    /// <summary>
    /// Online group test page: one row per group of the current channel and the broadcast slot,
    /// with the online devices in it and a test level to send.
    /// </summary>
    public partial class dev_test : Form
    {
        public dev_test()
        {
            InitializeComponent();
        }

        private void SetCurrentCulture()
        {
            dgv_groupList.Columns[0].HeaderText = devlang.GetLangDesc("column_No.");
            dgv_groupList.Columns[1].HeaderText = devlang.GetLangDesc("column_Group_Desc.");
            dgv_groupList.Columns[2].HeaderText = devlang.GetLangDesc("column_Members");
            dgv_groupList.Columns[3].HeaderText = devlang.GetLangDesc("column_Level");
            dgv_groupList.Columns[4].HeaderText = devlang.GetLangDesc("column_Test");
        }

        private void Dev_test_Load(object sender, EventArgs e)
        {
            SetCurrentCulture();

            dgv_groupList.Rows.Clear();
            for (int i = 0; i < dalidev.mGroupsSetting.Length; i++)
            {
                dgv_groupList.Rows.Add(dalidev.mGroupsSetting[i].nConfig.nGroupNo, dalidev.mGroupsSetting[i].nDesc, "",
                    dalidev.mGroupsSetting[i].nTestLevel, devlang.GetLangDesc("csend"));
            }
            UpdateGroupNo();
        }

        // 刷新各组的在线设备
        public void UpdateGroupNo()
        {
            for (int i = 0; i < dgv_groupList.Rows.Count; i++)
            {
                List<string> _members = new List<string>();
                // Devices in no group, or in more than one, count as slot 16, the broadcast row.
                for (int j = 0; j < dalidev.mDevicesSetting.Length; j++)
                {
                    if (dalidev.mDevicesSetting[j].nConfig.nOnline && dalidev.GetGroupNoByAddr(j) == i)
                        _members.Add(j.ToString());
                }
                dgv_groupList.Rows[i].Cells[2].Value = string.Join(",", _members);
            }
        }

        private void Dgv_groupList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != 4) return;

            int _level;
            if (!int.TryParse(Convert.ToString(dgv_groupList.Rows[e.RowIndex].Cells[3].Value), out _level)) return;
            if (_level > 254) _level = 254;
            // As the page's group test: groups 0 to 15 with mode 1, broadcast as 16 with mode 2.
            int _group = dalidev.mGroupsSetting[e.RowIndex].nConfig.nGroupNo;
            if (_group > 15)
                dalireq.bus_arc_control(2, 16, (byte)_level);
            else
                dalireq.bus_arc_control(1, (byte)_group, (byte)_level);
        }
    }
}
