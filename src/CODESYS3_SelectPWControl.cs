/*
 * Extends the base password-selection control with a user-name box placed above the password box,
 * so the user-management option collects both a name and a password. The base class's
 * password-enable and use-password hooks are overridden to keep the name box in step with the
 * password box.
 */
using System;

using BradeVel.BaseClasses.EditDriver;

namespace BradeVel.Drivers.CODESYS3
{
    public class CODESYS3_SelectPWControl : SelectPWControl
    {
        public System.Windows.Forms.TextBox textBoxName;
        public System.Windows.Forms.Label labelName;
        public System.Windows.Forms.Label labelPW;
        private System.ComponentModel.IContainer components;

        public CODESYS3_SelectPWControl()
        {
            InitializeComponent();

            // When password editing is not allowed, only the two labels are greyed here; the name
            // box is already created disabled.
            if (!GetEnableEditPassword())
            {
                this.labelName.Enabled  = false;
                this.labelPW.Enabled    = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelPW      = new System.Windows.Forms.Label();
            this.labelName    = new System.Windows.Forms.Label();
            this.textBoxName  = new System.Windows.Forms.TextBox();

            this.GP_Password.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxPW
            // 
            this.textBoxPW.Location = new System.Drawing.Point(157, 55);
            this.textBoxPW.Size     = new System.Drawing.Size(169, 22);
            this.textBoxPW.TabIndex = 4;

            // 
            // checkBoxShowPW
            // 
            this.checkBoxShowPW.Location = new System.Drawing.Point(205, 2);
            this.checkBoxShowPW.TabIndex = 6;

            // GP_Password
            // 
            this.GP_Password.Controls.Add(this.textBoxName);
            this.GP_Password.Controls.Add(this.labelName);
            this.GP_Password.Controls.Add(this.labelPW);
            this.GP_Password.Location = new System.Drawing.Point(0, 6);
            this.GP_Password.Size = new System.Drawing.Size(372, 82);
            this.GP_Password.Text = "";
            this.GP_Password.Controls.SetChildIndex(this.buttonShowPW, 0);
            this.GP_Password.Controls.SetChildIndex(this.labelPW, 0);
            this.GP_Password.Controls.SetChildIndex(this.labelName, 0);
            this.GP_Password.Controls.SetChildIndex(this.checkBoxUsePW, 0);
            this.GP_Password.Controls.SetChildIndex(this.textBoxPW, 0);
            this.GP_Password.Controls.SetChildIndex(this.checkBoxShowPW, 0);
            this.GP_Password.Controls.SetChildIndex(this.textBoxEncryptPassWord, 0);
            this.GP_Password.Controls.SetChildIndex(this.textBoxName, 0);
            // 
            // textBoxEncryptPassWord
            // 
            this.textBoxEncryptPassWord.Location = new System.Drawing.Point(7, 55);
            this.textBoxEncryptPassWord.TabIndex = 5;

            // 
            // buttonShowPW
            // 
            this.buttonShowPW.Location = new System.Drawing.Point(332, 54);

            // 
            // checkBoxUsePW
            // 
            this.checkBoxUsePW.Location = new System.Drawing.Point(16, -2);
            this.checkBoxUsePW.Size = new System.Drawing.Size(139, 21);
            this.checkBoxUsePW.Text = "Use User Management";

            // 
            // labelPW
            //
            this.labelPW.AutoSize = true;
            this.labelPW.Location = new System.Drawing.Point(49, 58);
            this.labelPW.Name     = "labelPW";
            this.labelPW.Size     = new System.Drawing.Size(69, 17);
            this.labelPW.TabIndex = 3;
            this.labelPW.Text     = "Password";
            // 
            // labelName
            //
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(49, 33);
            this.labelName.Name     = "labelName";
            this.labelName.Size     = new System.Drawing.Size(38, 17);
            this.labelName.TabIndex = 1;
            this.labelName.Text     = "User";
            // 
            // textBoxName
            //
            this.textBoxName.Enabled   = false;
            this.textBoxName.Location  = new System.Drawing.Point(157, 30);
            this.textBoxName.MaxLength = 64;
            this.textBoxName.Name      = "textBoxName";
            this.textBoxName.Size      = new System.Drawing.Size(209, 22);
            this.textBoxName.TabIndex  = 2;

            // 
            // CODESYS3_SelectPWControl
            // 
            this.Name = "CODESYS3_SelectPWControl";
            this.Size = new System.Drawing.Size(372, 88);
            this.GP_Password.ResumeLayout(false);
            this.GP_Password.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        // ユーザ名を入れる入力エリア
        public System.Windows.Forms.TextBox ctlUserName
        {
            get
            {
                // Reading this property has a side effect: with the use-password option off, the
                // name box text is overwritten with a single space before the box is returned.
                if (!bUsePW)
                {
                    this.textBoxName.Text = " ";
                }
                return this.textBoxName; 
            }
        }

        // ユーザ名とパスワードのテキスト入力エリアを Disable/Enable する
        protected override bool bEnEditPW
        {
            get
            {
                return this.textBoxPW.Enabled;
            }
            set
            {
                // Both boxes change together, so the name can never be edited while the password
                // cannot.
                this.textBoxPW.Enabled = value;
                this.textBoxName.Enabled = value;
            }
        }

        protected override void checkBoxUsePW_CheckedChanged(object sender, EventArgs e)
        {
            // Base handling runs first, so bUsePW already reflects the new check state when it is
            // tested below.
            base.checkBoxUsePW_CheckedChanged(sender, e);

            // チェックを付けたら、ユーザ名入力にカーソルを移動する
            if (true == this.bUsePW)
            {
                this.textBoxName.Focus();
            }
        }
    }
}
