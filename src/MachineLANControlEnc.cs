/*
 * Edits the node settings of one CODESYS3 connection in a WinForms panel and moves them between
 * the controls and the keyed store m_api under "[node],..." keys. DoDataExchange is the central
 * path. With bSave false it fills the controls from the keys and ends by loading the tag model
 * through DDX_SelectedTag. With bSave true it validates the input, writes the keys back, then
 * computes and stores the model value and saves the tag file. The model read on load is kept in
 * _InitModel and compared on save to choose between writing a change status or a new model. Two
 * check boxes switch which address and port controls are enabled.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.Drivers.CODESYS3.TagData;

namespace BradeVel.Drivers.CODESYS3
{
    public class MachineLANControlEnc : DriverControl
    {

        #region 列挙体
        /// <summary>
        /// GetNewTagModel tries tag model offsets from MIN to MAX, and MAX is also the count passed
        /// to the tag control's Initialize.
        /// </summary>
        private enum CODESYS3_TAG_DATA_COUNT
        {
            CODESYS_TAG_DATA_NOTAG = 0,  // タグデータ無し
            CODESYS_TAG_DATA_MIN = 1,    // タグデータの最小値
            CODESYS_TAG_DATA_MAX = 32    // タグデータの最大値
        }
        #endregion

        #region 定数

        #region ノード詳細設定（読出／書込）のプロパティ
        /// <summary>
        /// Each property name is formatted as "[node],Name" to build the keys used both in
        /// m_TitleTbl and in the DDX calls, so a renamed key must match in both places.
        /// </summary>
        private const string CODESYS3_NODE_PROP_NODEADDR = "NodeAddr";
        private const string CODESYS3_NODE_PROP_USETCP = "UseTcp";
        private const string CODESYS3_NODE_PROP_NODEIPADDR = "NodeIpAddress";
        private const string CODESYS3_NODE_PROP_NODEPORTNO = "NodePortNo";

        private const string CODESYS3_NODE_PROP_USEUSERMANAGE = "UserManagement";
        private const string CODESYS3_NODE_PROP_USER = "User";
        private const string CODESYS3_NODE_PROP_PASSWORD = "Password";

        private const string CODESYS3_NODE_PROP_USEGATEWAY = "UseGateway";
        private const string CODESYS3_NODE_PROP_GW_IPADDR = "IpAddress";
        private const string CODESYS3_NODE_PROP_GW_PORTNO = "PortNo";

        # region その他のパラメータ
        private const string CODESYS3_NODE_PROP_DWORDORDER = "DWOrd";
        private const string CODESYS3_NODE_PROP_VARLIST_OPTM = "VarListOptimization";
        # endregion

        #endregion

        #region ノード詳細設定（読出／書込）の値
        /// <summary>
        /// The USETCP pair is also passed to DDX_Combo as the stored values "0" and "1" for the two
        /// DWord order items, in the order the constructor adds them.
        /// </summary>
        private const string CODESYS3_NODE_USETCP_NO = "0";
        private const string CODESYS3_NODE_USETCP_YES = "1";

        private const string CODESYS3_NODE_USEGATEWAY_NO = "0";
        private const string CODESYS3_NODE_USEGATEWAY_YES = "1";
        #endregion

        #region ノード詳細設定（読出／書込）の範囲
        /// <summary>
        /// The node and gateway port spin boxes share this range, and DoDataExchange skips saving a
        /// port outside 1024 to 65535. The password limit of 64 replaces the 1023 set in
        /// InitializeComponent.
        /// </summary>
        private static readonly decimal CODESYS3_NODE_PORT_MIN = 1024M;
        private static readonly decimal CODESYS3_NODE_PORT_MAX = 65535M;
        private static readonly decimal CODESYS3_PASSWORD_MAXLEN = 64M;
        #endregion

        #endregion

        #region プライベートフィールド
        /// <summary>初期化時のモデル</summary>
        private ushort _InitModel;
        /// <summary>現在のモデル</summary>
        private ushort _CurrentModel;
        /// <summary>ドライバのプロパティクラス の参照</summary>
        private  IDriverProperty _DrvProp;
        /// <summary>自PLCコード</summary>
        private uint _MyPlcCode;

        #endregion

        #region UIを構成するコントロールの定義
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _DefaultButton;
        private CODESYS3_SelectTagControl _SelectTagControl;
        private CODESYS3_SelectPWControl _SelectPWControl;
        private System.Windows.Forms.GroupBox _grpPlcSettings;
        private System.Windows.Forms.TextBox _txtBoxNodeAddress;
        private System.Windows.Forms.Label _lblNodeAddress;
        private System.Windows.Forms.GroupBox _grpTCPSettings;
        private System.Windows.Forms.CheckBox _chkUseTCP;
        private System.Windows.Forms.Label _lblNodeIPAddress;
        private System.Windows.Forms.Label _lblNodePortNo;
        private System.Windows.Forms.NumericUpDown _udNodePortNo;
        private IPControl _ipNodeIPAddress;
        private System.Windows.Forms.GroupBox _grpGateway;
        private System.Windows.Forms.CheckBox _chkUseGateway;
        private System.Windows.Forms.NumericUpDown _udGWPortNo;
        private IPControl _ipGWIPAddress;
        private System.Windows.Forms.Label _lblGWPortNo;
        private System.Windows.Forms.Label _lblGWIPAddress;
        private System.Windows.Forms.Label _lblNode;
        private System.Windows.Forms.Label _lblGateway;
        private System.Windows.Forms.Label Tag_Note;
        private System.Windows.Forms.GroupBox _grpDwordOrder;
        private System.Windows.Forms.ComboBox _cbDWOrd;
        private System.Windows.Forms.Label _lbDWordOrder;
        private System.Windows.Forms.GroupBox _grpAdvanced;
        private System.Windows.Forms.CheckBox _chVarListOptimization;
        #endregion

        /// <summary>
        /// InitializeComponent must run first because the title table reads label texts and the
        /// designer assigns null to the tag control's NewClicked, which would discard an earlier
        /// subscription. Port limits are applied before the initial enable states are set.
        /// </summary>
        public MachineLANControlEnc(IDriverProperty DrvProp, uint MyPlcCode)
        {
            InitializeComponent();

            Group = "guimachinelan";

            // 項目タイトルの登録
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_NODEADDR)] = _lblNodeAddress.Text;
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_USETCP)] = _chkUseTCP.Text;
            // Address and port titles are prefixed with their group label, e.g. the node port
            // title is the node label text, a space, then the port label text.
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_NODEIPADDR)] = _lblNode.Text + " " + _lblNodeIPAddress.Text;
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_NODEPORTNO)] = _lblNode.Text + " " + _lblNodePortNo.Text;
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_USEUSERMANAGE)] = _SelectPWControl.checkBoxUsePW.Text;
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_USER)] = _SelectPWControl.labelName.Text;
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_PASSWORD)] = _SelectPWControl.labelPW.Text;
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_USEGATEWAY)] = _chkUseGateway.Text;
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_GW_IPADDR)] = _lblGateway.Text + " " + _lblGWIPAddress.Text;
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_GW_PORTNO)] = _lblGateway.Text + " " + _lblGWPortNo.Text;
            m_TitleTbl[string.Format("[node],{0}", CODESYS3_NODE_PROP_DWORDORDER)] = _lbDWordOrder.Text;

            _SelectTagControl.NewClicked += new EventHandler(NewClicked);

            _DrvProp = DrvProp;
            _MyPlcCode = MyPlcCode;

            // ポート番号の範囲
            _udGWPortNo.Minimum = CODESYS3_NODE_PORT_MIN;
            _udGWPortNo.Maximum = CODESYS3_NODE_PORT_MAX;
            _udNodePortNo.Minimum = CODESYS3_NODE_PORT_MIN;
            _udNodePortNo.Maximum = CODESYS3_NODE_PORT_MAX;

            EnableDisableNodeSettings();
            EnableDisableGatewaySettings();

            // パスワードの最大長
            _SelectPWControl.nPwMaxLength = (int)CODESYS3_PASSWORD_MAXLEN;

            // DWord順の選択肢
            ResourceManager Global_Resource = new ResourceManager(string.Format("{0}.String", this.GetType().Namespace), System.Reflection.Assembly.GetExecutingAssembly());
            // Items come from the "<namespace>.String" resources: index 0 holds the HighWFirst
            // text and index 1 the LowWFirst text. GetNewTagModel and DDX_SelectedTag map index 1
            // to model bit 0x0080.
            _cbDWOrd.Items.Clear();
            _cbDWOrd.Items.AddRange(new object[] { Global_Resource.GetString("HighWFirst"), Global_Resource.GetString("LowWFirst") });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates the controls, nests them in their group boxes and reads texts,
        /// positions and sizes from the control's resources via ApplyResources. It also wires the
        /// default button and the CheckedChanged handlers of the TCP and gateway check boxes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MachineLANControlEnc));
            this._DefaultButton = new System.Windows.Forms.Button();
            this._grpPlcSettings = new System.Windows.Forms.GroupBox();
            this._SelectPWControl = new CODESYS3_SelectPWControl();
            this._grpTCPSettings = new System.Windows.Forms.GroupBox();
            this._lblNode = new System.Windows.Forms.Label();
            this._udNodePortNo = new System.Windows.Forms.NumericUpDown();
            this._ipNodeIPAddress = new IPControl();
            this._lblNodePortNo = new System.Windows.Forms.Label();
            this._lblNodeIPAddress = new System.Windows.Forms.Label();
            this._chkUseTCP = new System.Windows.Forms.CheckBox();
            this._txtBoxNodeAddress = new System.Windows.Forms.TextBox();
            this._lblNodeAddress = new System.Windows.Forms.Label();
            this._grpGateway = new System.Windows.Forms.GroupBox();
            this._lblGateway = new System.Windows.Forms.Label();
            this._udGWPortNo = new System.Windows.Forms.NumericUpDown();
            this._ipGWIPAddress = new IPControl();
            this._chkUseGateway = new System.Windows.Forms.CheckBox();
            this._lblGWPortNo = new System.Windows.Forms.Label();
            this._lblGWIPAddress = new System.Windows.Forms.Label();
            this.Tag_Note = new System.Windows.Forms.Label();
            this._grpDwordOrder = new System.Windows.Forms.GroupBox();
            this._cbDWOrd = new System.Windows.Forms.ComboBox();
            this._lbDWordOrder = new System.Windows.Forms.Label();
            this._grpAdvanced = new System.Windows.Forms.GroupBox();
            this._chVarListOptimization = new System.Windows.Forms.CheckBox();
            this._SelectTagControl = new CODESYS3_SelectTagControl();
            this._grpPlcSettings.SuspendLayout();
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
            this._grpPlcSettings.Controls.Add(this._SelectPWControl);
            this._grpPlcSettings.Controls.Add(this._grpTCPSettings);
            this._grpPlcSettings.Controls.Add(this._txtBoxNodeAddress);
            this._grpPlcSettings.Controls.Add(this._lblNodeAddress);
            resources.ApplyResources(this._grpPlcSettings, "_grpPlcSettings");
            this._grpPlcSettings.Name = "_grpPlcSettings";
            this._grpPlcSettings.TabStop = false;
            // 
            // _SelectPWControl
            // 
            this._SelectPWControl.bUsePW = false;
            resources.ApplyResources(this._SelectPWControl, "_SelectPWControl");
            this._SelectPWControl.m_api = null;
            this._SelectPWControl.Name = "_SelectPWControl";
            this._SelectPWControl.nPwMaxLength = 1023;
            this._SelectPWControl.strRawPassWord = "";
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
            // _grpAdvanced
            // 
            this._grpAdvanced.Controls.Add(this._chVarListOptimization);
            resources.ApplyResources(this._grpAdvanced, "_grpAdvanced");
            this._grpAdvanced.Name = "_grpAdvanced";
            this._grpAdvanced.TabStop = false;
            // 
            // _chVarListOptimization
            // 
            resources.ApplyResources(this._chVarListOptimization, "_chVarListOptimization");
            this._chVarListOptimization.Name = "_chVarListOptimization";
            this._chVarListOptimization.UseVisualStyleBackColor = true;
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
            // MachineLANControlEnc
            // 
            this.Controls.Add(this._grpAdvanced);
            this.Controls.Add(this._grpDwordOrder);
            this.Controls.Add(this.Tag_Note);
            this.Controls.Add(this._grpGateway);
            this.Controls.Add(this._grpPlcSettings);
            this.Controls.Add(this._SelectTagControl);
            this.Controls.Add(this._DefaultButton);
            this.Name = "MachineLANControlEnc";
            resources.ApplyResources(this, "$this");
            this._grpPlcSettings.ResumeLayout(false);
            this._grpPlcSettings.PerformLayout();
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


        /// <summary>
        /// Resets the panel through SetDefaultValue and flags the tag control to skip its
        /// change-status reset. When that call returns 0, the model read at load is restored to
        /// _InitModel and to the tag control, so DDX_SelectedTag still compares against the loaded
        /// model. User management and the raw password are also cleared.
        /// </summary>
        private void DefaultButtonClick(object sender, System.EventArgs e)
        {

            ushort OldModel = _InitModel;
            _SelectTagControl.SkipChageStatusInfoInitializeForDefaultButton = true;

            // コントロールの初期化
            if (SetDefaultValue(true) == 0)
            {
                _InitModel = OldModel;
                _SelectTagControl.InitModel = OldModel;
                _SelectPWControl.bUsePW = false;
                _SelectPWControl.strRawPassWord = "";
            }
            return;
        }

        /// <summary>
        /// プロジェクトに使用されていないTagModelを検索して返します。
        /// 該当無しの場合は、MaxのModel を返却（未定義情報） => binのCODESYS3のコードの定義に合わせた
        /// </summary>
        /// <returns>TagDataのModel</returns>
        private ushort GetNewTagModel()
        {
            ushort iModel = 0;

            //DWord順の対応
            ushort ManagerModel = this.GetPlcModel();
            // The second DWord order item sets bit 0x0080 on the base, so new models carry the
            // same flag that DDX_SelectedTag applies on save.
            if (_cbDWOrd.SelectedIndex == 1)
            {
                ManagerModel |= 0x0080;
            }

            // Tries offsets 1 to 32 and returns the first model the tag control doesn't hold. For
            // example, with base 0x0080 and models 0x0081 and 0x0082 present, it returns 0x0083.
            for (ushort i = (ushort)CODESYS3_TAG_DATA_COUNT.CODESYS_TAG_DATA_MIN; i <= (ushort)CODESYS3_TAG_DATA_COUNT.CODESYS_TAG_DATA_MAX; i++)
            {
                iModel = (ushort)(i + ManagerModel);

                if (_SelectTagControl.ContainsModel(iModel) == false)
                {
                    return iModel;
                }
            }
            // If all 32 candidates are taken, the last one (offset 32 plus the base) is returned
            // even though it is already in use.
            return iModel;
        }

        private void NewClicked(object sender, System.EventArgs e)
        {
            // Gives the tag control a model not yet in use each time it raises NewClicked.
            _SelectTagControl.NewModel = this.GetNewTagModel();
        }

        /// <summary>
        /// On save, each failed check shows a message, focuses the field and returns 0xFFFFFFFF
        /// before anything is written. Otherwise the method returns 0 unless DDX_SelectedTag fails.
        /// </summary>
        public override uint DoDataExchange(bool bSave)
        {
            if (bSave)
            {
                //-- チェック
                // ノードアドレス

                if (_chkUseTCP.Checked == false && _txtBoxNodeAddress.Text.Trim().Length == 0)
                {
                    // A node address is required only when TCP is off, because with TCP on the
                    // address box is disabled and the IP address and port are used instead.
                    ResourceManager Global_Resource = new ResourceManager(this.GetType().Namespace + ".String", System.Reflection.Assembly.GetExecutingAssembly());

                    string strMsg = Global_Resource.GetString("ValidNodeNameAddressRequired");

                    MessageBox.Show(this.FindForm(), strMsg, ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _txtBoxNodeAddress.Focus();
                    return 0xFFFFFFFF;
                }

                // Encrypt
                if (_SelectPWControl.bUsePW && _SelectPWControl.textBoxName.Text.Trim().Length == 0 && _SelectPWControl.strRawPassWord.Trim().Length == 0)
                {
                    // With user management on, at least one of the user name or the raw password
                    // must be non-blank; both blank is rejected.
                    ResourceManager Global_Resource = new ResourceManager(this.GetType().Namespace + ".String", System.Reflection.Assembly.GetExecutingAssembly());

                    string strMsg = Global_Resource.GetString("ValidUserNamePasswordRequired");

                    MessageBox.Show(this.FindForm(), strMsg, ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _SelectPWControl.textBoxName.Focus();
                    return 0xFFFFFFFF;
                }
            }

            DDX_Text(bSave, _txtBoxNodeAddress, string.Format("[node],{0}", CODESYS3_NODE_PROP_NODEADDR));
            DDX_Check(bSave, _chkUseTCP, string.Format("[node],{0}", CODESYS3_NODE_PROP_USETCP));
            DDX_Text(bSave, _ipNodeIPAddress, string.Format("[node],{0}", CODESYS3_NODE_PROP_NODEIPADDR));

            // The port is read on every load but written only when it lies within 1024 to 65535.
            // An out-of-range value leaves the stored value unchanged and raises no error.
            NumericUpDown udNodePortNo = (NumericUpDown)ControlGet("_udNodePortNo");
            if ((bSave == false) || (udNodePortNo.Value >= CODESYS3_NODE_PORT_MIN && udNodePortNo.Value <= CODESYS3_NODE_PORT_MAX))
            {

                DDX_Text(bSave, udNodePortNo, string.Format("[node],{0}", CODESYS3_NODE_PROP_NODEPORTNO));
            }

            #region Encrypt
            // Saving reads the user name and encrypted password from the ctl members, while
            // loading fills the visible text boxes.
            if (bSave)
            {
                DDX_Text(bSave, _SelectPWControl.ctlUserName, string.Format("[node],{0}", CODESYS3_NODE_PROP_USER));
                DDX_Text(bSave, _SelectPWControl.ctlEncryptPassWord, string.Format("[node],{0}", CODESYS3_NODE_PROP_PASSWORD));
            }
            else
            {
                // The password control is given m_api before its fields are loaded.
                _SelectPWControl.m_api = m_api;
                DDX_Text(bSave, _SelectPWControl.textBoxName, string.Format("[node],{0}", CODESYS3_NODE_PROP_USER));
                // A stored single space is shown as an empty user name.
                if (_SelectPWControl.textBoxName.Text == " ")
                {
                    _SelectPWControl.textBoxName.Text = "";
                }
                DDX_Text(bSave, _SelectPWControl.textBoxEncryptPassWord, string.Format("[node],{0}", CODESYS3_NODE_PROP_PASSWORD));
            }
            #endregion

            DDX_Check(bSave, _SelectPWControl.checkBoxUsePW, string.Format("[node],{0}", CODESYS3_NODE_PROP_USEUSERMANAGE));

            DDX_Check(bSave, _chkUseGateway, string.Format("[node],{0}", CODESYS3_NODE_PROP_USEGATEWAY));
            DDX_Text(bSave, _ipGWIPAddress, string.Format("[node],{0}", CODESYS3_NODE_PROP_GW_IPADDR));

            // The gateway port follows the same rule: always loaded, saved only within 1024 to
            // 65535.
            NumericUpDown udGWPortNo = (NumericUpDown)ControlGet("_udGWPortNo");
            if ((bSave == false) || (udGWPortNo.Value >= CODESYS3_NODE_PORT_MIN && udGWPortNo.Value <= CODESYS3_NODE_PORT_MAX))
            {
                DDX_Text(bSave, udGWPortNo, string.Format("[node],{0}", CODESYS3_NODE_PROP_GW_PORTNO));
            }

            // DWord order
            DDX_Combo(bSave, _cbDWOrd, string.Format("[node],{0}", CODESYS3_NODE_PROP_DWORDORDER)
                    , new string[] { CODESYS3_NODE_USETCP_NO, CODESYS3_NODE_USETCP_YES });

            DDX_Check(bSave, _chVarListOptimization, string.Format("[node],{0}", CODESYS3_NODE_PROP_VARLIST_OPTM));

            // Runs last, so on load the DWord order taken from model bit 0x0080 overrides the
            // combo value loaded from the DWOrd key, and on save the model uses the combo's final
            // index.
            if (!DDX_SelectedTag(bSave))
            {
                return 0xFFFFFFFF;
            }
            return 0;
        }

        private void UpdatePlcModel(bool IsSave)
        {
            if (IsSave)
            {
                // Note : 1.Model set()
                m_api[string.Format("[node],{0}", "model")] = String.Format("{0:000}", this.GetPlcModel());
            }
            else
            {
                // PLCモデル
                try
                {
                    ushort.Parse((string)m_api[string.Format("[node],{0}", "model")]);

                }
                catch
                {
                    // intモデルでない場合はドライバと、このドライバが移行した時のためにcatchしておく。
                }
            }
            return;
        }

        /// <summary>
        /// 機種展開
        /// </summary>
        /// <returns>FM+SM = 11bit値 </returns>
        private ushort GetPlcModel()
        {
            ushort PlcModel = 0;

            return PlcModel;
        }



        /// <summary>
        /// Saves or loads the tag model stored under "[node],model". It returns false only on save
        /// when no tag data is in use.
        /// </summary>
        private bool DDX_SelectedTag(bool bSave)
        {
            if (bSave)
            {
                //-- TAGが使用されているか --
                if (_SelectTagControl.UseTagData == false)
                {
                    string str = TagData.CODESYS3Def.GetString("MSG_ERROR_TAGFILE_EMPTY");

                    MessageBox.Show(this.FindForm(), str, ParentForm.Text
                                    , MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _SelectTagControl.Focus();

                    return false;
                }

                //-- 選択中のTAGファイルをチェック--
                //Modelあたらしい
                ushort iModel = _SelectTagControl.GetSelectedTagModel();

                //マネージャーエリアをクリアする
                iModel &= 0x007F;

                //DWord順の対応
                if (_cbDWOrd.SelectedIndex == 1)
                {
                    iModel |= 0x0080;
                }

                //有効デバイスが見つからないときbit9を立てる。(NOTAGデータも一緒にくる場合あり)
                if (_SelectTagControl.DoesSystemDeviceExist() == false)
                {
                    // Example: a selected model 0x0085 with combo index 0 and a system device
                    // present gives 0x0005. With index 1 it stays 0x0085. Without a system device,
                    // 0x0100 is added, which gives 0x0185.
                    iModel |= 0x0100;
                }

                // Nodeが使用しないTagを削除する
                _SelectTagControl.RemoveUnuseTagData();

                //Modelが同じならば、データチェック 
                int Status = _SelectTagControl.GetChangeStatus();
                // Unused tags are removed before the change status is read. If the model equals
                // the loaded one and the status is nonzero, the status integer is stored under the
                // model key; if it equals and the status is 0, nothing is written there. Otherwise
                // the model is stored as a decimal string of at least three digits, e.g. 0x0005
                // becomes "005" and 0x0185 becomes "389".
                if (_InitModel == iModel && Status != 0)
                {
                    //変更状態を通知
                    m_api[string.Format("[node],{0}", "model")] = Status;
                }
                //Modelが変わればTAGを再作成 
                else if (_SelectTagControl.UseTagData)
                {
                    // Note : 5.Model set()
                    m_api[string.Format("[node],{0}", "model")] = String.Format("{0:000}", iModel);
                }

                // The tag file is saved on every successful save, whether or not the model key was
                // written.
                _SelectTagControl.SaveTagFile();
            }
            else
            {

                ushort iModel;
                try
                {
                    // A missing or non-numeric model falls back to 0, which selects the first
                    // DWord order item.
                    iModel = ushort.Parse((string)m_api[string.Format("[node],{0}", "model")]);
                }
                catch
                {
                    iModel = 0x0000; // USE Default
                }

                if ((iModel & 0x0080) == 0)
                {
                    _cbDWOrd.SelectedIndex = 0;
                }
                else
                {
                    _cbDWOrd.SelectedIndex = 1;
                }


                // The loaded model becomes the baseline compared on save and also the tag
                // control's initial and new model; both are set before Initialize is called.
                _InitModel = iModel;
                // 現在のモデル
                _CurrentModel = iModel;

                //-- TAGDATAにモードルを指定する
                _SelectTagControl.InitModel = _InitModel;
                _SelectTagControl.NewModel = _CurrentModel;

                // TAGDATAを初期化する
                _SelectTagControl.Initialize(_MyPlcCode, (uint)CODESYS3_TAG_DATA_COUNT.CODESYS_TAG_DATA_MAX, _DrvProp);

                // 要約情報の追加
                if (m_IsSummary && _SelectTagControl.Visible)
                {
                    this.AddSummary(_SelectTagControl.TagDataTitleName, _SelectTagControl.SelectTagName);
                }
            }

            return true;
        }


        private bool CanEditTagData()
        {
            return _SelectTagControl.UseTagData;
        }

        #region Override のメソッドのオーバーライド
        /// <summary>
        /// System側からユーザーの設定を確認する時にコールされ、trueを返すとNotifyUsingAddressName()がコールされます。
        /// </summary>
        /// <returns>推奨リターン値：true</returns>
        public override bool NeedObtainAddressName()
        {
            return true;
        }

        /// <summary>
        /// NeedObtainAddressName()にtrueを返却した場合に、使用中のアドレス一覧が渡ってきます。
        /// 受け取った情報はタグ選択コントロールに通知します。
        /// </summary>
        /// <param name="plcName">PLC名</param>
        /// <param name="informations">使用中のアドレス情報</param>
        public override uint NotifyUsingAddressName(string plcName, AddressInformation[] informations)
        {
            // Wraps the address list with a tag data helper from the driver property and passes it
            // to the tag control. The method always returns 1.
            _SelectTagControl.SetUsingTagInfo(new UsingTagInfomation(_DrvProp.NewDriverTagDataHelper(), plcName, informations));

            return 1;
        }
        #endregion

        #region コントロールのイベントの実装
        private void _chkUseTCP_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableNodeSettings();
        }

        private void _chkUseGateway_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableGatewaySettings();
        }

        private void EnableDisableNodeSettings()
        {
            // With TCP checked, the IP address and port are enabled and the node address box is
            // disabled; without TCP it is the reverse. The constructor also calls this to set the
            // initial state.
            if (_chkUseTCP.Checked)
            {
                _txtBoxNodeAddress.Enabled = false;
                _ipNodeIPAddress.Enabled = true;
                _udNodePortNo.Enabled = true;
            }
            else
            {
                _txtBoxNodeAddress.Enabled = true;
                _ipNodeIPAddress.Enabled = false;
                _udNodePortNo.Enabled = false;
            }
        }

        private void EnableDisableGatewaySettings()
        {
            // The gateway IP address and port are enabled only while the gateway box is checked.
            if (_chkUseGateway.Checked)
            {
                _ipGWIPAddress.Enabled = true;
                _udGWPortNo.Enabled = true;
            }
            else
            {
                _ipGWIPAddress.Enabled = false;
                _udGWPortNo.Enabled = false;
            }
        }

        #endregion

    }
}
