/*
 * Import form that supplies CODESYS3_TagImportControl through the base factory method, so imports
 * use the CODESYS3 extension and format checks. It creates a components container and releases it
 * in Dispose.
 */
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.Drivers.CODESYS3.TagData.Controls;
using BradeVel.BaseClasses.EditDriver.TagData.Control;

namespace BradeVel.Drivers.CODESYS3.TagData.Form
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：CODESYS3 用の Tag の Import フォーム
    /// </summary>
    public class CODESYS3_TagImportForm : TagImportForm
    {
        private System.ComponentModel.IContainer components;

        public CODESYS3_TagImportForm()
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
        protected override TagImportControl NewTagImportControl()
        {
            // The base form calls this to get the import page it shows.
            return new CODESYS3_TagImportControl();
        }
    }
}
