/*
 * Adapts the shared LAN port panel for this driver. The constructor disables UDP, automatic
 * allocation, own port, timeout, retry, transmit wait and the default button, and sets the TCP
 * mode to ACTOR. DoDataExchange still moves those values between the controls and the "[lan]"
 * keys.
 */
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;

namespace BradeVel.Drivers.CODESYS3 
{
    public class PortLANControl : BradeVel.BaseClasses.EditDriver.PortLANControl
    {
        private System.ComponentModel.IContainer components;

        public PortLANControl()
        {
            InitializeComponent();

            ControlEnable("rdUDP", false);       // UDP通信はサポートしません。
            TcpMode = enMode.ACTOR;             // TCP通信は常にサーバー
            ((CheckBox)ControlGet("chAutoAlloc")).Enabled = false;    // 使用不変、使用不可

            // 自局ポート番号の範囲
            NumericUpDown udMyPortNo = (NumericUpDown)ControlGet("udMyPort");
            // The same 1024 to 65535 range is checked by DoDataExchange before the port is saved.
            udMyPortNo.Minimum = 1024M;
            udMyPortNo.Maximum = 65535M;
            udMyPortNo.Enabled = false;     // 非利用
            ((NumericUpDown)ControlGet("udTimeout")).Enabled = false;        // 制御元とは関係なし
            ((NumericUpDown)ControlGet("udRetry")).Enabled = false;          // 制御元とは関係なし
            ((NumericUpDown)ControlGet("udTxWait")).Enabled = false;         // 制御元とは関係なし
            ((Button)ControlGet("bnDefault")).Enabled = false;               // このドライバでは非サポート
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PortLANControl));
            this.SuspendLayout();
            // 
            // PortLANControl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "PortLANControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each numeric value is always loaded but saved only within its range: timeout 1 to 127,
        /// retry and transmit wait 0 to 255, own port 1024 to 65535. An out-of-range value leaves
        /// the stored value unchanged, and the method always returns 0, so no input is rejected.
        /// </summary>
        public override uint DoDataExchange(bool bSave)
        {
            NumericUpDown udTimeout = (NumericUpDown)ControlGet("udTimeout");
            if ((bSave == false) || (udTimeout.Value >= 1M && udTimeout.Value <= 127M))
            {
                DDX_Text(bSave, udTimeout, string.Format("[lan],{0}", "timeout"));
            }
            NumericUpDown udRetry = (NumericUpDown)ControlGet("udRetry");
            if ((bSave == false) || (udRetry.Value >= 0M && udRetry.Value <= 255M))
            {
                DDX_Text(bSave, udRetry, string.Format("[lan],{0}", "retry"));
            }
            NumericUpDown udTxWait = (NumericUpDown)ControlGet("udTxWait");
            if ((bSave == false) || (udTxWait.Value >= 0M && udTxWait.Value <= 255M))
            {
                DDX_Text(bSave, udTxWait, string.Format("[lan],{0}", "txwait"));
            }
            NumericUpDown udMyPort = (NumericUpDown)ControlGet("udMyPort");
            if ((bSave == false) || (udMyPort.Value >= 1024M && udMyPort.Value <= 65535M))
            {
                DDX_Text(bSave, udMyPort, string.Format("[lan],{0}", "myport"));
            }
            DDX_Check(bSave, (CheckBox)ControlGet("chAutoAlloc"), string.Format("[lan],{0}", "portauto"));

            return 0;
        }
    }
}
