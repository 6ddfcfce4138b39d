namespace BradeVel.Drivers.CODESYS3
{
    partial class MachineLANControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region COMPONENT DESIGNER 生成のコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MachineLANControl));
            this._DefaultButton = new System.Windows.Forms.Button();
            this._grpPlcSettings = new System.Windows.Forms.GroupBox();
            this._grpUserManagesSttings = new System.Windows.Forms.GroupBox();
            this.buttonShowPW = new System.Windows.Forms.Button();
            this._txtBoxPassword = new System.Windows.Forms.TextBox();
            this._txtBoxUser = new System.Windows.Forms.TextBox();
            this._lblNodePassword = new System.Windows.Forms.Label();
            this._lblNodeUser = new System.Windows.Forms.Label();
            this._chkUseUserManagement = new System.Windows.Forms.CheckBox();
            this._grpTCPSettings = new System.Windows.Forms.GroupBox();
            this._lblNode = new System.Windows.Forms.Label();
            this._udNodePortNo = new System.Windows.Forms.NumericUpDown();
            this._ipNodeIPAddress = new BradeVel.BaseClasses.EditDriver.IPControl();
            this._lblNodePortNo = new System.Windows.Forms.Label();
            this._lblNodeIPAddress = new System.Windows.Forms.Label();
            this._chkUseTCP = new System.Windows.Forms.CheckBox();
            this._txtBoxNodeAddress = new System.Windows.Forms.TextBox();
            this._lblNodeAddress = new System.Windows.Forms.Label();
            this._grpGateway = new System.Windows.Forms.GroupBox();
            this._lblGateway = new System.Windows.Forms.Label();
            this._udGWPortNo = new System.Windows.Forms.NumericUpDown();
            this._ipGWIPAddress = new BradeVel.BaseClasses.EditDriver.IPControl();
            this._chkUseGateway = new System.Windows.Forms.CheckBox();
            this._lblGWPortNo = new System.Windows.Forms.Label();
            this._lblGWIPAddress = new System.Windows.Forms.Label();
            this.Tag_Note = new System.Windows.Forms.Label();
            this._grpDwordOrder = new System.Windows.Forms.GroupBox();
            this._cbDWOrd = new System.Windows.Forms.ComboBox();
            this._lbDWordOrder = new System.Windows.Forms.Label();
            this._SelectTagControl = new BradeVel.Drivers.CODESYS3.CODESYS3_SelectTagControl();
            this._chVarListOptimization = new System.Windows.Forms.CheckBox();
            this._grpAdvanced = new System.Windows.Forms.GroupBox();
            this._grpPlcSettings.SuspendLayout();
            this._grpUserManagesSttings.SuspendLayout();
            this._grpTCPSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._udNodePortNo)).BeginInit();
            this._grpGateway.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._udGWPortNo)).BeginInit();
            this._grpDwordOrder.SuspendLayout();
            this._grpAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // _DefaultButton
            // 
            resources.ApplyResources(this._DefaultButton, "_DefaultButton");
            this._DefaultButton.Name = "_DefaultButton";
            this._DefaultButton.Click += new System.EventHandler(this.DefaultButtonClick);
            // 
            // _grpPlcSettings
            // 
            this._grpPlcSettings.Controls.Add(this._grpUserManagesSttings);
            this._grpPlcSettings.Controls.Add(this._grpTCPSettings);
            this._grpPlcSettings.Controls.Add(this._txtBoxNodeAddress);
            this._grpPlcSettings.Controls.Add(this._lblNodeAddress);
            resources.ApplyResources(this._grpPlcSettings, "_grpPlcSettings");
            this._grpPlcSettings.Name = "_grpPlcSettings";
            this._grpPlcSettings.TabStop = false;
            // 
            // _grpUserManagesSttings
            // 
            this._grpUserManagesSttings.Controls.Add(this.buttonShowPW);
            this._grpUserManagesSttings.Controls.Add(this._txtBoxPassword);
            this._grpUserManagesSttings.Controls.Add(this._txtBoxUser);
            this._grpUserManagesSttings.Controls.Add(this._lblNodePassword);
            this._grpUserManagesSttings.Controls.Add(this._lblNodeUser);
            this._grpUserManagesSttings.Controls.Add(this._chkUseUserManagement);
            resources.ApplyResources(this._grpUserManagesSttings, "_grpUserManagesSttings");
            this._grpUserManagesSttings.Name = "_grpUserManagesSttings";
            this._grpUserManagesSttings.TabStop = false;
            // 
            // buttonShowPW
            // 
            resources.ApplyResources(this.buttonShowPW, "buttonShowPW");
            this.buttonShowPW.Name = "buttonShowPW";
            this.buttonShowPW.UseVisualStyleBackColor = true;
            this.buttonShowPW.Click += new System.EventHandler(this.buttonShowPW_Click);
            // 
            // _txtBoxPassword
            // 
            resources.ApplyResources(this._txtBoxPassword, "_txtBoxPassword");
            this._txtBoxPassword.Name = "_txtBoxPassword";
            this._txtBoxPassword.UseSystemPasswordChar = true;
            // 
            // _txtBoxUser
            // 
            resources.ApplyResources(this._txtBoxUser, "_txtBoxUser");
            this._txtBoxUser.Name = "_txtBoxUser";
            // 
            // _lblNodePassword
            // 
            resources.ApplyResources(this._lblNodePassword, "_lblNodePassword");
            this._lblNodePassword.Name = "_lblNodePassword";
            // 
            // _lblNodeUser
            // 
            resources.ApplyResources(this._lblNodeUser, "_lblNodeUser");
            this._lblNodeUser.Name = "_lblNodeUser";
            // 
            // _chkUseUserManagement
            // 
            resources.ApplyResources(this._chkUseUserManagement, "_chkUseUserManagement");
            this._chkUseUserManagement.Name = "_chkUseUserManagement";
            this._chkUseUserManagement.UseVisualStyleBackColor = true;
            this._chkUseUserManagement.CheckedChanged += new System.EventHandler(this._chkUseUserManagement_CheckedChanged);
            // 
            // _grpTCPSettings
            // 
            this._grpTCPSettings.Controls.Add(this._lblNode);
            this._grpTCPSettings.Controls.Add(this._udNodePortNo);
            this._grpTCPSettings.Controls.Add(this._ipNodeIPAddress);
            this._grpTCPSettings.Controls.Add(this._lblNodePortNo);
            this._grpTCPSettings.Controls.Add(this._lblNodeIPAddress);
            this._grpTCPSettings.Controls.Add(this._chkUseTCP);
            resources.ApplyResources(this._grpTCPSettings, "_grpTCPSettings");
            this._grpTCPSettings.Name = "_grpTCPSettings";
            this._grpTCPSettings.TabStop = false;
            // 
            // _lblNode
            // 
            resources.ApplyResources(this._lblNode, "_lblNode");
            this._lblNode.Name = "_lblNode";
            // 
            // _udNodePortNo
            // 
            resources.ApplyResources(this._udNodePortNo, "_udNodePortNo");
            this._udNodePortNo.Name = "_udNodePortNo";
            // 
            // _ipNodeIPAddress
            // 
            resources.ApplyResources(this._ipNodeIPAddress, "_ipNodeIPAddress");
            this._ipNodeIPAddress.Name = "_ipNodeIPAddress";
            // 
            // _lblNodePortNo
            // 
            resources.ApplyResources(this._lblNodePortNo, "_lblNodePortNo");
            this._lblNodePortNo.Name = "_lblNodePortNo";
            // 
            // _lblNodeIPAddress
            // 
            resources.ApplyResources(this._lblNodeIPAddress, "_lblNodeIPAddress");
            this._lblNodeIPAddress.Name = "_lblNodeIPAddress";
            // 
            // _chkUseTCP
            // 
            resources.ApplyResources(this._chkUseTCP, "_chkUseTCP");
            this._chkUseTCP.Name = "_chkUseTCP";
            this._chkUseTCP.UseVisualStyleBackColor = true;
            this._chkUseTCP.CheckedChanged += new System.EventHandler(this._chkUseTCP_CheckedChanged);
            // 
            // _txtBoxNodeAddress
            // 
            resources.ApplyResources(this._txtBoxNodeAddress, "_txtBoxNodeAddress");
            this._txtBoxNodeAddress.Name = "_txtBoxNodeAddress";
            // 
            // _lblNodeAddress
            // 
            resources.ApplyResources(this._lblNodeAddress, "_lblNodeAddress");
            this._lblNodeAddress.Name = "_lblNodeAddress";
            // 
            // _grpGateway
            // 
            this._grpGateway.Controls.Add(this._lblGateway);
            this._grpGateway.Controls.Add(this._udGWPortNo);
            this._grpGateway.Controls.Add(this._ipGWIPAddress);
            this._grpGateway.Controls.Add(this._chkUseGateway);
            this._grpGateway.Controls.Add(this._lblGWPortNo);
            this._grpGateway.Controls.Add(this._lblGWIPAddress);
            resources.ApplyResources(this._grpGateway, "_grpGateway");
            this._grpGateway.Name = "_grpGateway";
            this._grpGateway.TabStop = false;
            // 
            // _lblGateway
            // 
            resources.ApplyResources(this._lblGateway, "_lblGateway");
            this._lblGateway.Name = "_lblGateway";
            // 
            // _udGWPortNo
            // 
            resources.ApplyResources(this._udGWPortNo, "_udGWPortNo");
            this._udGWPortNo.Name = "_udGWPortNo";
            // 
            // _ipGWIPAddress
            // 
            resources.ApplyResources(this._ipGWIPAddress, "_ipGWIPAddress");
            this._ipGWIPAddress.Name = "_ipGWIPAddress";
            // 
            // _chkUseGateway
            // 
            resources.ApplyResources(this._chkUseGateway, "_chkUseGateway");
            this._chkUseGateway.Name = "_chkUseGateway";
            this._chkUseGateway.UseVisualStyleBackColor = true;
            this._chkUseGateway.CheckedChanged += new System.EventHandler(this._chkUseGateway_CheckedChanged);
            // 
            // _lblGWPortNo
            // 
            resources.ApplyResources(this._lblGWPortNo, "_lblGWPortNo");
            this._lblGWPortNo.Name = "_lblGWPortNo";
            // 
            // _lblGWIPAddress
            // 
            resources.ApplyResources(this._lblGWIPAddress, "_lblGWIPAddress");
            this._lblGWIPAddress.Name = "_lblGWIPAddress";
            // 
            // Tag_Note
            // 
            resources.ApplyResources(this.Tag_Note, "Tag_Note");
            this.Tag_Note.Name = "Tag_Note";
            // 
            // _grpDwordOrder
            // 
            this._grpDwordOrder.Controls.Add(this._cbDWOrd);
            this._grpDwordOrder.Controls.Add(this._lbDWordOrder);
            resources.ApplyResources(this._grpDwordOrder, "_grpDwordOrder");
            this._grpDwordOrder.Name = "_grpDwordOrder";
            this._grpDwordOrder.TabStop = false;
            // 
            // _cbDWOrd
            // 
            this._cbDWOrd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDWOrd.FormattingEnabled = true;
            resources.ApplyResources(this._cbDWOrd, "_cbDWOrd");
            this._cbDWOrd.Name = "_cbDWOrd";
            // 
            // _lbDWordOrder
            // 
            resources.ApplyResources(this._lbDWordOrder, "_lbDWordOrder");
            this._lbDWordOrder.Name = "_lbDWordOrder";
            // 
            // _SelectTagControl
            // 
            this._SelectTagControl.CanEditTagData = null;
            this._SelectTagControl.EditClicked = null;
            resources.ApplyResources(this._SelectTagControl, "_SelectTagControl");
            this._SelectTagControl.Name = "_SelectTagControl";
            this._SelectTagControl.NewClicked = null;
            this._SelectTagControl.SelectedTagDataListSelectedIndexChange = null;
            this._SelectTagControl.UseTagDataCheckedChange = null;
            this._SelectTagControl.ViewMode = false;
            // 
            // _chVarListOptimization
            // 
            resources.ApplyResources(this._chVarListOptimization, "_chVarListOptimization");
            this._chVarListOptimization.Name = "_chVarListOptimization";
            this._chVarListOptimization.UseVisualStyleBackColor = true;
            // 
            // _grpAdvanced
            // 
            this._grpAdvanced.Controls.Add(this._chVarListOptimization);
            resources.ApplyResources(this._grpAdvanced, "_grpAdvanced");
            this._grpAdvanced.Name = "_grpAdvanced";
            this._grpAdvanced.TabStop = false;
            // 
            // MachineLANControl
            // 
            this.Controls.Add(this._grpAdvanced);
            this.Controls.Add(this._grpDwordOrder);
            this.Controls.Add(this.Tag_Note);
            this.Controls.Add(this._grpGateway);
            this.Controls.Add(this._grpPlcSettings);
            this.Controls.Add(this._SelectTagControl);
            this.Controls.Add(this._DefaultButton);
            this.Name = "MachineLANControl";
            resources.ApplyResources(this, "$this");
            this._grpPlcSettings.ResumeLayout(false);
            this._grpPlcSettings.PerformLayout();
            this._grpUserManagesSttings.ResumeLayout(false);
            this._grpUserManagesSttings.PerformLayout();
            this._grpTCPSettings.ResumeLayout(false);
            this._grpTCPSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._udNodePortNo)).EndInit();
            this._grpGateway.ResumeLayout(false);
            this._grpGateway.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._udGWPortNo)).EndInit();
            this._grpDwordOrder.ResumeLayout(false);
            this._grpDwordOrder.PerformLayout();
            this._grpAdvanced.ResumeLayout(false);
            this._grpAdvanced.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _DefaultButton;
        private System.Windows.Forms.GroupBox _grpPlcSettings;
        private System.Windows.Forms.TextBox _txtBoxNodeAddress;
        private System.Windows.Forms.Label _lblNodeAddress;
        private System.Windows.Forms.GroupBox _grpTCPSettings;
        private System.Windows.Forms.CheckBox _chkUseTCP;
        private System.Windows.Forms.Label _lblNodeIPAddress;
        private System.Windows.Forms.Label _lblNodePortNo;
        private System.Windows.Forms.NumericUpDown _udNodePortNo;
        private System.Windows.Forms.NumericUpDown _udGWPortNo;
        private BradeVel.BaseClasses.EditDriver.IPControl _ipNodeIPAddress;
        private System.Windows.Forms.GroupBox _grpGateway;
        private System.Windows.Forms.CheckBox _chkUseGateway;
        private BradeVel.BaseClasses.EditDriver.IPControl _ipGWIPAddress;
        private System.Windows.Forms.Label _lblGWPortNo;
        private System.Windows.Forms.Label _lblGWIPAddress;
        private System.Windows.Forms.Label _lblNode;
        private System.Windows.Forms.Label _lblGateway;
        private System.Windows.Forms.GroupBox _grpUserManagesSttings;
        private System.Windows.Forms.Label _lblNodePassword;
        private System.Windows.Forms.Label _lblNodeUser;
        private System.Windows.Forms.CheckBox _chkUseUserManagement;
        private System.Windows.Forms.TextBox _txtBoxUser;
        private System.Windows.Forms.TextBox _txtBoxPassword;
        private System.Windows.Forms.Button buttonShowPW;
        private System.Windows.Forms.Label Tag_Note;
        private System.Windows.Forms.GroupBox _grpDwordOrder;
        private System.Windows.Forms.ComboBox _cbDWOrd;
        private System.Windows.Forms.Label _lbDWordOrder;
        private CODESYS3_SelectTagControl _SelectTagControl;
        private System.Windows.Forms.CheckBox _chVarListOptimization;
        private System.Windows.Forms.GroupBox _grpAdvanced;






    }
}
