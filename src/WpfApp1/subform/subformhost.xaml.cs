/*
 * Window that embeds either a configuration form for one device or group, or a test form. Callers
 * set mIsConfigMode and mHostPara before the window loads. Loaded then builds the form,
 * SubFormUpdate refreshes it from shared state, and closing the window gives the configuration
 * form a chance to save.
 */
using System;
using System.Text;

using System.Windows;
using System.Windows.Controls;

namespace WpfApp1.subform
{
    /// <summary>
    /// subformhost.xaml 的交互逻辑
    /// </summary>
    public partial class subformhost : Window
    {
        private Knx.Sdk.Demos.DcaApp.daliform.subform.dev_config mMainFormConfig;
        private Knx.Sdk.Demos.DcaApp.daliform.subform.dev_test mMainFormTest;
        public bool mIsConfigMode;
        /// <summary>
        /// Expected to hold two entries: a value above 0 in [0] selects a group, otherwise a
        /// device, and [1] is its number.
        /// </summary>
        public int[] mHostPara;
        public subformhost()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Subformhost_Loaded);
            this.Closed += Subformhost_Closed;
        }
        private void Subformhost_Closed(object sender, EventArgs e)
        {
            // Only config mode creates the configuration form, so in test mode no save is
            // requested.
            if (mMainFormConfig != null)
            {
                mMainFormConfig.NeedSaveConfig();
            }
        }
        private void SetCurrentCulture()
        {
            txt_cmd_queueAndexectue.Text = Knx.Sdk.Demos.DcaApp.ResourceCulture.GetString("txt_cmd_queueAndexectue");
            txt_DALI_Cmd.Text = Knx.Sdk.Demos.DcaApp.ResourceCulture.GetString("txt_DALI_Cmd");
        }
        private void Subformhost_Loaded(object sender, RoutedEventArgs e)
        {
            SetCurrentCulture();
            
            if(mIsConfigMode)
            {
                if (mHostPara == null) return;
                // With a missing or wrongly sized parameter array, no form is created and the host
                // stays empty.
                if (mHostPara.Length != 2) return;

                mMainFormConfig = new Knx.Sdk.Demos.DcaApp.daliform.subform.dev_config();
                // TopLevel must be false for the form to be placed as a child control.
                mMainFormConfig.TopLevel = false;
                if (mHostPara[0] > 0)
                    mMainFormConfig.mModifyIsGroup = true;
                else
                    mMainFormConfig.mModifyIsGroup = false;
                
                mMainFormConfig.mModifyNo = mHostPara[1];

                formHost.Child = mMainFormConfig;
            }
            else
            {
                mMainFormTest = new Knx.Sdk.Demos.DcaApp.daliform.subform.dev_test();
                mMainFormTest.TopLevel = false;
                formHost.Child = mMainFormTest;
            }
        }
        public void SubFormUpdate()
        {
            // Clearing DataContext before assigning the same object again forces the bindings to
            // reread the page text.
            shPageInfo.DataContext = null;
            shPageInfo.DataContext = Knx.Sdk.Demos.DcaApp.wpfRes.mainpageres.mPageInfo;
            if (mIsConfigMode)
            {
                if (mHostPara == null) return;
                if (mHostPara.Length != 2) return;
                // Groups are not refreshed here. For devices, the number is masked to the range 0
                // to 63, so 70 reads entry 6, and the refresh runs only when that entry's update
                // flag is set.
                if (mHostPara[0] > 0) return;
                if (!FalconDemo.devRes.dalidev.mDevicesSetting[mHostPara[1] & 0x3F].nUpdateFlag) return;
                mMainFormConfig.UpdateOneDevice();
            }
            else
            {
                mMainFormTest.UpdateGroupNo();
            }
        }
    }
}
