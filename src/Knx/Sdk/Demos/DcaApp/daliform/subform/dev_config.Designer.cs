namespace Knx.Sdk.Demos.DcaApp.daliform.subform {
    partial class dev_config {
        
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dev_config));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btn_StoreDevice = new System.Windows.Forms.Button();
            this.btn_ReadFromDevice = new System.Windows.Forms.Button();
            this.dgv_paraList = new System.Windows.Forms.DataGridView();
            this.DevChnSerNub = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DevFunName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btn_ApplyUserConfig = new System.Windows.Forms.Button();
            this.iml_LightInd = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_paraList)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_StoreDevice
            // 
            resources.ApplyResources(this.btn_StoreDevice, "btn_StoreDevice");
            this.btn_StoreDevice.Name = "btn_StoreDevice";
            this.btn_StoreDevice.UseVisualStyleBackColor = true;
            this.btn_StoreDevice.Click += new System.EventHandler(this.Btn_Store_Click);
            // 
            // btn_ReadFromDevice
            // 
            resources.ApplyResources(this.btn_ReadFromDevice, "btn_ReadFromDevice");
            this.btn_ReadFromDevice.Name = "btn_ReadFromDevice";
            this.btn_ReadFromDevice.UseVisualStyleBackColor = true;
            this.btn_ReadFromDevice.Click += new System.EventHandler(this.Btn_Read_Click);
            // 
            // dgv_paraList
            // 
            this.dgv_paraList.AllowUserToAddRows = false;
            this.dgv_paraList.AllowUserToDeleteRows = false;
            this.dgv_paraList.AllowUserToResizeColumns = false;
            this.dgv_paraList.AllowUserToResizeRows = false;
            this.dgv_paraList.BackgroundColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.dgv_paraList, "dgv_paraList");
            this.dgv_paraList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DevChnSerNub,
            this.DevFunName,
            this.sValue,
            this.ValueDesc});
            this.dgv_paraList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_paraList.MultiSelect = false;
            this.dgv_paraList.Name = "dgv_paraList";
            this.dgv_paraList.RowHeadersVisible = false;
            this.dgv_paraList.RowTemplate.Height = 30;
            this.dgv_paraList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // DevChnSerNub
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.DevChnSerNub.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.DevChnSerNub, "DevChnSerNub");
            this.DevChnSerNub.Name = "DevChnSerNub";
            this.DevChnSerNub.ReadOnly = true;
            this.DevChnSerNub.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.DevChnSerNub.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DevFunName
            // 
            resources.ApplyResources(this.DevFunName, "DevFunName");
            this.DevFunName.Name = "DevFunName";
            this.DevFunName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // sValue
            // 
            resources.ApplyResources(this.sValue, "sValue");
            this.sValue.Name = "sValue";
            this.sValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ValueDesc
            // 
            resources.ApplyResources(this.ValueDesc, "ValueDesc");
            this.ValueDesc.Name = "ValueDesc";
            this.ValueDesc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btn_ApplyUserConfig);
            this.panel1.Controls.Add(this.btn_ReadFromDevice);
            this.panel1.Controls.Add(this.btn_StoreDevice);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btn_ApplyUserConfig
            // 
            resources.ApplyResources(this.btn_ApplyUserConfig, "btn_ApplyUserConfig");
            this.btn_ApplyUserConfig.Name = "btn_ApplyUserConfig";
            this.btn_ApplyUserConfig.UseVisualStyleBackColor = true;
            this.btn_ApplyUserConfig.Click += new System.EventHandler(this.Btn_ApplyUserConfig_Click);
            // 
            // iml_LightInd
            // 
            this.iml_LightInd.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iml_LightInd.ImageStream")));
            this.iml_LightInd.TransparentColor = System.Drawing.Color.Transparent;
            this.iml_LightInd.Images.SetKeyName(0, "0.png");
            this.iml_LightInd.Images.SetKeyName(1, "1.png");
            this.iml_LightInd.Images.SetKeyName(2, "2.png");
            this.iml_LightInd.Images.SetKeyName(3, "3.png");
            this.iml_LightInd.Images.SetKeyName(4, "4.png");
            this.iml_LightInd.Images.SetKeyName(5, "5.png");
            this.iml_LightInd.Images.SetKeyName(6, "6.png");
            this.iml_LightInd.Images.SetKeyName(7, "7.png");
            this.iml_LightInd.Images.SetKeyName(8, "8.png");
            this.iml_LightInd.Images.SetKeyName(9, "9.png");
            this.iml_LightInd.Images.SetKeyName(10, "10.png");
            this.iml_LightInd.Images.SetKeyName(11, "11.png");
            this.iml_LightInd.Images.SetKeyName(12, "12.png");
            this.iml_LightInd.Images.SetKeyName(13, "13.png");
            this.iml_LightInd.Images.SetKeyName(14, "14.png");
            this.iml_LightInd.Images.SetKeyName(15, "15.png");
            this.iml_LightInd.Images.SetKeyName(16, "16.png");
            this.iml_LightInd.Images.SetKeyName(17, "17.png");
            this.iml_LightInd.Images.SetKeyName(18, "18.png");
            // 
            // dev_config
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgv_paraList);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "dev_config";
            this.Load += new System.EventHandler(this.Dev_config_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_paraList)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
