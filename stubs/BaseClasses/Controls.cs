// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the network port panel, the IP address box and the login (password) control.
// The host's own password cipher can't be had: the stored form here is the stand-in's own plain
// reversible encoding (Base64 of the UTF-8 text), not encryption.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver
{
    /// <summary>
    /// Network port panel: protocol, local port, auto allocation, timeout, retry, transmit wait
    /// and a default button. The boxes take any value the host stores.
    /// </summary>
    public class PortLANControl : DriverControl
    {
        private enMode _TcpMode;

        public PortLANControl()
        {
            int y = 10;
            AddRadio("rdTCP", "TCP", 12, y, true);
            AddRadio("rdUDP", "UDP", 100, y, false);
            y += 30;
            AddBox("lbMyPort", "Local port", "udMyPort", y);
            AddCheck("chAutoAlloc", "Auto allocation", 250, y);
            m_TitleTbl["[lan],myport"] = "Local port";
            m_TitleTbl["[lan],portauto"] = "Auto allocation";
            y += 30;
            AddBox("lbTimeout", "Timeout (s)", "udTimeout", y);
            m_TitleTbl["[lan],timeout"] = "Timeout (s)";
            y += 30;
            AddBox("lbRetry", "Retry", "udRetry", y);
            m_TitleTbl["[lan],retry"] = "Retry";
            y += 30;
            AddBox("lbTxWait", "Transmit wait (ms)", "udTxWait", y);
            m_TitleTbl["[lan],txwait"] = "Transmit wait (ms)";
            y += 40;
            Controls.Add(new Button { Name = "bnDefault", Text = "Default", Location = new Point(12, y), Size = new Size(90, 25) });
        }

        protected enMode TcpMode
        {
            get { return _TcpMode; }
            set
            {
                _TcpMode = value;
                ((RadioButton)ControlGet("rdTCP")).Checked = true;
            }
        }

        private void AddRadio(string name, string text, int x, int y, bool isChecked)
        {
            Controls.Add(new RadioButton { Name = name, Text = text, Location = new Point(x, y), Size = new Size(80, 22), Checked = isChecked });
        }

        private void AddCheck(string name, string text, int x, int y)
        {
            Controls.Add(new CheckBox { Name = name, Text = text, Location = new Point(x, y), Size = new Size(110, 22) });
        }

        private void AddBox(string labelName, string text, string name, int y)
        {
            Controls.Add(new Label { Name = labelName, Text = text, Location = new Point(12, y + 3), Size = new Size(130, 17) });
            Controls.Add(new NumericUpDown { Name = name, Location = new Point(150, y), Size = new Size(90, 22), Minimum = int.MinValue, Maximum = int.MaxValue });
        }
    }

    /// <summary>A box holding an IPv4 address as text.</summary>
    public class IPControl : UserControl
    {
        private readonly TextBox _Box = new TextBox { Dock = DockStyle.Fill, MaxLength = 15 };

        public IPControl()
        {
            Controls.Add(_Box);
            Size = new Size(130, 22);
            _Box.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };
        }

        public override string Text
        {
            get { return _Box.Text; }
            set { _Box.Text = value; }
        }
    }

    /// <summary>
    /// Login settings: use-login check box, password box with show toggles, and the stored
    /// (encoded) form of the password in textBoxEncryptPassWord.
    /// </summary>
    public class SelectPWControl : UserControl
    {
        protected GroupBox GP_Password;
        public CheckBox checkBoxUsePW;
        protected TextBox textBoxPW;
        protected CheckBox checkBoxShowPW;
        protected Button buttonShowPW;
        public TextBox textBoxEncryptPassWord;
        public IDriverAPIs m_api;

        public SelectPWControl()
        {
            GP_Password = new GroupBox { Name = "GP_Password", Location = new Point(0, 6), Size = new Size(372, 82) };
            checkBoxUsePW = new CheckBox { Name = "checkBoxUsePW", Text = "Use login", Location = new Point(16, 0), Size = new Size(139, 21) };
            textBoxPW = new TextBox { Name = "textBoxPW", Location = new Point(157, 55), Size = new Size(169, 22), UseSystemPasswordChar = true, Enabled = false };
            checkBoxShowPW = new CheckBox { Name = "checkBoxShowPW", Text = "Show password", Location = new Point(205, 0), Size = new Size(120, 21) };
            buttonShowPW = new Button { Name = "buttonShowPW", Text = "Show", Location = new Point(332, 54), Size = new Size(40, 23) };
            textBoxEncryptPassWord = new TextBox { Name = "textBoxEncryptPassWord", Visible = false, UseSystemPasswordChar = true };
            GP_Password.Controls.AddRange(new Control[] { checkBoxUsePW, textBoxPW, checkBoxShowPW, buttonShowPW, textBoxEncryptPassWord });
            Controls.Add(GP_Password);
            Size = new Size(372, 88);

            checkBoxUsePW.CheckedChanged += delegate(object sender, EventArgs e) { checkBoxUsePW_CheckedChanged(sender, e); };
            checkBoxShowPW.CheckedChanged += delegate { textBoxPW.UseSystemPasswordChar = !checkBoxShowPW.Checked; };
            buttonShowPW.Click += delegate { checkBoxShowPW.Checked = !checkBoxShowPW.Checked; };
            // A stored password loaded into the encoded box comes back into the password box.
            textBoxEncryptPassWord.TextChanged += delegate { textBoxPW.Text = Decode(textBoxEncryptPassWord.Text); };
            checkBoxUsePW.Enabled = GetEnableEditPassword();
        }

        /// <summary>The stand-in host is a designer, where the login may be edited.</summary>
        protected bool GetEnableEditPassword()
        {
            return true;
        }

        public bool bUsePW
        {
            get { return checkBoxUsePW.Checked; }
            set { checkBoxUsePW.Checked = value; }
        }

        public int nPwMaxLength
        {
            set { textBoxPW.MaxLength = value; }
        }

        /// <summary>The password as typed.</summary>
        public string strRawPassWord
        {
            get { return textBoxPW.Text; }
            set { textBoxPW.Text = value; }
        }

        /// <summary>The box holding the stored form of the typed password.</summary>
        public TextBox ctlEncryptPassWord
        {
            get
            {
                string encoded = Encode(textBoxPW.Text);
                if (textBoxEncryptPassWord.Text != encoded) textBoxEncryptPassWord.Text = encoded;
                return textBoxEncryptPassWord;
            }
        }

        protected virtual bool bEnEditPW
        {
            get { return textBoxPW.Enabled; }
            set { textBoxPW.Enabled = value; }
        }

        protected virtual void checkBoxUsePW_CheckedChanged(object sender, EventArgs e)
        {
            bEnEditPW = checkBoxUsePW.Checked && GetEnableEditPassword();
        }

        private static string Encode(string text)
        {
            return text.Trim().Length == 0 ? " " : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private static string Decode(string stored)
        {
            try
            {
                return stored.Trim().Length == 0 ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(stored));
            }
            catch (FormatException)
            {
                return "";
            }
        }
    }
}
