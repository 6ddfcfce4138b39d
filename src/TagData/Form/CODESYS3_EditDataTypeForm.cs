/*
 * Edit form for data types that plugs in CODESYS3_EditDataTypeControl through the base factory
 * method, so string and array editing use the CODESYS3 sub-controls. Its components container is
 * created in InitializeComponent and released in Dispose.
 */
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using System.IO;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.Drivers.CODESYS3.TagData.Controls;

namespace BradeVel.Drivers.CODESYS3.TagData.Form
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：CODESYS3 用の Tag の EditDataType フォーム
    /// </summary>
    public class CODESYS3_EditDataTypeForm : EditDataTypeForm
    {
        private System.ComponentModel.IContainer components;

        public CODESYS3_EditDataTypeForm()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// インスタンスの新規作成
        /// </summary>
        /// <returns></returns>
        protected override EditDataTypeControl NewEditDataTypeControl()
        {
            // The base form calls this to build its editor, which is how the CODESYS3 sub-controls
            // are reached.
            return new CODESYS3_EditDataTypeControl();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only when disposing; base cleanup always follows.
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
