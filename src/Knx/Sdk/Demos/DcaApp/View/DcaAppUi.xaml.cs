/*
 * Hosts the DALI gateway user control, keeping the device and group grids, the bus status panel
 * and the debug log in step with the shared device settings in dalidev. Loading sets up the
 * default configuration for the current device, builds both grids, resets the bus and subscribes
 * to its events, then starts a one-second timer. Property responses from the bus are decoded into
 * dalidev's device settings and marked with update flags. Each tick copies flagged devices into
 * the grid rows, refreshes the status text and counts down an autosave that edits, imports and
 * config dialogs arm. Language choice is stored in the add-in's user configuration, and every
 * visible caption is rebuilt from resources when it changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Sdk.Demos.DcaApp.knxbus;
using Knx.Sdk.Demos.DcaApp.wpfRes;
using WpfApp1.subform;
using FalconDemo.devRes;
using FalconDemo.bus;
using devRes = FalconDemo.devRes;
using bus = FalconDemo.bus;

namespace Knx.Sdk.Demos.DcaApp.View
{
	/// <summary>
	/// Interaction logic for DcaAppUi.xaml
	/// </summary>
	public partial class DcaAppUi : UserControl
	{
		/// <summary>
		/// Signature matching lbDaliDebugOut, so a call from a non-UI thread can be queued back
		/// onto the dispatcher with the same three arguments.
		/// </summary>
		private delegate void invoke_debug_log(byte pAddr, byte[] pBytes, string pstring);

		/// <summary>
		/// Property ids 1..128 carry per-device configuration for two channels of 64 addresses
		/// each. Ids 201..208 come in pairs, one id per channel, and each pair holds one kind of
		/// status.
		/// </summary>
		private const byte PID_DEV1_CONFIG = 1;
		private const byte PID_DEV128_CONFIG = 128;
		private const byte PID_OP1_STATUS = 201;
		private const byte PID_OP2_STATUS = 202;
		private const byte PID_BUS1_STATUS = 203;
		private const byte PID_BUS2_STATUS = 204;
		private const byte PID_REQ1_STATUS = 205;
		private const byte PID_REQ2_STATUS = 206;
		private const byte PID_DEVS1_STATUS = 207;
		private const byte PID_DEVS2_STATUS = 208;

		/// <summary>
		/// Culture is applied before InitializeComponent so any resource lookups made while the
		/// XAML builds use it. Captions are set here and set again at the end of the Loaded
		/// handler, after the stored language may have changed the culture.
		/// </summary>
		public DcaAppUi()
		{
			// For localization we use the culture given to the (current) thread.
			ResourceCulture.SetCurrentCulture(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
			InitializeComponent();
			this.initLanguage();
			Loaded += DcaAppUi_Loaded;
			SetCurrentCulture();
		}
        /// <summary>
        /// Last operation-finished text decoded from an operation status response; the timer copies
        /// it into the page info every tick.
        /// </summary>
        private string mOpFinishMsg;
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Non-null only while a config or test dialog from openWinForConfig is open, so the timer
        /// can tell that dialog to refresh itself.
        /// </summary>
        private subformhost winHost;
        /// <summary>
        /// Bus voltage and current text; it stays "- / -" until a bus info response reports valid
        /// values.
        /// </summary>
        private string mBusVoltageAndCurrentInfo = "- / -";
        /// <summary>
        /// Fills the language combo box and picks the entry that matches the stored language, or
        /// else the thread culture, by comparing the first two letters of the culture name.
        /// </summary>
        private void initLanguage()
        {
            var lan = new List<LanguageObj>();
            lan.Add(new LanguageObj() { Value = "English", Name = "en-US" });
            lan.Add(new LanguageObj() { Value = "Deutsch", Name = "de-DE" });
            lan.Add(new LanguageObj() { Value = "中文", Name = "zh-CN" });
            this.cbo_language.DisplayMemberPath = "Value";
            this.cbo_language.SelectedValuePath = "Name";
            this.cbo_language.ItemsSource = lan;
            //设置当前选中项
            if (DcaAppMain.Instance != null)
            {
                IInitializationContext iInitializationContext = DcaAppMain.Instance.IInitializationContext;
                System.Xml.XmlDocument userConfiguration = iInitializationContext.UserConfiguration;
                System.Xml.XmlNode node_Language = userConfiguration.SelectSingleNode(string.Format("//{0}//{1}", DcaAppMain.Id, "Language"));

                // A stored value longer than two characters, e.g. "de-DE", is cut to "de" and
                // matched against "de-DE", so Deutsch is selected and the resource culture
                // switched. Without a match the selection becomes null and the culture is left
                // unchanged.
                if (node_Language != null && !string.IsNullOrEmpty(node_Language.InnerText) && node_Language.InnerText.Length > 2)
                {
                    var defaultL = lan.Where(d => d.Name.StartsWith(node_Language.InnerText.Substring(0, 2))).FirstOrDefault();
                    cbo_language.SelectedItem = defaultL;
                    if (defaultL != null)
                    {
                        ResourceCulture.SetCurrentCulture(defaultL.Name);
                    }
                }
                else
                {
                    // With no usable stored value the thread culture picks the entry but the
                    // resource culture is not switched, because the constructor has already
                    // applied it.
                    var oldlan = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                    var defaultL = lan.Where(d => d.Name.StartsWith(oldlan.Substring(0, 2))).FirstOrDefault();
                    cbo_language.SelectedItem = defaultL;
                }
            }
        }
        private class LanguageObj
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }
        /// <summary>
        /// Runs the start-up sequence in order: configuration, channel A, lists, bus events, then
        /// the timer. Any exception along the way is caught and dropped, so the steps after the
        /// failing one are skipped and only SetCurrentCulture still runs.
        /// </summary>
        private void DcaAppUi_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				//use defalut config
				devRes.dalidev.InitConfig(DcaAppMain.Instance?.NowDevice?.Id);
                devRes.dalidev.ChangeChannel(0);
                // Passing true builds a new page info and marks every device offline, so the grids
                // start empty of online state until the bus reports in.
                this.initList(true);

                this.InitDaliBus();
				// Removing before adding keeps a single handler when Loaded fires again, for
				// example after the control is re-parented, so the tick logic never runs twice per
				// second.
				dispatcherTimer.Tick -= dispatcherTimer_Tick;
				dispatcherTimer.Tick += dispatcherTimer_Tick;
				dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
				dispatcherTimer.Start();                

				// Icons are looked up in the folder that holds the add-in DLL; the trailing
				// backslash lets callers append a file name directly.
				var fi = new FileInfo(configFile.mDcaDllPath);
				mainpageres.mIconPath = fi.DirectoryName + "\\";

				// Clears any pending autosave so loading the configuration does not immediately
				// count as a change.
				this.mAutoSaveTimer = 0;

				this.InitCbxAddr();
			}
			catch (Exception)
			{ }
			SetCurrentCulture();
		}
		/// <summary>
		/// Builds 65 address choices: indices 0..63 labelled "1".."64" and index 64 labelled "255".
		/// The delete handler relies on these exact indices.
		/// </summary>
		private void InitCbxAddr()
		{
			List<DeviceAddr> lists = new List<DeviceAddr>();
			for(int i = 0; i < 64; i++)
			{
				lists.Add(new DeviceAddr() { ID = i, Name = (i + 1).ToString() });
			}
			lists.Add(new DeviceAddr() { ID = 64, Name = "255" });
			this.cbx_AddrList.ItemsSource = lists;
			this.cbx_AddrList.SelectedIndex = 0;
		}
		/// <summary>
		/// Rewrites every visible caption from the current resource culture and rebuilds the shared
		/// group and scene label tables. It is called at construction, after loading and on every
		/// language change.
		/// </summary>
		private void SetCurrentCulture()
		{
			menuItem_config.Header = ResourceCulture.GetString("tp_Device.Text");
			menuItem_dalibus.Header = ResourceCulture.GetString("dALIToolStripMenuItem.Text");
			menuItem_selectChannel.Header = ResourceCulture.GetString("menuItem_selectChannel");
			menuItem_about.Header = ResourceCulture.GetString("about.Text");
			txt_Sync_Gateway.Text = ResourceCulture.GetString("txt_Sync_Gateway");
			txt_Sync_DaliBus.Text = ResourceCulture.GetString("txt_Sync_DaliBus");
			txt_Termination.Text = ResourceCulture.GetString("终止操作ToolStripMenuItem.Text");
			txt_Online_Group.Text = ResourceCulture.GetString("txt_Online_Group");
			txt_currentChn.Text = ResourceCulture.GetString("txt_currentChn");
			txt_DaliDevAddr.Text = ResourceCulture.GetString("tDaliDevAddr");
			txt_BtnDeleteAddr.Text = ResourceCulture.GetString("tDevAddrDelete");

			((MenuItem)menuItem_config.Items[0]).Header = ResourceCulture.GetString("tsmi_applyDevCfg.Text");
			((MenuItem)menuItem_config.Items[1]).Header = ResourceCulture.GetString("导出设备配置ToolStripMenuItem.Text");

			((MenuItem)menuItem_dalibus.Items[0]).Header = ResourceCulture.GetString("txt_Sync_Gateway");
			((MenuItem)menuItem_dalibus.Items[1]).Header = ResourceCulture.GetString("txt_Sync_DaliBus");
			((MenuItem)menuItem_dalibus.Items[2]).Header = ResourceCulture.GetString("初始化总线ToolStripMenuItem.Text");
			((MenuItem)menuItem_dalibus.Items[3]).Header = ResourceCulture.GetString("初始化无地址ToolStripMenuItem.Text");

			((MenuItem)menuItem_selectChannel.Items[0]).Header = ResourceCulture.GetString("menuItem_Channel_A");
			((MenuItem)menuItem_selectChannel.Items[1]).Header = ResourceCulture.GetString("menuItem_Channel_B");

			// Column headers are likewise set by display position; the edit handlers below also
			// test positions (1 here, 2 and 6 in the device grid), so adding a column shifts all
			// of them.
			mdg_CurrentGC.Columns[0].Header = ResourceCulture.GetString("column_No.");
			mdg_CurrentGC.Columns[1].Header = ResourceCulture.GetString("column_Group_Desc.");
			mdg_CurrentGC.Columns[2].Header = ResourceCulture.GetString("tp_Device.Text");
			mdg_CurrentGC.Columns[3].Header = ResourceCulture.GetString("column_Level");
			mdg_CurrentGC.Columns[4].Header = ResourceCulture.GetString("column_Test");

			mdg_CurrentDC.Columns[0].Header = ResourceCulture.GetString("column_No.");
			mdg_CurrentDC.Columns[1].Header = ResourceCulture.GetString("column_type");
			mdg_CurrentDC.Columns[2].Header = ResourceCulture.GetString("cdesc");
			mdg_CurrentDC.Columns[3].Header = ResourceCulture.GetString("cgroup");
			mdg_CurrentDC.Columns[4].Header = ResourceCulture.GetString("column_Group_Desc.");
			mdg_CurrentDC.Columns[5].Header = ResourceCulture.GetString("tp_Device.Text");
			mdg_CurrentDC.Columns[6].Header = ResourceCulture.GetString("column_Level");
			mdg_CurrentDC.Columns[7].Header = ResourceCulture.GetString("column_Test");

			txt_config_device.Text = ResourceCulture.GetString("txt_config_device");
			txt_DALI_Cmd.Text = ResourceCulture.GetString("txt_DALI_Cmd");
			txt_Bus_Info.Text = ResourceCulture.GetString("txt_Bus_Info");
			lbl_language.Content = ResourceCulture.GetString("lbl_language");
			//更换语言包
			var _group_no = ResourceCulture.GetString("lbl_Group_no");
			// Keys 0..15 become "group 1".."group 16" in the current language; key 16 is the "not
			// joined" entry and key 17 is "not changed". Replacing the whole dictionary drops any
			// other entries it held before.
			dalicomm.dicGroupNo = new Dictionary<int, string>()
			{
				{0,  _group_no + "1"},
				{1,  _group_no + "2"},
				{2,  _group_no + "3"},
				{3,  _group_no + "4"},
				{4,  _group_no + "5"},
				{5,  _group_no + "6"},
				{6,  _group_no + "7"},
				{7,  _group_no + "8"},
				{8,  _group_no + "9"},
				{9,  _group_no + "10"},
				{10, _group_no + "11"},
				{11, _group_no + "12"},
				{12, _group_no + "13"},
				{13, _group_no + "14"},
				{14, _group_no + "15"},
				{15, _group_no + "16"},
				{16, ResourceCulture.GetString("lbl_Not_Join")}, 
				{17, ResourceCulture.GetString("lbl_Not_Change")}
			};
			// Only the special entries of these shared tables are relabelled; their numbered
			// entries are left as they are.
			dalicomm.dicDT6CurveM[255] = ResourceCulture.GetString("lbl_MASK");
			dalicomm.dicDT6CurveM[256] = ResourceCulture.GetString("lbl_Not_Change");
			dalicomm.dicFadeTime[16] = ResourceCulture.GetString("lbl_Not_Change");
			dalicomm.dicFadeRate[16] = ResourceCulture.GetString("lbl_Not_Change");
			dalicomm.dicGroup[17] = ResourceCulture.GetString("lbl_Not_Change");

			var _scene_no = ResourceCulture.GetString("lbl_sceneNo");
			// Scene keys 0..15 map to "scene 1".."scene 16", and key 16 stands for "not changed".
			dalicomm.dicScene = new Dictionary<int, string>()
			{
				{0,  _scene_no + "1"},
				{1,  _scene_no + "2"},
				{2,  _scene_no + "3"},
				{3,  _scene_no + "4"},
				{4,  _scene_no + "5"},
				{5,  _scene_no + "6"},
				{6,  _scene_no + "7"},
				{7,  _scene_no + "8"},
				{8,  _scene_no + "9"},
				{9,  _scene_no + "10"},
				{10, _scene_no + "11"},
				{11, _scene_no + "12"},
				{12, _scene_no + "13"},
				{13, _scene_no + "14"},
				{14, _scene_no + "15"},
				{15, _scene_no + "16"},
				{16, ResourceCulture.GetString("lbl_Not_Change")}
			};
		}
		/// <summary>
		/// Runs once per second on the UI thread. It pushes status text to the page, refreshes an
		/// open dialog, copies flagged device changes into the grid rows and drives the autosave
		/// countdown.
		/// </summary>
		private void dispatcherTimer_Tick(object sender, EventArgs e)
		{
			//update page info
			var _daliinfo = bus.dalibus.WaitCmdNum.ToString();
			if (mainpageres.mPageInfo != null)
			{
				mainpageres.mPageInfo.DaliCmdInfo = _daliinfo;
				mainpageres.mPageInfo.DalibusInfo = mBusVoltageAndCurrentInfo;
				mainpageres.mPageInfo.DaliOpMsg = mOpFinishMsg;
				this.UpdatePageInfo();
			}
			//update sub win
			if(winHost != null)
			{
                winHost.SubFormUpdate();
			}

            // Set when any row changed, so the grid is rebound once after the loop rather than
            // once per device.
            bool _updateflag = false;
            //update ControlDevice state
            for (int i = 0; i < devRes.dalidev.mDevicesSetting.Length; i++)
            {
                // Only devices whose bus data was decoded since the last tick are compared; the
                // flag is cleared at the end of the loop so each change is applied once.
                if (!devRes.dalidev.mDevicesSetting[i].nUpdateFlag)
                {
                    continue;
                }
                // Rows are matched by index, so mDeviceConfig must have been built from
                // mDevicesSetting (InitDeviceList) and have the same length; an online change also
                // refreshes the type.
                if (devRes.dalidev.mDevicesSetting[i].nConfig.nOnline != mainpageres.mDeviceConfig[i].exist)
                {
                    mainpageres.mDeviceConfig[i].exist = devRes.dalidev.mDevicesSetting[i].nConfig.nOnline;
                    mainpageres.mDeviceConfig[i].DeviceType = devRes.dalidev.mDevicesSetting[i].nConfig.nDeviceTye;
                    _updateflag = true;
                }
                else
                {
                    if (mainpageres.mDeviceConfig[i].DeviceType != devRes.dalidev.mDevicesSetting[i].nConfig.nDeviceTye)
                    {
                        mainpageres.mDeviceConfig[i].DeviceType = devRes.dalidev.mDevicesSetting[i].nConfig.nDeviceTye;
                        _updateflag = true;
                    }
                }
                if (mainpageres.mDeviceConfig[i].GroupNo != devRes.dalidev.mDevicesSetting[i].nConfig.nGroupNo)
                {
                    mainpageres.mDeviceConfig[i].GroupNo = devRes.dalidev.mDevicesSetting[i].nConfig.nGroupNo;
                    _updateflag = true;
                }

                devRes.dalidev.mDevicesSetting[i].nUpdateFlag = false;
            }
            if (_updateflag)
            {
                // Setting the source to null first forces the grid to re-read every row, since the
                // row objects were changed in place rather than replaced.
                mdg_CurrentDC.ItemsSource = null;
                mdg_CurrentDC.ItemsSource = mainpageres.mDeviceConfig;
            }
            // autosave check
            if (this.mAutoSaveTimer > 0)
			{
				this.mAutoSaveTimer--;
				if (this.mAutoSaveTimer < 1)
				{
                    // This runs only after something has set the countdown, so the cache is saved
                    // under the current device id, the same id (null without a device) that load read.
                    devRes.dalidev.SaveCacheConfig(DcaAppMain.Instance?.NowDevice?.Id);
				}
			}

		}
		/// <summary>
		/// Clearing the DataContext first makes the bindings re-read the same page info object,
		/// whose properties were changed in place.
		/// </summary>
		private void UpdatePageInfo()
		{
			this.PageInfo.DataContext = null;
			this.PageInfo.DataContext = mainpageres.mPageInfo;
		}

		private const int mcAUTOSAVETIME = 5;	//setting data changed save to local file
		/// <summary>
		/// Each edit resets the countdown to 5, so a burst of edits leads to one save about five
		/// seconds after the last one.
		/// </summary>
		private int mAutoSaveTimer;				//setting data,after 5 seconds, save

		/// <summary>
		/// Writes the edited description into the shared group setting, rebinds the device grid so
		/// its group description column picks up the text, and arms the autosave.
		/// </summary>
		private void UpdateGroupDesc(int pAddr, string pDesc)
		{
            devRes.dalidev.mGroupsSetting[pAddr].nDesc = pDesc;
			mdg_CurrentDC.DataContext = null;
			mdg_CurrentDC.DataContext = mainpageres.mDeviceConfig;
			this.mAutoSaveTimer = mcAUTOSAVETIME;
		}
		/// <summary>
		/// Stores a device description edited in the grid; no rebind is needed because the grid row
		/// already shows the new text.
		/// </summary>
		private void UpdateDeviceDesc(int pAddr, string pDesc)
		{
            devRes.dalidev.mDevicesSetting[pAddr].nDesc = pDesc;
			this.mAutoSaveTimer = mcAUTOSAVETIME;
		}
		
		/// <summary>
		/// Rebuilds the device grid rows from dalidev, one row per device setting, with the group
		/// number looked up by address and button captions in the current language.
		/// </summary>
		private void InitDeviceList(bool pIsLoaded)
		{
			mainpageres.mDeviceConfig = new System.Collections.ObjectModel.ObservableCollection<DeviceConfig>();
			DeviceConfig _device_config;

			for (int i = 0; i < devRes.dalidev.mDevicesSetting.Length; i++)
			{
				// On a full load or import every device is marked offline, so only devices that
				// answer later show as present; channel switches and dialog refreshes keep the
				// current state.
				if (pIsLoaded)
					devRes.dalidev.mDevicesSetting[i].nConfig.nOnline = false;

				_device_config = new DeviceConfig();
				_device_config.DeviceNo = i;
				_device_config.GroupNo = devRes.dalidev.GetGroupNoByAddr(i);
				_device_config.DeviceDesc = devRes.dalidev.mDevicesSetting[i].nDesc;
				_device_config.Level = devRes.dalidev.mDevicesSetting[i].nTestLevel;
				_device_config.DeviceType = devRes.dalidev.mDevicesSetting[i].nConfig.nDeviceTye;
				_device_config.exist = devRes.dalidev.mDevicesSetting[i].nConfig.nOnline;
				_device_config.BtnConfigStr = ResourceCulture.GetString("tp_Device.Text");
				_device_config.BtnTestStr = ResourceCulture.GetString("csend");

				mainpageres.mDeviceConfig.Add(_device_config);
			}
			
			mdg_CurrentDC.AutoGenerateColumns = false;
			mdg_CurrentDC.ItemsSource = null;
			mdg_CurrentDC.ItemsSource = mainpageres.mDeviceConfig;
		}
		/// <summary>
		/// Rebuilds the group grid rows from dalidev's group settings; the online state is not
		/// touched, so pIsLoaded has no effect here.
		/// </summary>
		private void InitGroupList(bool pIsLoaded)
		{
			mainpageres.mGroupConfig = new System.Collections.ObjectModel.ObservableCollection<GroupConfig>();
			GroupConfig _group_config;

			for (int i = 0; i < devRes.dalidev.mGroupsSetting.Length; i++)
			{
				_group_config = new GroupConfig();
				_group_config.GroupNo = devRes.dalidev.mGroupsSetting[i].nConfig.nGroupNo;
				_group_config.GroupDesc = devRes.dalidev.mGroupsSetting[i].nDesc;
				_group_config.Level = devRes.dalidev.mGroupsSetting[i].nTestLevel;
				_group_config.BtnConfigStr = ResourceCulture.GetString("tp_Device.Text");
				_group_config.BtnTestStr = ResourceCulture.GetString("csend");

				mainpageres.mGroupConfig.Add(_group_config);
			}

			mdg_CurrentGC.AutoGenerateColumns = false;	
			mdg_CurrentGC.ItemsSource = null;
			mdg_CurrentGC.ItemsSource = mainpageres.mGroupConfig;
		}
		/// <summary>
		/// Refreshes the page info and both grids. With false the existing page info is reused, so
		/// a call with true (from Loaded or import) must have come first.
		/// </summary>
		public void initList(bool pIsLoaded)
		{
			if (pIsLoaded)
			{
				mainpageres.mPageInfo = new PageInfo();
				// An import passes here too, so the button caption follows the bus state.
				mainpageres.mPageInfo.ConnectInfo = devRes.devlang.GetLangDesc(bus.dalibus.DaliBusState ? "disconnect" : "connect");
				mainpageres.mPageInfo.DaliCmdInfo = "0";
				mainpageres.mPageInfo.DalibusInfo = mBusVoltageAndCurrentInfo;
				PageInfo.DataContext = mainpageres.mPageInfo;
			}

			// The channel text is refreshed on every call, so a channel switch through
			// ChangeChannel shows up at once.
			mainpageres.mPageInfo.DaliChannel = devRes.dalidev.DaliChannelDesc;
			this.UpdatePageInfo();

			this.InitGroupList(pIsLoaded);
			this.InitDeviceList(pIsLoaded);
		}
		/// <summary>
		/// Switches dalidev to the other channel's settings and rebuilds the lists without
		/// resetting the online flags.
		/// </summary>
		private void ChangeChannel(int pChannel)
		{
			devRes.dalidev.ChangeChannel(pChannel);

			this.initList(false);
		}

		/// <summary>
		/// Only the 16 group rows (indices 0..15) accept edits; a description edited in display
		/// column 1 is stored and arms the autosave.
		/// </summary>
		private void GCCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			int _row = e.Row.GetIndex();
            if (_row > 15) return;
			int _col = e.Column.DisplayIndex;

            if (_col == 1)
				this.UpdateGroupDesc(_row, mainpageres.mGroupConfig[_row].GroupDesc);
            else if (_col == 3)
            {
                //dali btn test
            }
		}
		private void GCBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
		{
		}

		/// <summary>
		/// Only the 64 device rows accept edits; a description edited in display column 2 is stored
		/// by row index, which equals the device address.
		/// </summary>
		private void DCCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			int _row = e.Row.GetIndex();
			if (_row > 63) return;
			int _col = e.Column.DisplayIndex;

			if (_col == 2)
				this.UpdateDeviceDesc(_row, mainpageres.mDeviceConfig[_row].DeviceDesc);
            else if (_col == 6)
            {
                //dali setting 
            }
		}
		private void DCBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
		{
		}

		/// <summary>
		/// Reads the selected group row. It returns false with both outputs set to 0 when nothing
		/// is selected, so callers can leave early.
		/// </summary>
		private bool GetGroupNoAndLevel(out int pGroupNo, out int pValue)
		{
			GroupConfig _ga = (GroupConfig)(mdg_CurrentGC.SelectedItem);
			if (_ga == null)
			{
				pGroupNo = pValue = 0;
				return false;
			}
			else
			{
				pGroupNo = _ga.GroupNo;
				pValue = _ga.Level;
				return true;
			}
		}
		/// <summary>
		/// Group numbers 0..15 go out with mode 1. Any higher number is sent as target 16 with mode
		/// 2, e.g. a row with group 17 sends (2, 16, level).
		/// </summary>
		private void click_GroupSendTestValue(object sender, RoutedEventArgs e)
		{
			if (!this.GetGroupNoAndLevel(out int _sel, out int _level)) return;
			if (_sel > 15)
			{
				_sel = 16;
				devRes.dalireq.bus_arc_control(2, (byte)_sel, (byte)_level);
			}
			else
				devRes.dalireq.bus_arc_control(1, (byte)_sel, (byte)_level);
		}
		/// <summary>
		/// Higher group numbers collapse to 16 as in the test send. The pair {1, group} tells the
		/// dialog it is editing a group.
		/// </summary>
		private void btn_GroupConfig_Click(object sender, RoutedEventArgs e)
		{
			if (!this.GetGroupNoAndLevel(out int _sel, out int _level)) return;
			if (_sel > 15) _sel = 16;

			openWinForConfig(true, new[] { 1, _sel });
		}
		private bool GetDeviceNoAndLevel(out int pDeviceNo, out int pValue)
		{
			DeviceConfig _da = (DeviceConfig)(mdg_CurrentDC.SelectedItem);
			if (_da == null)
			{
				pDeviceNo = pValue = 0;
				return false;
			}
			else
			{
				pDeviceNo = _da.DeviceNo;
				pValue = _da.Level;
				return true;
			}
		}
		/// <summary>
		/// Sends the row's level to a single device address with mode 0; values above 255 wrap when
		/// cast to byte.
		/// </summary>
		private void click_DeviceSendTestValue(object sender, RoutedEventArgs e)
		{
			if (!this.GetDeviceNoAndLevel(out int _sel, out int _level)) return;
			devRes.dalireq.bus_arc_control(0, (byte)_sel, (byte)_level);
		}
		private void btn_DeviceConfig_Click(object sender, RoutedEventArgs e)
		{
			if (!this.GetDeviceNoAndLevel(out int _sel, out int _level)) return;
			openWinForConfig(true, new[] { 0, _sel });
		}
		/// <summary>
		/// Shows a brightness hint, then opens the dialog in test mode with no parameters.
		/// </summary>
		private void click_TestGroup(object sender, RoutedEventArgs e)
		{
			string _info = ResourceCulture.GetString("message_brightness_tips");
			MessageBox.Show(_info);
			openWinForConfig(false, null);
		}
		/// <summary>
		/// Drops every queued bus command, which also stops a long-running operation such as the
		/// full bus sync.
		/// </summary>
		private void click_Termination(object sender, RoutedEventArgs e)
		{
			bus.dalibus.ClearWaitCmd();
		}
		/// <summary>
		/// Requests every device's stored configuration from the gateway; responses arrive later
		/// through Dalibus_On_PropResult.
		/// </summary>
		private void click_SyncGateway(object sender, RoutedEventArgs e)
		{
			if (!bus.dalibus.DaliBusState)
			{
				string _info = ResourceCulture.GetString("message_device_not_connected");
				MessageBox.Show(_info);
				return;
			}
			devRes.dalireq.bus_query_device_local_all();
		}
		private void click_SyncDaliBus(object sender, RoutedEventArgs e)
		{
			if (!bus.dalibus.DaliBusState)
			{
				string _info = ResourceCulture.GetString("message_device_not_connected");
				MessageBox.Show(_info);
				return;
			}
			// Queues one query per short address, 0..63. The queue length shows up as the waiting
			// command count on each tick.
			for (byte i = 0; i < 64; i++)
			{
				devRes.dalireq.bus_query_device(i, new List<byte>() { 0xff });
			}
		}
		private void click_OpenHelp(object sender, RoutedEventArgs e)
		{
			string _info = ResourceCulture.GetString("lable_DCA_about");
			MessageBox.Show(_info + "\r\n" + " Version:1.3.2.5");
		}
		/// <summary>
		/// Both assign handlers call the same request and differ only in its argument: 1 for the
		/// "no address" menu item, 0 for initialising the whole bus.
		/// </summary>
		private void click_InitNoAddr(object sender, RoutedEventArgs e)
		{
			devRes.dalireq.bus_assign_addr(1);
		}
		private void click_InitAllDevice(object sender, RoutedEventArgs e)
		{
			devRes.dalireq.bus_assign_addr(0);
		}
		private void click_ImportConfig(object sender, RoutedEventArgs e)
		{
			ImportDaliConfig();
		}
		private void click_ExportConfig(object sender, RoutedEventArgs e)
		{
			ExportDaliConfig();
		}
		/// <summary>
		/// Toggles the connection based on the current bus state; the button caption is updated
		/// later by Dalibus_on_DaliBusChanged.
		/// </summary>
		private void click_ConnectToDali(object sender, RoutedEventArgs e)
		{
			if (!bus.dalibus.DaliBusState)
			{
				bus.dalibus.dali_connect();
			}
			else
			{
				bus.dalibus.dali_disconnect();
			}
		}
		/// <summary>
		/// Commands still queued for the old channel are cleared after the switch so they are not
		/// sent against the new channel's settings.
		/// </summary>
		private void click_ChangeToDaliChannel1(object sender, RoutedEventArgs e)
		{
			this.ChangeChannel(0x00);
			bus.dalibus.ClearWaitCmd();
		}
		private void click_ChangeToDaliChannel2(object sender, RoutedEventArgs e)
		{
			this.ChangeChannel(0x01);
			bus.dalibus.ClearWaitCmd();
		}
		/// <summary>
		/// Deletes a short address after confirmation by sending four commands in order: terminate,
		/// load DTR, then store DTR as the short address to the chosen target.
		/// </summary>
		private void text_BtnDeleteAddr_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				int v_idx = this.cbx_AddrList.SelectedIndex;
				// Valid indices are 0..64; -1 (no selection) falls through to the range message.
				if ((v_idx >= 0 && v_idx <= 63) || (v_idx == 64))
				{

					if (MessageBox.Show(ResourceCulture.GetString("tDeleteQueryText"),
										ResourceCulture.GetString("tDeleteQueryTitle"),
										System.Windows.MessageBoxButton.YesNo,
										System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
					{
						//Note Global cmd
						//bus_checking
						devRes.dalireq.bus_one_cmd(new byte[] { (byte)DALI_SPEC_CList.TERMINATE, 0x00, 0x00, 0x01 });
						//bus_checked
						devRes.dalireq.bus_one_cmd(new byte[] { (byte)DALI_SPEC_CList.DTR, 0xff, 0x00, 0x01 });
						// Index 64, shown as "255", uses address byte 0xff. Other indices use
						// 2*index+1, e.g. index 5 (label "6") gives byte 11.
						if (v_idx == 64)
						{
							devRes.dalireq.bus_one_cmd(new byte[] { 0xff, (byte)DALI_CList.STORE_DTR_AS_SHORT_ADDRESS, 0x00, 0x01 });
						}
						else
						{
							devRes.dalireq.bus_one_cmd(new byte[] { (byte)((v_idx * 2 + 1) & 0xff), (byte)DALI_CList.STORE_DTR_AS_SHORT_ADDRESS, 0x00, 0x01 });
						}
					}
				}
				else
				{
					MessageBox.Show("输入范围：0~63,255=全部删除");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("仅支持输入地址范围为：0~63,255=全部设备地址删除" + ex.ToString());
			}
		}
		/// <summary>
		/// Saves the current settings to a JSON file chosen by the user; a cancelled dialog saves
		/// nothing, and a false result from SaveConfig shows "Export error".
		/// </summary>
		private void ExportDaliConfig()
		{
			System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
			dialog.Filter = "(*.json)|*.json";

			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}
			string _filename = dialog.FileName;
			if (!devRes.dalidev.SaveConfig(_filename))
			{
				MessageBox.Show("Export error");
			}
		}
		/// <summary>
		/// Loads settings from a JSON file. After the load, successful or not, it arms the autosave
		/// and rebuilds everything as a fresh load, so all devices show offline again.
		/// </summary>
		private void ImportDaliConfig()
		{
			System.Windows.Forms.OpenFileDialog filedialog = new System.Windows.Forms.OpenFileDialog();
			filedialog.Filter = "*.json|*.json";

			if (filedialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}
			string _filename = filedialog.FileName;
			//Note: if read err, the all config are cleared out.(about device config : name/groupaddr ...)
			if (!devRes.dalidev.ReadConfig(_filename))
			{
				MessageBox.Show("Import error,then reset to default config");
			}
			this.mAutoSaveTimer = mcAUTOSAVETIME;
			this.initList(true);
		}
		/// <summary>
		/// Opens the config or test dialog modally and refreshes the affected grids once it closes.
		/// pPara is {0, address} for a device or {1, group} for a group. The timer still ticks
		/// while the dialog is open and refreshes it through winHost.
		/// </summary>
		private void openWinForConfig(bool pIsConfigMode, int[] pPara)
		{
			this.winHost = new subformhost();

			this.winHost.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.winHost.mIsConfigMode = pIsConfigMode;
			this.winHost.mHostPara = pPara;

			this.winHost.ShowDialog();
			if (pIsConfigMode)
			{
				// A config call needs exactly the kind and index pair; without it nothing is
				// refreshed and the autosave is not armed, though winHost also stays set.
				if (pPara == null) return;
				if (pPara.Length != 2) return;

				if (pPara[0] == 0)				//set device config
					this.InitDeviceList(false);
				else							//set group config
				{
					this.InitGroupList(false);
					this.InitDeviceList(false);
				}
				this.mAutoSaveTimer = mcAUTOSAVETIME;
			}
			else		//test
			{
				this.InitDeviceList(false);
			}
            this.winHost = null;
        }
	

	/// <summary>
	/// Starts from a disconnected bus, then attaches the connection-state and property-result
	/// handlers. Each is removed before it is added, so a repeated Loaded keeps one subscription.
	/// </summary>
	private void InitDaliBus()
		{
            //init config
            bus.dalibus.dali_disconnect();
            //set bus info event
            bus.dalibus.on_DaliBusChanged -= Dalibus_on_DaliBusChanged;
            bus.dalibus.on_DaliBusChanged += Dalibus_on_DaliBusChanged;
            KnxBus_EventInit();
        }        
        private int Dalibus_on_DaliCmdCntChanged(int arg)
        {
            return 0;
        }

        /// <summary>
        /// Sets the connect button caption to the action now available: "disconnect" while
        /// connected, "connect" otherwise.
        /// </summary>
        private int Dalibus_on_DaliBusChanged(bool arg)
        {
            if (arg)
                mainpageres.mPageInfo.ConnectInfo = devRes.devlang.GetLangDesc("disconnect");
            else
                mainpageres.mPageInfo.ConnectInfo = devRes.devlang.GetLangDesc("connect");
            UpdatePageInfo();
            return 0;
        }
        private void KnxBus_EventInit()
        {
            knxbus.DaliConnect.On_PropResult -= Dalibus_On_PropResult;
            knxbus.DaliConnect.On_PropResult += Dalibus_On_PropResult;
        }

        /// <summary>
        /// Routes a property response: null payload returns -1, a request without write data is
        /// handled as a read response, and one with data is logged as a sent write.
        /// </summary>
        private int Dalibus_On_PropResult(byte[] arg1, PropReqData arg2)
        {
            if (arg1 == null)
            {
                return -1;
            }
            if (arg2.nData == null)
            {
                this.Prop_Resp_Read(arg1, arg2);
            }
            else
            {
                this.Prop_Resp_Write(arg1, arg2);
            }
            return 0;
        }
        //ETS Remote Read
        private int Prop_Resp_Read(byte[] arg1, PropReqData arg2)
        {
            try
            {
                //dali devices config
                if (arg2.nPropId >= PID_DEV1_CONFIG && arg2.nPropId <= PID_DEV128_CONFIG)
                {
                    // Ids 1..64 belong to channel 0 and 65..128 to channel 1; e.g. id 70 gives
                    // channel 1 and address (70-1)%64 = 5. Responses for the inactive channel are
                    // ignored.
                    if (((arg2.nPropId - 1) / 64) != devRes.dalidev.DaliChn)
                        return 0;

                    this.mAutoSaveTimer = mcAUTOSAVETIME;
                    this.dali_dev_config_in((arg2.nPropId - 1) % 64, arg1, arg2);
                    this.lbDaliDebugOut((byte)((arg2.nPropId - 1) % 64), arg1, devRes.devlang.GetLangDesc("read_local_config"));

                    return 1;
                }

                // For each status pair the channel is the offset from the first id, e.g. 208 - 207
                // = 1.
                switch (arg2.nPropId)
                {
                    case PID_DEVS2_STATUS:
                    case PID_DEVS1_STATUS:
                        this.mAutoSaveTimer = mcAUTOSAVETIME;
                        this.dali_byte_status_in(arg2.nPropId - PID_DEVS1_STATUS, arg1, arg2);
                        break;
                    case PID_OP1_STATUS:
                    case PID_OP2_STATUS:
                        this.dali_op_status_resp(arg2.nPropId - PID_OP1_STATUS, arg1);
                        break;
                    case PID_BUS1_STATUS:
                    case PID_BUS2_STATUS:
                        this.dali_bus_info_resp(arg1);
                        break;
                    case PID_REQ1_STATUS:
                        break;
                    case PID_REQ2_STATUS:
                        break;
                }
                return 1;
            }
            catch
            {
                return 0;
            }
        }
        //ETS Remote Write
        private void Prop_Resp_Write(byte[] arg1, PropReqData arg2)
        {
            //hook frame in invoke env.
            this.lbDaliDebugOut(0xff, arg1, devRes.devlang.GetLangDesc("send_cmd"));
        }

        /// <summary>
        /// Applies a run of configuration bytes, starting at byte position startPos, to one
        /// device's config. Addresses above 63 are ignored.
        /// </summary>
        private void Decode_QueryStatus(int pAddr, int startPos, byte[] pStatus)
        {
            if (pAddr > 63) return;

            //status control gear fail, not exit device
            if ((startPos <= 9) && (startPos + pStatus.Length >= 10))
            {
                devRes.dalidev.mDevicesSetting[pAddr].nConfig.nGroupNo = 0xFF;
            }

            for (int _i = 0; _i < pStatus.Length; _i++)
            {
                devRes.dalidecode.config_update_by_index(ref devRes.dalidev.mDevicesSetting[pAddr].nConfig, (startPos + _i), pStatus[_i]);
            }
        }

        /// <summary>
        /// The property's start index is 1-based, so it is shifted to a 0-based byte position,
        /// decoded, and the device is flagged for the next timer tick.
        /// </summary>
        private void dali_dev_config_in(int pAddr, byte[] pData, PropReqData pPropReq)
        {
            int _sPosition = pPropReq.nStartIndex - 1;

            this.Decode_QueryStatus(pAddr, _sPosition, pData);

            devRes.dalidev.mDevicesSetting[pAddr].nUpdateFlag = true;
        }
        /// <summary>
        /// Each payload byte is the status of one address, starting at nStartIndex-1; bytes above
        /// 0xF0 mark the device offline.
        /// </summary>
        private void dali_byte_status_in(int pChn, byte[] pData, PropReqData pPropReq)
        {
            if (pChn != devRes.dalidev.DaliChn) return;

            int _addr;

            int _sPosition = pPropReq.nStartIndex - 1;
            this.lbDaliDebugOut(0xff, pData, devRes.devlang.GetLangDesc("get_device_config_byte"));

            for (int _i = 0; _i < pPropReq.nElementNo; _i++)
            {
                _addr = _i + _sPosition;
                // The loop stops at the first address past 63, so remaining bytes in an overlong
                // response are dropped.
                if (_addr > 63) return;
                if (pData[_i] > 0xF0)
                {
                    devRes.dalidev.mDevicesSetting[_addr].nConfig.nOnline = false;
                }
                else
                {
                    // When a device comes online its configuration is backed up by
                    // BackupDeviceConfig before it is marked online.
                    if (!devRes.dalidev.mDevicesSetting[_addr].nConfig.nOnline)
                    {
                        devRes.dalidev.BackupDeviceConfig(_addr);
                    }
                    devRes.dalidev.mDevicesSetting[_addr].nConfig.nOnline = true;
                }


                // An unchanged status skips the flag. A changed status flags the row only when it
                // went offline; going online is picked up through the configuration read instead.
                if (devRes.dalidev.mDevicesSetting[_addr].nConfig.nDevStatus == pData[_i])
                {
                    continue;
                }
                devRes.dalidev.mDevicesSetting[_addr].nConfig.nDevStatus = pData[_i];

                if (pData[_i] > 0xF0)
                {
                    devRes.dalidev.mDevicesSetting[_addr].nUpdateFlag = true;
                }
            }

        }
        /// <summary>
        /// Byte 0 is a frame acknowledgement, followed by four mode/value pairs at 1-2, 3-4, 5-6
        /// and 7-8; a zero mode marks an empty slot. The payload needs at least 9 bytes.
        /// </summary>
        private void dali_op_status_resp(int pChn, byte[] pStatus)
        {
            if (pStatus == null) return;
            this.lbDaliDebugOut(0xff, pStatus, devRes.devlang.GetLangDesc("query_bus_status"));
            this.dali_decode_frame_ack(pStatus[0]);
            for (int i = 1; i < 9; i += 2)
            {
                if (pStatus[i] == 0) continue;
                this.dali_decode_status_resp(pStatus[i], pStatus[i + 1]);
            }
        }
        /// <summary>
        /// Reads little-endian words: voltage in tenths of a volt from bytes 0-1 and current in mA
        /// from bytes 2-3; e.g. 0xA0, 0x00 gives 160, shown as 16V. Byte 4 says whether the values
        /// are valid, byte 5 equal to 1 is logged as a short circuit, and byte 6 is shown in hex as
        /// the firmware version.
        /// </summary>
        private void dali_bus_info_resp(byte[] pStatus)
        {
            this.lbDaliDebugOut(0xff, pStatus, devRes.devlang.GetLangDesc("dalibus_info"));
            //voltage
            float _voltage = pStatus[1] * 256 + pStatus[0];
            int _current = pStatus[3] * 256 + pStatus[2];
            if (pStatus[4] > 0)
            {
                this.lbDaliDebugOut(0xff, new byte[] { pStatus[1], pStatus[0] }, devRes.devlang.GetLangDesc("voltage") + (_voltage / 10.0f).ToString() + "V");
                this.lbDaliDebugOut(0xff, new byte[] { pStatus[3], pStatus[2] }, devRes.devlang.GetLangDesc("current") + _current.ToString() + "mA");
                mBusVoltageAndCurrentInfo = (_voltage / 10.0f).ToString() + "V / " + _current.ToString() + "mA";
            }
            else
            {
                this.lbDaliDebugOut(0xff, null, devRes.devlang.GetLangDesc("dalibus_error"));
                mBusVoltageAndCurrentInfo = "- / -";
            }
            // The hex version is appended in both branches, e.g. "16V / 12mA V1A" or "- / - V1A",
            // and the timer shows the result on its next tick.
            mBusVoltageAndCurrentInfo += " V" + pStatus[6].ToString("X2");
            if (pStatus[5] == 1)
            {
                this.lbDaliDebugOut(0xff, new byte[] { pStatus[5] }, devRes.devlang.GetLangDesc("dalibus_shortcut"));
            }            
            this.lbDaliDebugOut(0xff, new byte[] { pStatus[6] }, devRes.devlang.GetLangDesc("dalifm_verion")+pStatus[6].ToString("X2"));            

        }

        //转换码字说明
        private void dali_decode_frame_ack(byte pAck)
        {
            string _pstring = devRes.devlang.GetLangDesc("cmd_unknow");
            switch (pAck)
            {
                case 0xC0:
                    _pstring = devRes.devlang.GetLangDesc("cmd_accept");
                    break;
                case 0xC1:
                    _pstring = devRes.devlang.GetLangDesc("cmd_busy");
                    break;
                case 0xC2:
                case 0xC3:
                case 0xC4:
                case 0xC5:
                    _pstring = devRes.devlang.GetLangDesc("cmd_paraerror");
                    break;
                case 0xCC:
                    _pstring = devRes.devlang.GetLangDesc("cmd_frameerror");
                    break;
                case 0xCD:
                    _pstring = devRes.devlang.GetLangDesc("cmd_sendfailure");
                    break;
                case 0xCF:
                    _pstring = devRes.devlang.GetLangDesc("cmd_invaild");
                    break;
                case 0x00:
                    return;
            }
            this.lbDaliDebugOut(0xff, null, _pstring);
        }   
        /// <summary>
        /// Modes 0x01 and 0xF2 also become the operation message on the status panel; other modes
        /// are only logged as unknown.
        /// </summary>
        private void dali_decode_status_resp(byte pMode, byte pValue)
        {
            string _pstring = devRes.devlang.GetLangDesc("cmd_unknow");
            switch (pMode)
            {
                case 0x01:
                    _pstring = devRes.devlang.GetLangDesc("cmd_assignaddr") + pValue.ToString();
                    this.mOpFinishMsg = _pstring;
                    break;
                case 0xF2:
                    _pstring = this.dali_decode_opf(pValue);
                    this.mOpFinishMsg = _pstring;
                    break;
            }
            this.lbDaliDebugOut(0xff, null, _pstring);
        }
        /// <summary>
        /// Maps an operation-finished code to its text key, falling back to "opf_unknown" for
        /// values not listed.
        /// </summary>
        private string dali_decode_opf(byte pValue)
        {
            switch ((OPFinishCode)pValue)
            {
                case OPFinishCode.OPF_ASS_Finished:
                    return devRes.devlang.GetLangDesc("opf_assginaddr");
                case OPFinishCode.OPF_ASS_QueryFast:
                    return devRes.devlang.GetLangDesc("opf_queryfast");
                case OPFinishCode.OPF_CHGG_Add_Finised:
                    return devRes.devlang.GetLangDesc("opf_groupadd");
                case OPFinishCode.OPF_CHGG_Remove_Finished:
                    return devRes.devlang.GetLangDesc("opf_groupremove");
                case OPFinishCode.OPF_QUERY_ONE_Finised:
                    return devRes.devlang.GetLangDesc("opf_querydevice");
                case OPFinishCode.OPF_QUERY_MANY_Finished:
                    return devRes.devlang.GetLangDesc("opf_querymany");
                case OPFinishCode.OPF_SEND_CMD:
                    return devRes.devlang.GetLangDesc("opf_onecmd");
                case OPFinishCode.OPF_QUERY_ONE_STEP:
                    return devRes.devlang.GetLangDesc("opf_querystep");
                case OPFinishCode.OPF_STORE_CHA_Finished:
                    return devRes.devlang.GetLangDesc("opf_changeaddrsucc");
                case OPFinishCode.OPF_STORE_CHA_Failure:
                    return devRes.devlang.GetLangDesc("opf_changeaddrfail");
                case OPFinishCode.OPF_STORE_DEV_CFG_Finished:
                    return devRes.devlang.GetLangDesc("opf_storedevcfg");
                case OPFinishCode.OPF_STORE_GRP_CFG_Finished:
                    return devRes.devlang.GetLangDesc("opf_storegroupcfg");
                case OPFinishCode.OPF_STORE_SCENE_Finished:
                    return devRes.devlang.GetLangDesc("opf_storescene");
                case OPFinishCode.OPF_TC_Finished:
                    return devRes.devlang.GetLangDesc("opf_tccontrol");
            }
            return devRes.devlang.GetLangDesc("opf_unknown");
        }
        private void lbDaliDebugOut(byte pAddr, byte[] pBytes, string pstring)
        {
            // The bus worker thread calls this, so the line is added on the UI thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new invoke_debug_log(lbDaliDebugOut), pAddr, pBytes, pstring);
                return;
            }
            // The line has the form "address: bytes text"; the address is left out when it is 0xff
            // and the bytes when there are none.
            string _line = "";
            if (pAddr != 0xff) _line += pAddr.ToString() + ": ";
            if (pBytes != null && pBytes.Length > 0) _line += devRes.appcomm.BytesToString(pBytes);
            _line += pstring;
            lb_DaliDebug.Items.Add(_line);
            lb_DaliDebug.ScrollIntoView(_line);
        }

        /// <summary>
        /// Stores the chosen culture name under the add-in's node in the user configuration,
        /// creating the Language element if needed, then switches the resource culture and relabels
        /// the UI. Setting the selection in initLanguage raises this handler too, which writes the
        /// same value back.
        /// </summary>
        private void cbo_language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comb = sender as ComboBox;
            if (DcaAppMain.Instance != null)
            {
                IInitializationContext iInitializationContext = DcaAppMain.Instance.IInitializationContext;
                System.Xml.XmlDocument userConfiguration = iInitializationContext.UserConfiguration;
                System.Xml.XmlNode node = userConfiguration.SelectSingleNode(string.Format("//{0}", DcaAppMain.Id));
                System.Xml.XmlNode node_Language = userConfiguration.SelectSingleNode(string.Format("//{0}//{1}", DcaAppMain.Id, "Language"));

                if (node_Language == null)
                {
                    System.Xml.XmlElement childElement = userConfiguration.CreateElement(string.Empty, "Language", string.Empty);
                    childElement.InnerText = comb.SelectedValue.ToString();
                    node.AppendChild(childElement);
                }
                else
                {
                    node_Language.InnerText = comb.SelectedValue.ToString();
                }
                ResourceCulture.SetCurrentCulture(comb.SelectedValue.ToString());

            }
            // Captions are refreshed even without an add-in instance, although the culture is then
            // left unchanged.
            this.SetCurrentCulture();
        }
    }
}
