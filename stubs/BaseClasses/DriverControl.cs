// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the base of every settings panel, moving values between its controls and the settings store.
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver
{
    public enum enMode
    {
        ACTOR,
        REACTOR
    }

    public class DriverControl : UserControl, IDriverControl
    {
        public IDriverAPIs m_api;
        /// <summary>Setting key to the title shown for it in the summary.</summary>
        protected Hashtable m_TitleTbl = new Hashtable();
        /// <summary>True while GetSummary loads the panel.</summary>
        protected bool m_IsSummary;
        private StringBuilder _Summary = new StringBuilder();

        public DriverControl()
        {
        }

        public string Group { get; set; }

        public TagManager TagManager { get; set; }

        public IDriverAPIs DriverAPIs
        {
            set { m_api = value; }
        }

        /// <summary>
        /// Loads the stored values and lists, one line each, the title and the shown value of
        /// every key that has a title.
        /// </summary>
        public object GetSummary()
        {
            _Summary = new StringBuilder();
            m_IsSummary = true;
            try
            {
                DoDataExchange(false);
            }
            finally
            {
                m_IsSummary = false;
            }
            return _Summary.ToString();
        }

        /// <summary>Adds one summary line; the key is looked up in the title table.</summary>
        protected void AddSummary(string key, string text)
        {
            string title = (key != null ? m_TitleTbl[key] as string : null) ?? key;
            _Summary.AppendFormat("{0}: {1}", title, text).AppendLine();
        }

        private void AddSummaryIfTitled(string key, string text)
        {
            if (m_IsSummary && m_TitleTbl.ContainsKey(key))
            {
                AddSummary(key, text);
            }
        }

        public virtual uint DoDataExchange(bool bSave)
        {
            return 0;
        }

        public virtual bool NeedObtainAddressName()
        {
            return false;
        }

        public virtual uint NotifyUsingAddressName(string plcName, AddressInformation[] informations)
        {
            return 0;
        }

        /// <summary>
        /// Puts the panel's settings back to the host's defaults for this driver and reloads the
        /// panel; returns 0 when done.
        /// </summary>
        protected uint SetDefaultValue(bool bLoad)
        {
            DriverSettings settings = m_api as DriverSettings;
            if (settings == null) return uint.MaxValue;
            foreach (string key in m_TitleTbl.Keys)
            {
                settings.ResetToDefaults(key.Substring(0, key.IndexOf(',') + 1));
                break;
            }
            return bLoad ? DoDataExchange(false) : 0;
        }

        /// <summary>Text of a TextBox, NumericUpDown or IPControl.</summary>
        protected void DDX_Text(bool bSave, Control ctl, string key)
        {
            NumericUpDown upDown = ctl as NumericUpDown;
            if (bSave)
            {
                m_api[key] = upDown != null ? upDown.Value.ToString() : ctl.Text;
                return;
            }
            object value = m_api[key];
            if (value != null)
            {
                decimal number;
                if (upDown == null)
                {
                    ctl.Text = value.ToString();
                }
                else if (decimal.TryParse(value.ToString(), out number))
                {
                    upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, number));
                }
            }
            TextBox textBox = ctl as TextBox;
            if (textBox == null || (!textBox.UseSystemPasswordChar && textBox.PasswordChar == '\0'))
            {
                AddSummaryIfTitled(key, upDown != null ? upDown.Value.ToString() : ctl.Text);
            }
        }

        /// <summary>A check box stored as "1" or "0".</summary>
        protected void DDX_Check(bool bSave, CheckBox ctl, string key)
        {
            if (bSave)
            {
                m_api[key] = ctl.Checked ? "1" : "0";
                return;
            }
            object value = m_api[key];
            if (value != null)
            {
                ctl.Checked = value.ToString().Trim() == "1";
            }
            AddSummaryIfTitled(key, ctl.Checked ? "Yes" : "No");
        }

        /// <summary>The stored value's position in the value list selects the combo item.</summary>
        protected void DDX_Combo(bool bSave, ComboBox ctl, string key, string[] values)
        {
            if (bSave)
            {
                if (ctl.SelectedIndex >= 0 && ctl.SelectedIndex < values.Length)
                {
                    m_api[key] = values[ctl.SelectedIndex];
                }
                return;
            }
            object value = m_api[key];
            if (value != null)
            {
                int index = Array.IndexOf(values, value.ToString());
                if (index >= 0 && index < ctl.Items.Count)
                {
                    ctl.SelectedIndex = index;
                }
            }
            AddSummaryIfTitled(key, ctl.Text);
        }

        /// <summary>Finds a control by name among all nested controls; null when there is none.</summary>
        protected Control ControlGet(string name)
        {
            Control[] found = Controls.Find(name, true);
            return found.Length > 0 ? found[0] : null;
        }

        protected void ControlEnable(string name, bool enable)
        {
            Control ctl = ControlGet(name);
            if (ctl != null) ctl.Enabled = enable;
        }
    }
}
