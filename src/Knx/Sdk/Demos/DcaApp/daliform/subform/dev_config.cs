/*
 * Shows and edits the settings of one DALI device or one group in a four-column grid (row number,
 * parameter name, value, command button), and sends them over the bus through dalireq. The caller
 * sets mModifyIsGroup and mModifyNo before the form loads. Loading builds the matching row layout,
 * copies the entry from dalidev into mNowDeviceSetting or mNowGroupSetting, and fills the value
 * column from it. Edits in the value column reach that working copy through the editing-control
 * handlers. The Store button turns the copy into command and value byte pairs, and NeedSaveConfig
 * or a store writes it back into dalidev. Clicking a command cell sends a test level, a scene
 * recall or a colour temperature at once.
 */
using FalconDemo.devRes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Knx.Sdk.Demos.DcaApp.daliform.subform
{
    public partial class dev_config : Form
    {
        /// <summary>
        /// Builds only the designer controls; the grid rows and their values are added later, in
        /// Dev_config_Load.
        /// </summary>
        public dev_config()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 调整当前界面语言
        /// </summary>
        private void SetCurrentCulture()
        {
                    //DgvParaList
                     dgv_paraList.Columns[0].HeaderText = devlang.GetLangDesc("cid");    
                     // Headers are set by column index, so these indices follow the order the
                     // columns were added in: number, parameter, value, command.
                     dgv_paraList.Columns[1].HeaderText = devlang.GetLangDesc("cparameter");    
                     dgv_paraList.Columns[2].HeaderText = devlang.GetLangDesc("cconfigvalue");    
                     dgv_paraList.Columns[3].HeaderText = devlang.GetLangDesc("ccommand");    
                    // btn_StoreDevice   
                     btn_StoreDevice.Text = devlang.GetLangDesc("cstoredevice");    
                    // btn_ReadFromDevice   
                     btn_ReadFromDevice.Text = devlang.GetLangDesc("creaddevice"); 
                    //btn_ApplyUserConfig
                     btn_ApplyUserConfig.Text = devlang.GetLangDesc("capplyuserconfig");

        }
       

        /// <summary>
        /// Picks both the row layout and the table being edited: false edits
        /// dalidev.mDevicesSetting, true edits dalidev.mGroupsSetting. It must be set before the
        /// form loads, since Dev_config_Load reads it.
        /// </summary>
        public bool mModifyIsGroup;
        /// <summary>
        /// Zero-based index into the chosen table: devices 0 to 63, groups 0 to 15, with 16 taken
        /// as broadcast (address type 2 in Btn_Event_Group, address 0xFF in store_group_config).
        /// Many methods here return early when it is above their limit.
        /// </summary>
        public int mModifyNo;

        /// <summary>
        /// The order matters: labels first, then the grid handlers, then the rows are built and
        /// filled. Read and apply-user-config are hidden for groups because their handlers act on
        /// devices only.
        /// </summary>
        private void Dev_config_Load(object sender, EventArgs e)
        {
            SetCurrentCulture();

            // Load runs once per form instance, so each of these grid handlers is attached once.
            dgv_paraList.CellClick += new DataGridViewCellEventHandler(Dgv_paraList_CellClick);
            dgv_paraList.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(Dgv_paraList_EditingControlShowing);
            dgv_paraList.DataError += new DataGridViewDataErrorEventHandler(Dgv_paraList_DataError);
            UpdateConfigToModify();

            if (mModifyIsGroup)
            {
                btn_ReadFromDevice.Hide();
                btn_ApplyUserConfig.Hide();
            }
            else
            {
                btn_ReadFromDevice.Show();
                btn_ApplyUserConfig.Show();
            }
        }

        /// <summary>
        /// Writes the working copy back into dalidev without sending anything on the bus. The
        /// limits are 63 for devices and 16 for groups, the same as the range checks in the other
        /// methods.
        /// </summary>
        public void NeedSaveConfig()
        {
            if (!mModifyIsGroup)
            {
                if (mModifyNo > 63) return;

                dalidev.mDevicesSetting[mModifyNo] = mNowDeviceSetting;
            }
            else
            {
                if (mModifyNo > 16) return;

                dalidev.mGroupsSetting[mModifyNo] = mNowGroupSetting;
            }
        }

        /// <summary>
        /// Can be called again after mModifyNo or mModifyIsGroup changes, to show another item. The
        /// Init call rebuilds rows only when the layout changes; after that the working copy is
        /// taken from dalidev and shown.
        /// </summary>
        public void UpdateConfigToModify()
        {
            if (mModifyIsGroup)
            {
                // Rows must exist before set_group_config_to_dgv writes into them by row index.
                dgv_group_Init();
                mNowGroupSetting = dalidev.mGroupsSetting[mModifyNo];
                set_group_config_to_dgv();
            }
            else
            {
                if (mModifyNo > 63) return;

                dgv_device_Init();
                mNowDeviceSetting = dalidev.mDevicesSetting[mModifyNo];
                // Apply-user-config is enabled only for a device whose entry is marked online.
                if (dalidev.mDevicesSetting[mModifyNo].nConfig.nOnline)
                    btn_ApplyUserConfig.Enabled = true;
                else
                    btn_ApplyUserConfig.Enabled = false;

                set_device_config_to_dgv();
            }
        }

        /// <summary>
        /// Handling this event, even with an empty body, keeps the grid from showing its default
        /// error dialog when a cell value cannot be displayed or committed.
        /// </summary>
        private void Dgv_paraList_DataError(object sender,DataGridViewDataErrorEventArgs e)
        {
        }
        /// <summary>
        /// Relabels the headers, the store and read buttons, the parameter names in column 1 and
        /// the command captions in column 3 for the current layout. The rows must already exist,
        /// since they are reached through DeviceRowsIndex or GroupRowsIndex.
        /// </summary>
        public void update_form_language()
        {
            dgv_paraList.Columns[0].HeaderText = devlang.GetLangDesc("cid");
            dgv_paraList.Columns[1].HeaderText = devlang.GetLangDesc("cparameter");
            dgv_paraList.Columns[2].HeaderText = devlang.GetLangDesc("cconfigvalue");
            dgv_paraList.Columns[3].HeaderText = devlang.GetLangDesc("ccommand");

            btn_StoreDevice.Text = devlang.GetLangDesc("cstoredevice");
            btn_ReadFromDevice.Text = devlang.GetLangDesc("creaddevice");
            if (!mModifyIsGroup)
            {
                dgv_paraList.Rows[DeviceRowsIndex.Addr].Cells[1].Value = devlang.GetLangDesc("caddr");
                dgv_paraList.Rows[DeviceRowsIndex.Desc].Cells[1].Value = devlang.GetLangDesc("cdesc");
                dgv_paraList.Rows[DeviceRowsIndex.DevType].Cells[1].Value = devlang.GetLangDesc("cdevicetype");
                dgv_paraList.Rows[DeviceRowsIndex.Group].Cells[1].Value = devlang.GetLangDesc("cgroup");
                dgv_paraList.Rows[DeviceRowsIndex.FadeTime].Cells[1].Value = devlang.GetLangDesc("cfadetime");
                dgv_paraList.Rows[DeviceRowsIndex.FadeRate].Cells[1].Value = devlang.GetLangDesc("cfaderate");
                dgv_paraList.Rows[DeviceRowsIndex.MaxLevel].Cells[1].Value = devlang.GetLangDesc("cmaxlevel");
                dgv_paraList.Rows[DeviceRowsIndex.MinLevel].Cells[1].Value = devlang.GetLangDesc("cminlevel");
                dgv_paraList.Rows[DeviceRowsIndex.PowerOnLevel].Cells[1].Value = devlang.GetLangDesc("cpoweronlevel");
                dgv_paraList.Rows[DeviceRowsIndex.FailureLevel].Cells[1].Value = devlang.GetLangDesc("csystemfailurelevel");
                dgv_paraList.Rows[DeviceRowsIndex.PhysMinLevel].Cells[1].Value = devlang.GetLangDesc("cphysminlevel");
                // The 16 scene rows follow one another, starting at DeviceRowsIndex.SceneLevel.
                for (int i = 0; i < 16; i++)
                    dgv_paraList.Rows[DeviceRowsIndex.SceneLevel + i].Cells[1].Value = devlang.GetLangDesc("cscene");
                dgv_paraList.Rows[DeviceRowsIndex.TestLevel].Cells[1].Value = devlang.GetLangDesc("ctestlevel");
                dgv_paraList.Rows[DeviceRowsIndex.GoToScene].Cells[1].Value = devlang.GetLangDesc("crecallscene");
                dgv_paraList.Rows[DeviceRowsIndex.TestTC].Cells[1].Value = devlang.GetLangDesc("ctesttemp");
                // Column 3 captions are reset only on the three rows that carry a command button.
                dgv_paraList.Rows[DeviceRowsIndex.TestLevel].Cells[3].Value = devlang.GetLangDesc("csend");
                dgv_paraList.Rows[DeviceRowsIndex.GoToScene].Cells[3].Value = devlang.GetLangDesc("cgoto");
                dgv_paraList.Rows[DeviceRowsIndex.TestTC].Cells[3].Value = devlang.GetLangDesc("csend");
            }
            else
            {
                dgv_paraList.Rows[GroupRowsIndex.Addr].Cells[1].Value = devlang.GetLangDesc("cgroup");
                dgv_paraList.Rows[GroupRowsIndex.Desc].Cells[1].Value = devlang.GetLangDesc("cdesc");
                dgv_paraList.Rows[GroupRowsIndex.FadeTime].Cells[1].Value = devlang.GetLangDesc("cfadetime");
                dgv_paraList.Rows[GroupRowsIndex.FadeRate].Cells[1].Value = devlang.GetLangDesc("cfaderate");
                dgv_paraList.Rows[GroupRowsIndex.MaxLevel].Cells[1].Value = devlang.GetLangDesc("cmaxlevel");
                dgv_paraList.Rows[GroupRowsIndex.MinLevel].Cells[1].Value = devlang.GetLangDesc("cminlevel");
                dgv_paraList.Rows[GroupRowsIndex.PowerOnLevel].Cells[1].Value = devlang.GetLangDesc("cpoweronlevel");
                dgv_paraList.Rows[GroupRowsIndex.FailureLevel].Cells[1].Value = devlang.GetLangDesc("csystemfailurelevel");
                dgv_paraList.Rows[GroupRowsIndex.TestLevel].Cells[1].Value = devlang.GetLangDesc("ctestlevel");
                dgv_paraList.Rows[GroupRowsIndex.GoToScene].Cells[1].Value = devlang.GetLangDesc("crecallscene");
                dgv_paraList.Rows[GroupRowsIndex.TestTC].Cells[1].Value = devlang.GetLangDesc("ctesttemp");
                dgv_paraList.Rows[GroupRowsIndex.TestLevel].Cells[3].Value = devlang.GetLangDesc("csend");
                dgv_paraList.Rows[GroupRowsIndex.GoToScene].Cells[3].Value = devlang.GetLangDesc("cgoto");
                dgv_paraList.Rows[GroupRowsIndex.TestTC].Cells[3].Value = devlang.GetLangDesc("csend");
            }
        }
        /// <summary>
        /// Fires when a cell enters edit mode; anything outside the value column is ignored. The
        /// grid reuses its editing controls, so the handler is removed before it is added, which
        /// leaves one subscription per control.
        /// </summary>
        private void Dgv_paraList_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (dgv_paraList.CurrentCell.ColumnIndex != 2) return;

            // Combo cells report the chosen index, while text cells report every change of their
            // text.
            if (dgv_paraList.CurrentCell.GetType() == typeof(DataGridViewComboBoxCell))
            {
                mGridCBox = e.Control as ComboBox;
                mGridCBox.SelectedIndexChanged -= new EventHandler(mGridCBox_Action);
                mGridCBox.SelectedIndexChanged += new EventHandler(mGridCBox_Action);
            }
            else
            if (dgv_paraList.CurrentCell.GetType() ==typeof(DataGridViewTextBoxCell))
            {
                mGridTBox = e.Control as TextBox;
                mGridTBox.TextChanged -= new EventHandler(mGridTBox_Action);
                mGridTBox.TextChanged += new EventHandler(mGridTBox_Action);    
            }
        }

        /// <summary>
        /// The combo's SelectedIndex is stored as the value. dgv_insert adds the items in key order
        /// 0, 1, 2…, so the index equals the dictionary key; picking the third fade rate stores 2.
        /// The target row is the grid's current row.
        /// </summary>
        private void mGridCBox_Action(object sender, EventArgs e)
        {
            ComboBox scb = (ComboBox)sender;
            int nowRow = dgv_paraList.CurrentRow.Index;
            if (!mModifyIsGroup)
            {
                update_device_config_from_dgv(mModifyNo, nowRow, scb.SelectedIndex, null);
            }
            else
            {
                update_group_config_from_dgv(mModifyNo, nowRow, scb.SelectedIndex, null);
            }
        }

        /// <summary>
        /// Runs on every keystroke and passes 0 as the value. Of the editable text rows, only Desc
        /// and TestTC are read by the update methods.
        /// </summary>
        private void mGridTBox_Action(object sender, EventArgs e)
        {
            TextBox stb = (TextBox)sender;
            int nowRow = dgv_paraList.CurrentRow.Index;
            if (!mModifyIsGroup)
            {
                update_device_config_from_dgv(mModifyNo, nowRow, 0, stb.Text);
            }
            else
            {
                update_group_config_from_dgv(mModifyNo, nowRow, 0, stb.Text);
            }
        }

        /// <summary>
        /// Only rows built with a command (test level, recall scene, test temperature) have a
        /// caption in column 3. On other rows that cell stays null, and the early return skips it.
        /// </summary>
        private void Dgv_paraList_CellClick(object sender,DataGridViewCellEventArgs e)
        {
            // Only the row number picks the action, so the RowsIndex constants must match the
            // order in which the rows were inserted.
            int nRow = dgv_paraList.CurrentCell.RowIndex;
            if (dgv_paraList.CurrentCell.Value == null) return;

            if (dgv_paraList.CurrentCell.ColumnIndex == 3)
            {
                if (dgv_paraList.CurrentCell.Value.ToString() != "")
                {
                    if (!mModifyIsGroup)
                    {
                        Btn_Event_Device(mModifyNo, nRow);
                    }
                    else
                    {
                        Btn_Event_Group(mModifyNo, nRow);
                    }
                }
            }
        }

        /// <summary>
        /// Uses address type 1 for groups and type 2 when pAddr is 16, which is treated as
        /// broadcast. The values sent come from mNowGroupSetting rather than from the grid cells,
        /// so they carry every edit already passed through the editing handlers.
        /// </summary>
        private void Btn_Event_Group(int pAddr,int pEventRow)
        {
            int nAType = 1;
            if (pAddr == 16)
                nAType = 2;
            switch (pEventRow)
            {
                case GroupRowsIndex.TestLevel:
                    if (mNowGroupSetting.nTestLevel > 254)
                        return;
                    dalireq.bus_arc_control((byte)nAType, (byte)pAddr, (byte)mNowGroupSetting.nTestLevel);
                    break;
                case GroupRowsIndex.GoToScene:
                     dalireq.bus_recall_scene((byte)nAType, (byte)pAddr, (byte)mNowGroupSetting.nGotoScene);
                    break;
                case GroupRowsIndex.TestTC:
                    // A temperature below 1 would divide by zero, so nothing is sent for it.
                    if (mNowGroupSetting.nTC < 1) return;

                    // Sends 1000000 divided by the entered temperature (its mirek form when the
                    // entry is in kelvin), split into a high and a low byte: 3000 gives 333, sent
                    // as 1 and 77.
                    int TC_Val = 1000000 / mNowGroupSetting.nTC;
                    dalireq.bus_temperature_control((byte)nAType, (byte)pAddr, (byte)(TC_Val / 256), (byte)(TC_Val % 256));
                    break;
            }
        }
        /// <summary>
        /// Performs the same three actions as Btn_Event_Group, with address type 0 and the device
        /// index as the address.
        /// </summary>
        private void Btn_Event_Device(int pAddr, int pEventRow)
        {
           
            switch (pEventRow)
            {
                case DeviceRowsIndex.TestLevel:
                    if (mNowDeviceSetting.nTestLevel > 254)
                        return;
                    dalireq.bus_arc_control(0, (byte)pAddr, (byte)mNowDeviceSetting.nTestLevel);
                    break;
                case DeviceRowsIndex.GoToScene:
                    dalireq.bus_recall_scene(0, (byte)pAddr, (byte)mNowDeviceSetting.nGotoScene);
                    break;
                case DeviceRowsIndex.TestTC:
                    if (mNowDeviceSetting.nTC < 1) return;

                    // Example: an entry of 6500 gives 153 after integer division, sent as high
                    // byte 0 and low byte 153.
                    int TC_Val = 1000000 / mNowDeviceSetting.nTC;
                    dalireq.bus_temperature_control(0, (byte)pAddr, (byte)(TC_Val / 256), (byte)(TC_Val % 256));
                    break;
            }
        }

        private void dgv_device_Init()
        {
            // The rows are rebuilt only when switching from the other layout or when the grid is
            // empty. Reopening the same kind of item keeps the existing rows and only refreshes
            // their values. The layout is told by its row count: 30 device rows, 11 group rows.
            if (!mModifyIsGroup && dgv_paraList.Rows.Count == DeviceRowsIndex.TestTC + 1) return;
            // Shown again here because dgv_group_Init hides it.
            btn_ReadFromDevice.Show();

            // Clearing first makes the numbers in column 0 start again at 1, since dgv_insert
            // numbers each row from the current row count.
            dgv_paraList.Rows.Clear();
            
            // Rows are appended in the order the DeviceRowsIndex constants expect, so adding,
            // removing or moving a row here changes every index after it. The defaults given here
            // are overwritten by set_device_config_to_dgv.
            dgv_insert(devlang.GetLangDesc("caddr"), "", false, "");
            dgv_insert(devlang.GetLangDesc("cdesc"), "", true, "");
            dgv_insert(devlang.GetLangDesc("cdevicetype"), "", false, "");
            // The group combo starts on key 16, which update_device_config_from_dgv treats as no
            // group.
            dgv_insert(devlang.GetLangDesc("cgroup"), dalicomm.dicGroupNo, dalicomm.dicGroupNo[16], true, "");
            dgv_insert(devlang.GetLangDesc("cfadetime"), dalicomm.dicFadeTime, dalicomm.dicFadeTime[0], true, "");
            dgv_insert(devlang.GetLangDesc("cfaderate"), dalicomm.dicFadeRate, dalicomm.dicFadeRate[0], true, "");
            dgv_insert(devlang.GetLangDesc("cmaxlevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[254], true, "");
            dgv_insert(devlang.GetLangDesc("cminlevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[255], true, "");
            dgv_insert(devlang.GetLangDesc("cpoweronlevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[254], true, "");
            dgv_insert(devlang.GetLangDesc("csystemfailurelevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[254], true, "");
            dgv_insert(devlang.GetLangDesc("cphysminlevel"), "", false, "");
            for (int i = 0; i < 16; i++)
            {
                // Scene titles are numbered from 1, but the stored index starts at 0: row
                // SceneLevel + 2 is titled scene 3 and writes nSceneLevel[2].
                dgv_insert(devlang.GetLangDesc("cscene") + (i+1).ToString(), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[255], true, "");
            }
            dgv_insert(devlang.GetLangDesc("ctestlevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[254], true,
                         devlang.GetLangDesc("csend"));
            dgv_insert(devlang.GetLangDesc("crecallscene"), dalicomm.dicScene, dalicomm.dicScene[0], true,
                         devlang.GetLangDesc("cgoto"));
            // The test temperature is a free text cell starting at 3000, the same value used when
            // typed text fails to parse.
            dgv_insert(devlang.GetLangDesc("ctesttemp"), "3000", true,
                         devlang.GetLangDesc("csend"));
        }
        /// <summary>
        /// Builds the group layout: the device layout without the device type, group, physical
        /// minimum and scene rows, giving 11 rows whose order must match GroupRowsIndex.
        /// </summary>
        private void dgv_group_Init()
        {
            if (mModifyIsGroup && dgv_paraList.Rows.Count == GroupRowsIndex.TestTC + 1) return;
                // Read is hidden because Btn_Read_Click returns at once for groups.
                btn_ReadFromDevice.Hide();
            dgv_paraList.Rows.Clear();
            dgv_insert(devlang.GetLangDesc("cgroup"), "", false, "");
            dgv_insert(devlang.GetLangDesc("cdesc"), "", true, "");
            dgv_insert(devlang.GetLangDesc("cfadetime"), dalicomm.dicFadeTime, dalicomm.dicFadeTime[0], true, "");
            dgv_insert(devlang.GetLangDesc("cfaderate"), dalicomm.dicFadeRate, dalicomm.dicFadeRate[0], true, "");
            dgv_insert(devlang.GetLangDesc("cmaxlevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[254], true, "");
            dgv_insert(devlang.GetLangDesc("cminlevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[255], true, "");
            dgv_insert(devlang.GetLangDesc("cpoweronlevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[254], true, "");
            dgv_insert(devlang.GetLangDesc("csystemfailurelevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[254], true, "");
            dgv_insert(devlang.GetLangDesc("ctestlevel"), dalicomm.dicDT6CurveM, dalicomm.dicDT6CurveM[254], true,
                         devlang.GetLangDesc("csend"));
            dgv_insert(devlang.GetLangDesc("crecallscene"), dalicomm.dicScene, dalicomm.dicScene[0], true,
                         devlang.GetLangDesc("cgoto"));
            dgv_insert(devlang.GetLangDesc("ctesttemp"), "3000", true,
                         devlang.GetLangDesc("csend"));
        }
        /// <summary>
        /// Adds one row whose value cell is plain text. When pIsWrite is false the value is
        /// read-only, and a non-empty pCommand turns column 3 into a button that shows that
        /// caption.
        /// </summary>
        private void dgv_insert(string pTitle, string pDefault, bool pIsWrite, string pCommand)
        {
            DataGridViewButtonCell _bc;
            DataGridViewRow _row;
            _bc = new DataGridViewButtonCell();
            _row = new DataGridViewRow();
            _row.CreateCells(dgv_paraList);
            // Column 0 shows the row's 1-based position, taken from the row count before the add.
            _row.Cells[0].Value = dgv_paraList.Rows.Count + 1;
            _row.Cells[0].ReadOnly = true;
            _row.Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _row.Cells[1].Value = pTitle;
            _row.Cells[1].ReadOnly = true;
            _row.Cells[2].Value = pDefault;
            if (!pIsWrite) _row.Cells[2].ReadOnly = true;
            if (pCommand != "")
            {
                // Mono's button cell refuses Popup (and keeps no flat style at all), so the style is set only on .NET.
                if (Type.GetType("Mono.Runtime") == null) _bc.FlatStyle = FlatStyle.Popup;
                _bc.Value = pCommand;
                // The cell is replaced by remove and insert, since Mono's cell collection inserts on set.
                _row.Cells.RemoveAt(3);
                _row.Cells.Insert(3, _bc);
                _row.Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            else
            {
                _row.Cells[3].ReadOnly = true;
            }

            dgv_paraList.Rows.Add(_row);
            // The count is checked after the add, so rows 2, 4, 6… get the light cyan background.
            if (dgv_paraList.Rows.Count % 2 == 0)
                dgv_paraList.Rows[dgv_paraList.Rows.Count - 1].DefaultCellStyle.BackColor = System.Drawing.Color.LightCyan;
        }
        /// <summary>
        /// Works like the text overload, but the value cell becomes a combo listing pDic[0] to
        /// pDic[Count-1] in key order. pDic must hold every key from 0 upward, or the loop throws.
        /// Every caller in this form passes one of those strings as pDefault.
        /// </summary>
        private void dgv_insert(string pTitle, Dictionary<int,string> pDic, string pDefault, bool pIsWrite, string pCommand)
        {
            DataGridViewComboBoxCell _cb;
            DataGridViewButtonCell _bc;
            DataGridViewRow _row;
            _cb = new DataGridViewComboBoxCell();
            _bc = new DataGridViewButtonCell();
            _row = new DataGridViewRow(); 
            _row.CreateCells(dgv_paraList);
            _row.Cells[0].Value = dgv_paraList.Rows.Count + 1;
            _row.Cells[0].ReadOnly = true;
            _row.Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _row.Cells[1].Value = pTitle;
            _row.Cells[1].ReadOnly = true;
            for (int i = 0; i < pDic.Count; i++)
            {
               // List position i equals key i, which mGridCBox_Action relies on when it stores
               // SelectedIndex.
               _cb.Items.Add(pDic[i]);
            }
            _cb.FlatStyle = FlatStyle.Popup;
            _cb.Value = pDefault;
            // With DisplayStyle Nothing the cell draws only its text until it is edited, so the
            // grid reads as a plain list of values.
            _cb.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            _row.Cells.RemoveAt(2);
            _row.Cells.Insert(2, _cb);
            // Read-only is applied after the swap, so it lands on the combo cell and not on the
            // text cell that was removed.
            if (!pIsWrite) _row.Cells[2].ReadOnly = true;
            if (pCommand != "")
            {
                if (Type.GetType("Mono.Runtime") == null) _bc.FlatStyle = FlatStyle.Popup;
                _bc.Value = pCommand;
                _row.Cells.RemoveAt(3);
                _row.Cells.Insert(3, _bc);
                _row.Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            else
                _row.Cells[3].ReadOnly = true;
            dgv_paraList.Rows.Add(_row);
            if (dgv_paraList.Rows.Count % 2 == 0)
                dgv_paraList.Rows[dgv_paraList.Rows.Count - 1].DefaultCellStyle.BackColor = System.Drawing.Color.LightCyan;
        }

    
        /// <summary>
        /// Stores one edited value into mNowGroupSetting, chosen by row. Combo rows use pValue (the
        /// list index), while Desc and TestTC use pText. Rows not listed, such as Addr, change
        /// nothing. pAddr is not read; the range check uses mModifyNo.
        /// </summary>
        private void update_group_config_from_dgv(int pAddr, int pRowsId, int pValue,string pText)
        {
            if (mModifyNo > 16) return;
            switch (pRowsId)
            {
                case GroupRowsIndex.Desc: mNowGroupSetting.nDesc = pText;
                    break;
                case GroupRowsIndex.FadeRate: mNowGroupSetting.nConfig.nFadeRate = pValue;
                    break;
                case GroupRowsIndex.FadeTime: mNowGroupSetting.nConfig.nFadeTime = pValue;
                    break;
                case GroupRowsIndex.MinLevel: mNowGroupSetting.nConfig.nMinLevel = pValue;
                    break;
                case GroupRowsIndex.MaxLevel: mNowGroupSetting.nConfig.nMaxLevel = pValue;
                    break;
                case GroupRowsIndex.PowerOnLevel: mNowGroupSetting.nConfig.nPowerOnLevel = pValue;
                    break;
                case GroupRowsIndex.FailureLevel: mNowGroupSetting.nConfig.nSystemFailureLevel = pValue;
                    break;
                case GroupRowsIndex.TestLevel: mNowGroupSetting.nTestLevel = pValue;
                    break;
                case GroupRowsIndex.GoToScene: mNowGroupSetting.nGotoScene = pValue;
                    break;
                case GroupRowsIndex.TestTC:
                    // Text that fails to parse, including an empty box, stores 3000, so a
                    // half-typed entry raises nothing out of the TextChanged handler. A typed 0 or
                    // negative number is kept, and Btn_Event_Group then sends nothing for it.
                    int _temp = 3000;
                    try {
                        _temp = int.Parse(pText);
                    }
                    catch {
                        _temp = 3000;
                    }
                    mNowGroupSetting.nTC  = _temp; 
                    break;
            }
        }
        /// <summary>
        /// Shows mNowGroupSetting in the grid. Before each lookup, fade values are capped at 16,
        /// levels at 256 and the test level at 254, and the capped value stays in the working copy.
        /// store_group_config skips fades of 16 and levels of 256, so a capped field leaves that
        /// setting unchanged on the bus.
        /// </summary>
        private void set_group_config_to_dgv()
        {
            if (mModifyNo > 16) return;
            // Index 16 is the broadcast entry, and its address cell shows 255. Groups 0 to 15 show
            // 1 to 16.
            if (mModifyNo > 15)
            {                
                dgv_paraList.Rows[GroupRowsIndex.Addr].Cells[2].Value = 255;
            }
            else
                dgv_paraList.Rows[GroupRowsIndex.Addr].Cells[2].Value = (mModifyNo + 1).ToString();
            // A null description is replaced by an empty string in the working copy itself, not
            // only in the cell.
            if (mNowGroupSetting.nDesc == null) mNowGroupSetting.nDesc = "";
            dgv_paraList.Rows[GroupRowsIndex.Desc].Cells[2].Value = mNowGroupSetting.nDesc;
            if (mNowGroupSetting.nConfig.nFadeRate >= 16) mNowGroupSetting.nConfig.nFadeRate = 16;
            dgv_paraList.Rows[GroupRowsIndex.FadeRate].Cells[2].Value = dalicomm.dicFadeRate[mNowGroupSetting.nConfig.nFadeRate];
            if (mNowGroupSetting.nConfig.nFadeTime >= 16) mNowGroupSetting.nConfig.nFadeTime = 16;
            dgv_paraList.Rows[GroupRowsIndex.FadeTime].Cells[2].Value = dalicomm.dicFadeTime[mNowGroupSetting.nConfig.nFadeTime];
            if (mNowGroupSetting.nConfig.nMinLevel >= 256) mNowGroupSetting.nConfig.nMinLevel = 256;
            dgv_paraList.Rows[GroupRowsIndex.MinLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowGroupSetting.nConfig.nMinLevel];
            if (mNowGroupSetting.nConfig.nMaxLevel >= 256) mNowGroupSetting.nConfig.nMaxLevel = 256;
            dgv_paraList.Rows[GroupRowsIndex.MaxLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowGroupSetting.nConfig.nMaxLevel];
            if (mNowGroupSetting.nConfig.nPowerOnLevel >= 256) mNowGroupSetting.nConfig.nPowerOnLevel = 256;
            dgv_paraList.Rows[GroupRowsIndex.PowerOnLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowGroupSetting.nConfig.nPowerOnLevel];
            if (mNowGroupSetting.nConfig.nSystemFailureLevel >= 256) mNowGroupSetting.nConfig.nSystemFailureLevel = 256;
            dgv_paraList.Rows[GroupRowsIndex.FailureLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowGroupSetting.nConfig.nSystemFailureLevel];

            // As for devices, an unknown recall scene shows as entry 16 ("not changed").
            if (mNowGroupSetting.nGotoScene >= 16) mNowGroupSetting.nGotoScene = 16;
            dgv_paraList.Rows[GroupRowsIndex.GoToScene].Cells[2].Value = dalicomm.dicScene[mNowGroupSetting.nGotoScene];

            // The test level is capped at 254 rather than 256, the same limit above which the send
            // handlers refuse to send.
            if (mNowGroupSetting.nTestLevel > 254) mNowGroupSetting.nTestLevel = 254;
            dgv_paraList.Rows[GroupRowsIndex.TestLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowGroupSetting.nTestLevel];

            // The temperature is shown as stored, with no cap, because it is edited as free text.
            dgv_paraList.Rows[GroupRowsIndex.TestTC].Cells[2].Value = mNowGroupSetting.nTC.ToString();
        }

        /// <summary>
        /// Device version of update_group_config_from_dgv, with extra handling for the scene rows
        /// and the group combo. DevType and the read-only rows change nothing. Returns when pAddr
        /// is above 63.
        /// </summary>
        private void update_device_config_from_dgv(int pAddr, int pRowsId, int pValue, string pText)
        {
            if (pAddr > 63) return;

            // Rows from SceneLevel up to but not including TestLevel are the 16 scenes, and the
            // offset is the array slot: row SceneLevel + 5 sets nSceneLevel[5].
            if ((pRowsId >= DeviceRowsIndex.SceneLevel) && (pRowsId < DeviceRowsIndex.TestLevel))
            {
                mNowDeviceSetting.nConfig.nSceneLevel[pRowsId - DeviceRowsIndex.SceneLevel] = pValue;
            }
            else
            switch (pRowsId)
            {
                case DeviceRowsIndex.Desc: mNowDeviceSetting.nDesc = pText;
                    break;
                case DeviceRowsIndex.FadeRate: mNowDeviceSetting.nConfig.nFadeRate = pValue;
                    break;
                case DeviceRowsIndex.FadeTime: mNowDeviceSetting.nConfig.nFadeTime = pValue;
                    break;
                case DeviceRowsIndex.MinLevel: mNowDeviceSetting.nConfig.nMinLevel = pValue;
                    break;
                case DeviceRowsIndex.MaxLevel: mNowDeviceSetting.nConfig.nMaxLevel = pValue;
                    break;
                case DeviceRowsIndex.PowerOnLevel: mNowDeviceSetting.nConfig.nPowerOnLevel = pValue;
                    break;
                case DeviceRowsIndex.FailureLevel: mNowDeviceSetting.nConfig.nSystemFailureLevel = pValue;
                    break;

                case DeviceRowsIndex.TestLevel: mNowDeviceSetting.nTestLevel = pValue;
                    break;
                case DeviceRowsIndex.GoToScene: mNowDeviceSetting.nGotoScene = pValue;
                    break;

                // The index is a group number 0 to 15, or 16 for none; 17 or above is kept as 17
                // and leaves the bit registers as they were. Here a device is put in one group at
                // a time: index 10 clears nGroup0_7 and sets nGroup8_15 to 1 << 2 = 4, and index 3
                // sets nGroup0_7 to 8 and clears nGroup8_15.
                case DeviceRowsIndex.Group:
                    mNowDeviceSetting.nConfig.nGroupNo = pValue;

                    if (pValue >= 17)
                        mNowDeviceSetting.nConfig.nGroupNo = 17;
                    else
                    {
                        if (pValue == 16)  //  16 ==未加入任何组
                        {
                            mNowDeviceSetting.nConfig.nGroup0_7 = 0;
                            mNowDeviceSetting.nConfig.nGroup8_15 = 0;
                        }
                        else
                        {
                            if (pValue > 7)
                            {
                                pValue = pValue - 8;
                                mNowDeviceSetting.nConfig.nGroup0_7 = 0;
                                mNowDeviceSetting.nConfig.nGroup8_15 = 1 << pValue;
                            }
                            else
                            {
                                mNowDeviceSetting.nConfig.nGroup0_7 = 1 << pValue;
                                mNowDeviceSetting.nConfig.nGroup8_15 = 0;
                            }
                        }
                    }
                    break;
                case DeviceRowsIndex.TestTC:
                    // Uses the same parse fallback of 3000 as the group version.
                    int _temp = 3000;
                    try
                    {
                        _temp = int.Parse(pText);
                    }
                    catch
                    {
                        _temp = 3000;
                    }                         
                    mNowDeviceSetting.nTC = _temp;
                    break;

                case DeviceRowsIndex.DevType:
                    break;
            }

        }

        /// <summary>
        /// Reloads the device at mModifyNo from dalidev, redraws it and refreshes the apply button.
        /// It does not rebuild rows, so the device layout must already be in the grid.
        /// </summary>
        public void UpdateOneDevice()
        {
            mNowDeviceSetting = dalidev.mDevicesSetting[mModifyNo];
            set_device_config_to_dgv();
            if (mNowDeviceSetting.nConfig.nOnline)
                btn_ApplyUserConfig.Enabled = true;
            else
                btn_ApplyUserConfig.Enabled = false;
        }

        /// <summary>
        /// Device counterpart of set_group_config_to_dgv, with the same caps. The address cell
        /// shows mModifyNo + 1, so device 0 appears as 1.
        /// </summary>
        private void set_device_config_to_dgv()
        {
            if (mModifyNo > 63) return;

            dgv_paraList.Rows[DeviceRowsIndex.Addr].Cells[2].Value = (mModifyNo + 1).ToString();
            if (mNowDeviceSetting.nDesc == null) mNowDeviceSetting.nDesc = "";
            dgv_paraList.Rows[DeviceRowsIndex.Desc].Cells[2].Value = mNowDeviceSetting.nDesc;
            if (mNowDeviceSetting.nConfig.nFadeRate >= 16) mNowDeviceSetting.nConfig.nFadeRate = 16;
            dgv_paraList.Rows[DeviceRowsIndex.FadeRate].Cells[2].Value = dalicomm.dicFadeRate[mNowDeviceSetting.nConfig.nFadeRate];
            if (mNowDeviceSetting.nConfig.nFadeTime >= 16) mNowDeviceSetting.nConfig.nFadeTime = 16;
            dgv_paraList.Rows[DeviceRowsIndex.FadeTime].Cells[2].Value = dalicomm.dicFadeTime[mNowDeviceSetting.nConfig.nFadeTime];
            if (mNowDeviceSetting.nConfig.nMinLevel >= 256) mNowDeviceSetting.nConfig.nMinLevel = 256;
            dgv_paraList.Rows[DeviceRowsIndex.MinLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowDeviceSetting.nConfig.nMinLevel];
            if (mNowDeviceSetting.nConfig.nMaxLevel >= 256) mNowDeviceSetting.nConfig.nMaxLevel = 256;
            dgv_paraList.Rows[DeviceRowsIndex.MaxLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowDeviceSetting.nConfig.nMaxLevel];
            if (mNowDeviceSetting.nConfig.nPowerOnLevel >= 256) mNowDeviceSetting.nConfig.nPowerOnLevel = 256;
            dgv_paraList.Rows[DeviceRowsIndex.PowerOnLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowDeviceSetting.nConfig.nPowerOnLevel];
            if (mNowDeviceSetting.nConfig.nSystemFailureLevel >= 256) mNowDeviceSetting.nConfig.nSystemFailureLevel = 256;
            dgv_paraList.Rows[DeviceRowsIndex.FailureLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowDeviceSetting.nConfig.nSystemFailureLevel];

            if (mNowDeviceSetting.nGotoScene >= 16) mNowDeviceSetting.nGotoScene = 16;
            dgv_paraList.Rows[DeviceRowsIndex.GoToScene].Cells[2].Value = dalicomm.dicScene[mNowDeviceSetting.nGotoScene];

            if (mNowDeviceSetting.nTestLevel > 254) mNowDeviceSetting.nTestLevel = 254;
            dgv_paraList.Rows[DeviceRowsIndex.TestLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowDeviceSetting.nTestLevel];
            // The physical minimum is capped at 254 like the test level. It is shown read-only,
            // and store_device_config sends no command for it.
            if (mNowDeviceSetting.nConfig.nPhysMinLevel > 254) mNowDeviceSetting.nConfig.nPhysMinLevel = 254;
            dgv_paraList.Rows[DeviceRowsIndex.PhysMinLevel].Cells[2].Value = dalicomm.dicDT6CurveM[mNowDeviceSetting.nConfig.nPhysMinLevel];

            // The group shown is worked out from the two bit registers, not from the stored
            // nGroupNo, and the result is written back into nGroupNo, which store_device_config
            // then reads.
            mNowDeviceSetting.nConfig.nGroupNo = dalidev.GetGroupNobyRegValue(mNowDeviceSetting.nConfig.nGroup0_7, mNowDeviceSetting.nConfig.nGroup8_15);
            // Numbers above 15 show the not-joined caption from ResourceCulture instead of a
            // dicGroupNo entry.
            if (mNowDeviceSetting.nConfig.nGroupNo > 15)
                dgv_paraList.Rows[DeviceRowsIndex.Group].Cells[2].Value = ResourceCulture.GetString("lbl_Not_Join");
            else
                dgv_paraList.Rows[DeviceRowsIndex.Group].Cells[2].Value = dalicomm.dicGroupNo[mNowDeviceSetting.nConfig.nGroupNo];
            // The device type is shown only for an online entry; otherwise the cell shows a dash.
            if (mNowDeviceSetting.nConfig.nOnline)
                dgv_paraList.Rows[DeviceRowsIndex.DevType].Cells[2].Value = mNowDeviceSetting.nConfig.nDeviceTye;
            else
                dgv_paraList.Rows[DeviceRowsIndex.DevType].Cells[2].Value = "-";

            dgv_paraList.Rows[DeviceRowsIndex.TestTC].Cells[2].Value = mNowDeviceSetting.nTC.ToString();            
            // Each scene level is capped at 256, a value store_device_config skips, so a scene
            // that has no level set is not sent.
            for (int i = 0; i < 16; i++)
            {
                if (mNowDeviceSetting.nConfig.nSceneLevel[i] >= 256) mNowDeviceSetting.nConfig.nSceneLevel[i] = 256;
                dgv_paraList.Rows[DeviceRowsIndex.SceneLevel + i].Cells[2].Value = dalicomm.dicDT6CurveM[mNowDeviceSetting.nConfig.nSceneLevel[i]];
            }
        }

        /// <summary>
        /// Builds a flat list of command and value byte pairs, such as STORE_DTR_AS_MIN_LEVEL
        /// followed by the level, and passes it with the target address to
        /// dalireq.bus_config_store. Each field is added only when it is in range, so the caps of
        /// 16 and 256 from set_group_config_to_dgv drop it from the list. No scene or
        /// group-membership commands are built for groups.
        /// </summary>
        private void store_group_config(int pAddr)
        {
            List<byte> _wcmd = new List<byte>();

            if (mNowGroupSetting.nConfig.nMinLevel <= 255)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_MIN_LEVEL);
                _wcmd.Add((byte)mNowGroupSetting.nConfig.nMinLevel);
            }
            if (mNowGroupSetting.nConfig.nMaxLevel <= 255)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_MAX_LEVEL);
                _wcmd.Add((byte)mNowGroupSetting.nConfig.nMaxLevel);
            }
            if (mNowGroupSetting.nConfig.nFadeRate <= 15)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_FADE_RATE);
                _wcmd.Add((byte)mNowGroupSetting.nConfig.nFadeRate);
            }
            if (mNowGroupSetting.nConfig.nFadeTime <= 15)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_FADE_TIME);
                _wcmd.Add((byte)mNowGroupSetting.nConfig.nFadeTime);
            }

            if (mNowGroupSetting.nConfig.nPowerOnLevel <= 255)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_POWER_ON_LEVEL);
                _wcmd.Add((byte)mNowGroupSetting.nConfig.nPowerOnLevel);
            }
            if (mNowGroupSetting.nConfig.nSystemFailureLevel <= 255)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_SYS_FAILURE_LEVEL);
                _wcmd.Add((byte)mNowGroupSetting.nConfig.nSystemFailureLevel);
            }
            // Groups 0 to 15 are addressed as 0x80 plus the number, so group 3 becomes 0x83; index
            // 16 becomes 0xFF.
            if (pAddr >= 16)
                pAddr = 0xFF;
            else
                pAddr += 0x80;
            // The working copy goes into dalidev before the bus request is made.
            dalidev.mGroupsSetting[mModifyNo] = mNowGroupSetting;
            dalireq.bus_config_store((byte)pAddr, _wcmd);
        }

        /// <summary>
        /// Sends group membership first through its own request. A single pair list then follows,
        /// holding the 16 scenes and then the same level and fade pairs as store_group_config,
        /// addressed by the raw device index.
        /// </summary>
        private void store_device_config(int pAddr)
        {
            List<byte> _wcmd = new List<byte>();
            // nGroupNo 17 leaves membership untouched. 16 is sent as 0xFF, and 0 to 15 are sent as
            // the number itself.
            if (mNowDeviceSetting.nConfig.nGroupNo <= 16)
            {
                int nCurrGroup = 0xFF;
                if (mNowDeviceSetting.nConfig.nGroupNo < 16)
                    nCurrGroup = mNowDeviceSetting.nConfig.nGroupNo;
                
                dalireq.bus_change_group((byte)pAddr, (byte)nCurrGroup);
            }

            for (int i = 0; i < 16; i++)
            {
                if (mNowDeviceSetting.nConfig.nSceneLevel[i] > 255) continue;
                // Scene commands are consecutive: scene index i uses STORE_DTR_AS_SCENE_B + i, so
                // the fifth scene (index 4) uses the base plus 4.
                _wcmd.Add((byte)(DALI_CList.STORE_DTR_AS_SCENE_B + i));
                _wcmd.Add((byte)mNowDeviceSetting.nConfig.nSceneLevel[i]);

            }

            if (mNowDeviceSetting.nConfig.nMinLevel <= 255)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_MIN_LEVEL);
                _wcmd.Add((byte)mNowDeviceSetting.nConfig.nMinLevel);
            }
            if (mNowDeviceSetting.nConfig.nMaxLevel <= 255)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_MAX_LEVEL);
                _wcmd.Add((byte)mNowDeviceSetting.nConfig.nMaxLevel);
            }
            if (mNowDeviceSetting.nConfig.nFadeRate <= 15)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_FADE_RATE);
                _wcmd.Add((byte)mNowDeviceSetting.nConfig.nFadeRate);
            }
            if (mNowDeviceSetting.nConfig.nFadeTime <= 15)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_FADE_TIME);
                _wcmd.Add((byte)mNowDeviceSetting.nConfig.nFadeTime);
            }

            if (mNowDeviceSetting.nConfig.nPowerOnLevel <= 255)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_POWER_ON_LEVEL);
                _wcmd.Add((byte)mNowDeviceSetting.nConfig.nPowerOnLevel);
            }
            if (mNowDeviceSetting.nConfig.nSystemFailureLevel <= 255)
            {
                _wcmd.Add((byte)DALI_CList.STORE_DTR_AS_SYS_FAILURE_LEVEL);
                _wcmd.Add((byte)mNowDeviceSetting.nConfig.nSystemFailureLevel);
            }

            mNowDeviceSetting.nUseOnlineFlag = false;

            dalidev.mDevicesSetting[mModifyNo] = mNowDeviceSetting;
            dalireq.bus_config_store((byte)pAddr, _wcmd);
        }

        /// <summary>
        /// Only sends a query for the device, with a one-byte list holding 0xFF. Nothing in this
        /// form waits for a reply, and the grid changes only when UpdateOneDevice or
        /// UpdateConfigToModify runs.
        /// </summary>
        private void Btn_Read_Click(object sender, EventArgs e)
        {           
            if (mModifyIsGroup) return;
            dalireq.bus_query_device((byte)mModifyNo, new List<byte>() { 0xFF });
        
        }

        /// <summary>
        /// Stores whatever the working copy holds at that moment. The editing handlers update it on
        /// every keystroke or selection, so a value still being edited is already included.
        /// </summary>
        private void Btn_Store_Click(object sender, EventArgs e)
        {
            if (!mModifyIsGroup)
            {
                store_device_config(mModifyNo);
            }
            else
            {
                store_group_config(mModifyNo);
            }
        }

        /// <summary>
        /// Designer-created columns; the rest of this class reaches them by index through
        /// dgv_paraList.Columns rather than through these fields.
        /// </summary>
        DataGridViewTextBoxColumn DevChnSerNub;
        DataGridViewTextBoxColumn DevFunName;
        DataGridViewTextBoxColumn sValue;
        DataGridViewTextBoxColumn ValueDesc;


        /// <summary>
        /// The last editing controls seen by Dgv_paraList_EditingControlShowing, kept so the same
        /// instance has its handler removed before it is added again.
        /// </summary>
        private ComboBox mGridCBox;
        private TextBox mGridTBox;
        private Button btn_StoreDevice;
        private Button btn_ReadFromDevice;
        private DataGridView dgv_paraList;
        private Panel panel1;
        private ImageList iml_LightInd;
        
        /// <summary>
        /// Working copies being edited. Only one is in use at a time, chosen by mModifyIsGroup, and
        /// NeedSaveConfig and the store methods write them back to dalidev.
        /// </summary>
        GroupSetting mNowGroupSetting;
        DeviceSetting mNowDeviceSetting;

        private Button btn_ApplyUserConfig;

        /// <summary>
        /// Has dalidev.RecoveryDeviceConfig restore the device entry, then reloads the working copy
        /// from it and redraws the grid, which drops any edits not yet saved.
        /// </summary>
        private void Btn_ApplyUserConfig_Click(object sender, EventArgs e)
        {
            if (mModifyIsGroup) return;
            if (mModifyNo > 63) return;
            dalidev.RecoveryDeviceConfig(mModifyNo);
            mNowDeviceSetting = dalidev.mDevicesSetting[mModifyNo];

            set_device_config_to_dgv();
        }
    }
}
