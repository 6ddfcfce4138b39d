/*
 * Main tag form that supplies CODESYS3_TagMainInfoControl through the base factory, so its page
 * uses the CODESYS3 import, edit and delete behaviour. It creates a components container and
 * releases it in Dispose.
 */
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.Drivers.CODESYS3.TagData.Controls;

namespace BradeVel.Drivers.CODESYS3.TagData.Form
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：CODESYS3 用の TagMainInfo フォーム
    /// </summary>
    public class CODESYS3_TagMainInfoForm : TagMainInfoForm
    {
        private System.ComponentModel.IContainer components;

        public CODESYS3_TagMainInfoForm()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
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
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// 新規作成
        /// </summary>
        /// <returns></returns>
        protected override TagMainInfoControl NewTagMainInfoControl()
        {
            // The base form calls this to build its page, which is how the CODESYS3 import and
            // edit forms are reached.
            return new CODESYS3_TagMainInfoControl();
        }
    }
}
