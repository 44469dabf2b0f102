namespace Knx.Sdk.Demos.DcaApp.daliform.subform {
    partial class dev_test {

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
            this.dgv_groupList = new System.Windows.Forms.DataGridView();
            this.GroupNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GroupDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GroupMembers = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TestLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TestSend = new System.Windows.Forms.DataGridViewButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_groupList)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_groupList
            // 
            this.dgv_groupList.AllowUserToAddRows = false;
            this.dgv_groupList.AllowUserToDeleteRows = false;
            this.dgv_groupList.AllowUserToResizeRows = false;
            this.dgv_groupList.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgv_groupList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.GroupNo,
            this.GroupDesc,
            this.GroupMembers,
            this.TestLevel,
            this.TestSend});
            this.dgv_groupList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_groupList.MultiSelect = false;
            this.dgv_groupList.Name = "dgv_groupList";
            this.dgv_groupList.RowHeadersVisible = false;
            this.dgv_groupList.RowTemplate.Height = 30;
            this.dgv_groupList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Dgv_groupList_CellClick);
            // 
            // GroupNo
            // 
            this.GroupNo.Name = "GroupNo";
            this.GroupNo.ReadOnly = true;
            this.GroupNo.Width = 60;
            // 
            // GroupDesc
            // 
            this.GroupDesc.Name = "GroupDesc";
            this.GroupDesc.ReadOnly = true;
            this.GroupDesc.Width = 160;
            // 
            // GroupMembers
            // 
            this.GroupMembers.Name = "GroupMembers";
            this.GroupMembers.ReadOnly = true;
            this.GroupMembers.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            // 
            // TestLevel
            // 
            this.TestLevel.Name = "TestLevel";
            this.TestLevel.Width = 80;
            // 
            // TestSend
            // 
            this.TestSend.Name = "TestSend";
            this.TestSend.Width = 80;
            // 
            // dev_test
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 600);
            this.Controls.Add(this.dgv_groupList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "dev_test";
            this.Load += new System.EventHandler(this.Dev_test_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_groupList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgv_groupList;
        private System.Windows.Forms.DataGridViewTextBoxColumn GroupNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn GroupDesc;
        private System.Windows.Forms.DataGridViewTextBoxColumn GroupMembers;
        private System.Windows.Forms.DataGridViewTextBoxColumn TestLevel;
        private System.Windows.Forms.DataGridViewButtonColumn TestSend;
    }
}
