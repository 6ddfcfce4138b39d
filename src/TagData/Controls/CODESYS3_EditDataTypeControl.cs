/*
 * Gives the data-type editor the CODESYS3 string and array sub-controls by overriding the base
 * factory methods, and passes this control to each as its owner. InitializeComponent creates the
 * components container that Dispose later releases.
 */
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.Def;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.Drivers.CODESYS3.TagData.Controls.DataTypes;

namespace BradeVel.Drivers.CODESYS3.TagData.Controls
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：CODESYS3 用の DataType の EditDataType コントロール
    /// </summary>
    public class CODESYS3_EditDataTypeControl : EditDataTypeControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CODESYS3_EditDataTypeControl()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 文字列コントロール取得ヘルパー
        /// </summary>
        protected override StringDataTypeControl CreateStringDataTypeControl()
        {
            // The base editor calls this to get the string sub-control, so CODESYS3 string editing
            // comes from here.
            return new CODESYS3_StringDataTypeControl(this);
        }

        /// <summary>
        /// 配列コントロール取得ヘルパー
        /// </summary>
        protected override ArrayDataTypeControl CreateArrayDataTypeControl()
        {
            return new CODESYS3_ArrayDataTypeControl(this);
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on the disposing path; the base cleanup runs in both
            // cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
