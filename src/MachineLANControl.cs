/*
 * Provides the settings panel for a CODESYS3 driver node and moves its values to and from the base
 * class's m_api store, keyed as "[node],<name>". DoDataExchange picks the direction with bSave. On
 * save it first checks the node address and the credentials, then writes each key, and last calls
 * DDX_SelectedTag. DDX_SelectedTag builds the model code from the selected tag model, the
 * DWORD-order bit 0x80 and the bit 0x100, which is set when no system device exists. On load the
 * stored model code is parsed back to set the order combo and to seed _SelectTagControl. The
 * constructor fills the summary titles, sets the port limits and the initial enabled states, and
 * unlocks password editing only when the host process has one of two internal names.
 */
using System;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.Drivers.CODESYS3.TagData;
using System.Diagnostics;
using System.Resources;
using System.Reflection;
namespace BradeVel.Drivers.CODESYS3
{
    /// <summary>
    ///     CODESYS3 ドライバポップアップメニュー
    /// </summary>
    public partial class MachineLANControl : DriverControl
    {
        /// <summary>
        /// Bounds for the tag data slots: GetNewTagModel tries offsets MIN..MAX (1..32), and MAX is
        /// also passed to _SelectTagControl.Initialize as the slot count.
        /// </summary>
        private enum CODESYS3_TAG_DATA_COUNT : int { CODESYS_TAG_DATA_NOTAG = 0, CODESYS_TAG_DATA_MIN = 1, CODESYS_TAG_DATA_MAX = 32 };

        /// <summary>
        /// Port range 1024..65535, used both as the NumericUpDown bounds and as the save-time check
        /// before a port is written.
        /// </summary>
        private static readonly decimal CODESYS3_NODE_PORT_MIN = 1024;
        private static readonly decimal CODESYS3_NODE_PORT_MAX = 65535;

        /// <summary>
        /// _InitModel keeps the model code read on load; on save DDX_SelectedTag compares the new
        /// code with it to decide whether to store the change status or the code itself.
        /// </summary>
        private ushort _InitModel, _CurrentModel;
        private IDriverProperty _DrvProp;

        /// <summary>
        /// プロパティオブジェクトのキー文字列
        /// </summary>
        private const string CODESYS3_NODE_PROP_NODEADDR = "NodeAddr";              // ノード名/アドレスのキー文字列
        private const string CODESYS3_NODE_PROP_USETCP = "UseTcp";                  // TCPを使する/しないのキー文字列
        private const string CODESYS3_NODE_PROP_NODEIPADDR = "NodeIpAddress";       // PLCのIPアドレスのキー文字列
        private const string CODESYS3_NODE_PROP_NODEPORTNO = "NodePortNo";          // PLCコンフィグ(TCP) PortNoのキー文字列
        private const string CODESYS3_NODE_PROP_USEUSERMANAGE = "UserManagement";   // 接続ユーザ管理を使用する/しないのキー文字列
        private const string CODESYS3_NODE_PROP_USER = "User";                      // PLCのユーザ名のキー文字列
        private const string CODESYS3_NODE_PROP_PASSWORD = "Password";              // PLCのパスワードのキー文字列
        private const string CODESYS3_NODE_PROP_USEGATEWAY = "UseGateway";          // ゲートウェイを使する/しないのキー文字列
        private const string CODESYS3_NODE_PROP_GW_IPADDR = "IpAddress";            // ゲートウェイのIPアドレスのキー文字列
        private const string CODESYS3_NODE_PROP_GW_PORTNO = "PortNo";               // ゲートウェイのPortNoのキー文字列
        private const string CODESYS3_NODE_PROP_DWORDORDER = "DWOrd";               // Dword order
        private const string CODESYS3_NODE_PROP_VARLIST_OPTM = "VarListOptimization";   // 変数リスト最適化

        private const string CODESYS3_NODE_USETCP_NO = "0";     // UseTCP 無し
        private const string CODESYS3_NODE_USETCP_YES = "1";    // UseTCP 有り
        private const string CODESYS3_NODE_USEGATEWAY_NO = "0"; // UseGateway 無し
        private const string CODESYS3_NODE_USEGATEWAY_YES = "1";// UseGateway 有り

        /// <summary>
        /// PLC code given at construction and passed on to _SelectTagControl.Initialize on every
        /// load.
        /// </summary>
        private uint _MyPlcCode;

        /// <summary>
        /// Static, so it is read once per process from the main module's file;
        /// GetEnableEditPassword compares its InternalName.
        /// </summary>
        private static FileVersionInfo pProc = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);

        private const string strDesignersName = "Designer.exe";
        private const string strDesignersNameDbg = "Designer.Frame.exe";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MachineLANControl(IDriverProperty DrvProp, uint MyPlcCode)
        {
            // Must run first, since every later step reads or changes controls it creates.
            InitializeComponent();

            // Outside the two named host processes, the user management checkbox, labels, text
            // boxes and show-password button start disabled.
            if (GetEnableEditPassword() == false)
            {
                this._chkUseUserManagement.Enabled = false;
                this._lblNodeUser.Enabled = false;
                this._lblNodePassword.Enabled = false;
                this._txtBoxUser.Enabled = false;
                this._txtBoxPassword.Enabled = false;
                this.buttonShowPW.Enabled = false;
             }

            // ドライバ用ダイアログ表示を有効にする
            this.Group = "guimachinelan";

            // サマリ情報 タイトル文字列を登録
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_NODEADDR)] = this._lblNodeAddress.Text;
            // Titles use the same keys as the DDX calls so summary lines get the label text; IP
            // and port titles are built as "<group label> <field label>" to tell the node values
            // from the gateway ones.
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_USETCP)] = this._chkUseTCP.Text;
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_NODEIPADDR)] = this._lblNode.Text + " " + this._lblNodeIPAddress.Text;
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_NODEPORTNO)] = this._lblNode.Text + " " + this._lblNodePortNo.Text;
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_USEUSERMANAGE)] = this._chkUseUserManagement.Text;
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_USER)] = this._lblNodeUser.Text;
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_PASSWORD)] = this._lblNodePassword.Text;
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_USEGATEWAY)] = this._chkUseGateway.Text;
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_GW_IPADDR)] = this._lblGateway.Text + " " + this._lblGWIPAddress.Text;
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_GW_PORTNO)] = this._lblGateway.Text + " " + this._lblGWPortNo.Text;
            this.m_TitleTbl[String.Format("[node],{0}", CODESYS3_NODE_PROP_DWORDORDER)] = this._lbDWordOrder.Text;

            // The tag control's New action asks this class for a free model code through
            // GetNewTagModel.
            this._SelectTagControl.NewClicked += new System.EventHandler(this.NewClicked);

            this._DrvProp = DrvProp;
            this._MyPlcCode = MyPlcCode;

            // Both spinners are limited to 1024..65535, so values typed outside the range are
            // clamped by the control.
            this._udGWPortNo.Minimum = CODESYS3_NODE_PORT_MIN;
            this._udGWPortNo.Maximum = CODESYS3_NODE_PORT_MAX;
            this._udNodePortNo.Minimum = CODESYS3_NODE_PORT_MIN;
            this._udNodePortNo.Maximum = CODESYS3_NODE_PORT_MAX;

            // CheckedChanged fires only on a change, so the enabled states are set here once to
            // match the checkboxes' starting values.
            this.EnableDisableUserManagementSettings();
            this.EnableDisableNodeSettings();
            this.EnableDisableGatewaySettings();

            // Resource base name is the namespace plus ".String", i.e.
            // "BradeVel.Drivers.CODESYS3.String".
            ResourceManager strMan = new ResourceManager(String.Format("{0}.String", this.GetType().Namespace), Assembly.GetExecutingAssembly());

            this._cbDWOrd.Items.Clear();
            // Item order matters: index 0 is high word first, index 1 is low word first, and index
            // 1 is what sets bit 0x80 in model codes.
            this._cbDWOrd.Items.AddRange(new object[] {strMan.GetString("HighWFirst"),strMan.GetString("LowWFirst")});
        }

        /// <summary>
        /// 初期化ボタンがプッシュされました
        /// </summary>
        private void DefaultButtonClick(object sender, System.EventArgs e)
        {
            // When SetDefaultValue returns 0, the model code from before the reset is put back in
            // this control and in the tag control, so the next save still compares against the
            // model loaded from the store.
            ushort save = this._InitModel;

            this._SelectTagControl.SkipChageStatusInfoInitializeForDefaultButton = true;

            if (this.SetDefaultValue(true) == 0)
            {
                this._InitModel = save;
                this._SelectTagControl.InitModel = save;
            }
        }

        private void NewClicked(object sender, System.EventArgs e)
        {
            this._SelectTagControl.NewModel = this.GetNewTagModel();
        }

        /// <summary>
        /// Adds the PLC base model (always 0) and 0x80 for low-word-first, then returns the first
        /// base+i for i = 1..32 that the tag control does not already hold; e.g. with 0x80 set and
        /// 0x81, 0x82 taken, it returns 0x83. If all 32 are taken it returns the last candidate,
        /// base+32.
        /// </summary>
        private ushort GetNewTagModel()
        {
            ushort Model = 0;

            ushort ExtModel = this.GetPlcModel();

            if (this._cbDWOrd.SelectedIndex == 1)
            {
                ExtModel |= 0x80;
            }

            for (ushort i = (ushort)CODESYS3_TAG_DATA_COUNT.CODESYS_TAG_DATA_MIN; i <= (ushort)CODESYS3_TAG_DATA_COUNT.CODESYS_TAG_DATA_MAX; i++)
            {
                Model = (ushort)(i + ExtModel);

                if (!this._SelectTagControl.ContainsModel(Model))
                {
                    return Model;
                }
            }

            return Model;
        }

        /// <summary>
        /// ダイアログのDDX_*処理を行います。
        /// </summary>
        /// <param name="bSave">true の場合は倉庫への保存、false の場合は倉庫からの取得を行います。</param>
        public override uint DoDataExchange(bool bSave)
        {
            // Checks run only on save; returning uint.MaxValue here stops the exchange before any
            // key is written.
            if (bSave)
            {
                // The name/address box is the only editable node field when TCP is off (see
                // EnableDisableNodeSettings), so it must not be blank in that mode.
                if (!this._chkUseTCP.Checked && this._txtBoxNodeAddress.Text.Trim().Length == 0)
                {
                    ResourceManager strMan = new ResourceManager(String.Format("{0}.String", this.GetType().Namespace), Assembly.GetExecutingAssembly());
                    String strMsg = strMan.GetString("ValidNodeNameAddressRequired");

                    MessageBox.Show(this.FindForm(), strMsg, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    this._txtBoxNodeAddress.Focus();

                    return uint.MaxValue;
                }

                // Rejected only when both user and password are blank; either one alone passes.
                if (this._chkUseUserManagement.Checked && this._txtBoxUser.Text.Trim().Length == 0 && this._txtBoxPassword.Text.Trim().Length == 0)
                {
                    ResourceManager strMan = new ResourceManager(String.Format("{0}.String", this.GetType().Namespace), Assembly.GetExecutingAssembly());
                    String strMsg = strMan.GetString("ValidUserNamePasswordRequired");

                    MessageBox.Show(this.FindForm(), strMsg, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    this._txtBoxUser.Focus();

                    return uint.MaxValue;
                }
            }

            this.DDX_Text(bSave, this._txtBoxNodeAddress, String.Format("[node],{0}", CODESYS3_NODE_PROP_NODEADDR));

            this.DDX_Check(bSave, this._chkUseTCP, String.Format("[node],{0}", CODESYS3_NODE_PROP_USETCP));
            this.DDX_Text(bSave, this._ipNodeIPAddress, String.Format("[node],{0}", CODESYS3_NODE_PROP_NODEIPADDR));

            // On save a port outside 1024..65535 is skipped, so the stored value stays as it was;
            // on load the value is always read.
            NumericUpDown updNodePortNo = (NumericUpDown)this.ControlGet("_udNodePortNo");

            if (!bSave || (updNodePortNo.Value >= CODESYS3_NODE_PORT_MIN && updNodePortNo.Value <= CODESYS3_NODE_PORT_MAX))
            {
                this.DDX_Text(bSave, updNodePortNo, String.Format("[node],{0}", CODESYS3_NODE_PROP_NODEPORTNO));
            }

            this.DDX_Check(bSave, this._chkUseUserManagement, String.Format("[node],{0}", CODESYS3_NODE_PROP_USEUSERMANAGE));
            // User and password go through their own methods because blank values are stored as a
            // single space.
            this.UpdateUserName(bSave);
            this.UpdatePassword(bSave);

            this.DDX_Check(bSave, this._chkUseGateway, String.Format("[node],{0}", CODESYS3_NODE_PROP_USEGATEWAY));
            this.DDX_Text(bSave, this._ipGWIPAddress, String.Format("[node],{0}", CODESYS3_NODE_PROP_GW_IPADDR));

            NumericUpDown updGWPortNo = (NumericUpDown)this.ControlGet("_udGWPortNo");

            if (!bSave || (updGWPortNo.Value >= CODESYS3_NODE_PORT_MIN && updGWPortNo.Value <= CODESYS3_NODE_PORT_MAX))
            {
                this.DDX_Text(bSave, updGWPortNo, String.Format("[node],{0}", CODESYS3_NODE_PROP_GW_PORTNO));
            }

            // Combo index 0 or 1 is stored as the string "0" or "1".
            this.DDX_Combo(bSave, this._cbDWOrd, String.Format("[node],{0}", CODESYS3_NODE_PROP_DWORDORDER), new string[] { "0", "1" });
            this.DDX_Check(bSave, this._chVarListOptimization, String.Format("[node],{0}", CODESYS3_NODE_PROP_VARLIST_OPTM));

            // Runs last; if it fails, every key above has already been written in this pass.
            if (!this.DDX_SelectedTag(bSave))
            {
                return uint.MaxValue;
            }

            return 0;
        }

        private void UpdatePlcModel(bool IsSave)
        {
            if (IsSave)
            {
                this.m_api[String.Format("[node],{0}", "model")] = String.Format("{0:000}", this.GetPlcModel());
                return;
            }

            try
            {
                ushort.Parse((string)this.m_api[(String.Format("[node],{0}", "model"))]);
            }
            catch { }
        }

        /// <summary>
        /// On save an empty box is written as " ", and on load " " becomes "" again, so an empty
        /// user name round-trips; a missing key also gives an empty box.
        /// </summary>
        private void UpdateUserName(bool IsSave)
        {
            if (IsSave)
            {
                if (this._txtBoxUser.TextLength == 0)
                {
                    this.m_api[string.Format("[node],{0}", CODESYS3_NODE_PROP_USER)] = " ";
                    return;
                }
                else
                {
                    this.m_api[string.Format("[node],{0}", CODESYS3_NODE_PROP_USER)] = this._txtBoxUser.Text;
                    return;
                }
            }

            string strUser = null;

            if (this.m_api[string.Format("[node],{0}", CODESYS3_NODE_PROP_USER)] != null)
            {
                strUser = this.m_api[string.Format("[node],{0}", CODESYS3_NODE_PROP_USER)].ToString();
                if (strUser == " ")
                {
                    strUser = "";
                }
                this._txtBoxUser.Text = strUser;
            }
            else
            {
                this._txtBoxUser.Text = "";
            }

            // Only the user name goes into the summary; UpdatePassword adds no summary entry.
            if (this.m_IsSummary)
            {
                this.AddSummary(String.Format("[node],{0}", CODESYS3_NODE_PROP_USER), this._txtBoxUser.Text);
            }
        }

        /// <summary>
        /// Same blank-as-space scheme as UpdateUserName, but nothing is added to the summary.
        /// </summary>
        private void UpdatePassword(bool IsSave)
        {
            if (IsSave)
            {
                if (this._txtBoxPassword.TextLength == 0)
                {                    
                    this.m_api[string.Format("[node],{0}", CODESYS3_NODE_PROP_PASSWORD)] = " ";
                    return;
                }
                else
                {                    
                    this.m_api[string.Format("[node],{0}", CODESYS3_NODE_PROP_PASSWORD)] = this._txtBoxPassword.Text;
                    return;
                }
            }

            string strPassword = null;

            if (this.m_api[string.Format("[node],{0}", CODESYS3_NODE_PROP_PASSWORD)] != null)
            {
                strPassword = this.m_api[string.Format("[node],{0}", CODESYS3_NODE_PROP_PASSWORD)].ToString();
                if (strPassword == " ")
                {
                    strPassword = "";
                }
                this._txtBoxPassword.Text = strPassword;
            }
            else
            {
                this._txtBoxPassword.Text = "";
            }
        }

        /// <summary>
        /// Returns 0, so model codes built from it come only from the tag offset and the flag bits.
        /// </summary>
        private ushort GetPlcModel()
        {
            return 0;
        }

        /// <summary>
        /// On save, builds the model code and writes it or the change status, then saves the tag
        /// file; on load, parses the code and initializes the tag control. Returns false only when
        /// saving with no tag data selected.
        /// </summary>
        private bool DDX_SelectedTag(bool bSave)
        {
            if (bSave)
            {
                ushort Model = this.GetPlcModel();

                // With no tag data in use, the user is told and the save is refused.
                if (!this._SelectTagControl.UseTagData)
                {
                    string strMsg = CODESYS3Def.GetString("MSG_ERROR_TAGFILE_EMPTY");
                   
                    MessageBox.Show(this.FindForm(), strMsg, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    this._SelectTagControl.Focus();

                    return false;
                }

                // Keeps the low 7 bits of the selected tag model, adds 0x80 for low word first and
                // 0x100 when no system device exists. E.g. tag 0x83, combo 0, device present gives
                // 0x03, stored as "003"; combo 1 gives 0x83 = "131"; with no device it gives 0x183
                // = "387".
                Model = this._SelectTagControl.GetSelectedTagModel();

                Model &= 0x7F;

                if (this._cbDWOrd.SelectedIndex == 1)
                {
                    Model |= 0x80;
                }

                if (!this._SelectTagControl.DoesSystemDeviceExist())
                {
                    Model |= 0x100;
                }

                this._SelectTagControl.RemoveUnuseTagData();

                int ChangeStatus = this._SelectTagControl.GetChangeStatus();

                // If the code equals the one loaded and the tag control reports a nonzero change
                // status, that status integer is stored under "model" in place of the code string.
                if (this._InitModel == Model && ChangeStatus != 0)
                {
                    this.m_api[string.Format("[node],{0}", "model")] = ChangeStatus;
                }
                else if (this._SelectTagControl.UseTagData)
                {
                    this.m_api[string.Format("[node],{0}", "model")] = string.Format("{0:000}", Model);
                }

                // The tag file is saved after the model key is set, on both branches above.
                this._SelectTagControl.SaveTagFile();

                return true;
            }

            // Bit 0x80 of the stored model code chooses the DWORD order shown in the combo.
            const ushort ModelDWord = 0x080;            
            
            ushort TempModel = 0;
            try
            {
                // A missing, non-string or unparsable "model" value falls into the catch and
                // becomes 0, which selects high word first.
                TempModel = ushort.Parse((string)this.m_api[(String.Format("[node],{0}", "model"))]);
            }
            catch
            {
                TempModel = 0;
            }

            if ((TempModel & ModelDWord) == 0)
            {
                this._cbDWOrd.SelectedIndex = 0;
            }
            else
            {
                this._cbDWOrd.SelectedIndex = 1;
            }

            // Both fields take the loaded code, so the tag control starts with its initial and new
            // models equal.
            this._InitModel = TempModel;
            this._CurrentModel = TempModel;

            this._SelectTagControl.InitModel = this._InitModel;
            this._SelectTagControl.NewModel = this._CurrentModel;
            this._SelectTagControl.Initialize(this._MyPlcCode, (uint)CODESYS3_TAG_DATA_COUNT.CODESYS_TAG_DATA_MAX, this._DrvProp);

            // The tag selection goes into the summary only while the tag control is visible.
            if (this.m_IsSummary && this._SelectTagControl.Visible)
            {
                this.AddSummary(this._SelectTagControl.TagDataTitleName, this._SelectTagControl.SelectTagName);
            }

            return true;
        }

        private bool CanEditTagData()
        {
            return this._SelectTagControl.UseTagData;
        }

        public override bool NeedObtainAddressName()
        {
            return true;
        }

        public override uint NotifyUsingAddressName(string plcName, AddressInformation[] informations)
        {
            // Wraps the PLC name and address list, with a new tag data helper from the driver
            // property, into a UsingTagInfomation for the tag control; returns 1 every time.
            this._SelectTagControl.SetUsingTagInfo(new UsingTagInfomation(this._DrvProp.NewDriverTagDataHelper(), plcName, informations));
            return 1;
        }

        private void _chkUseTCP_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableDisableNodeSettings();
        }      

        private void _chkUseGateway_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableDisableGatewaySettings();
        }

        /// <summary>
        /// With TCP on, the IP and port are editable and the name/address box is locked; with TCP
        /// off it is the other way round.
        /// </summary>
        private void EnableDisableNodeSettings()
        {
            this._txtBoxNodeAddress.Enabled = !this._chkUseTCP.Checked;
            this._ipNodeIPAddress.Enabled = this._chkUseTCP.Checked;
            this._udNodePortNo.Enabled = this._chkUseTCP.Checked;
        }

        private void _chkUseUserManagement_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableDisableUserManagementSettings();
        }

        /// <summary>
        /// Changes only the two text boxes; the checkbox, labels and show-password button are left
        /// as they are.
        /// </summary>
        private void EnableDisableUserManagementSettings()
        {
            this._txtBoxUser.Enabled = this._chkUseUserManagement.Checked;
            this._txtBoxPassword.Enabled = this._chkUseUserManagement.Checked;
        }

        private void EnableDisableGatewaySettings()
        {
            this._ipGWIPAddress.Enabled = this._chkUseGateway.Checked;
            this._udGWPortNo.Enabled = this._chkUseGateway.Checked;
        }

        /// <summary>
        /// Toggles whether the password box masks its text.
        /// </summary>
        private void buttonShowPW_Click(object sender, EventArgs e)
        {
            if (this._txtBoxPassword.UseSystemPasswordChar == false)
            {
                this._txtBoxPassword.UseSystemPasswordChar = true;
            }
            else
            {
                this._txtBoxPassword.UseSystemPasswordChar = false;
            }
        }

        /// <summary>
        /// True only when the process InternalName equals one of the two names exactly (ordinal,
        /// case-sensitive); any other name, including null, gives false.
        /// </summary>
        protected bool GetEnableEditPassword()
        {
            bool DesignersFlag = false;

            if (pProc.InternalName == strDesignersName)
            {
                DesignersFlag = true;
            }
           
            else if (pProc.InternalName == strDesignersNameDbg)
            {
                DesignersFlag = true;
            }

            return DesignersFlag;
        }

     }
}
