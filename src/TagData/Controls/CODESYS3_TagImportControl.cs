/*
 * Import page for CODESYS3 tag files. Initialize sets the file path and the dialog filter.
 * AnalyzeVender checks the extension and looks for a symbolconfiguration element before handing
 * the file to CODESYS3_Import, which fills the data-type, tag and scope lists. The two completion
 * overrides replace the base dialogs with a warning for fatal error 7 and with a single summary
 * message after import.
 */
using System;
using System.Text;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using System.IO;
using BradeVel.BaseClasses.EditDriver.Def;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver;
using System.Resources;
using System.Reflection;

namespace BradeVel.Drivers.CODESYS3.TagData.Controls
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：CODESYS3 用の Tag の Import コントロール
    /// </summary>
    public class CODESYS3_TagImportControl : TagImportControl
    {
        private System.ComponentModel.IContainer components;

        public CODESYS3_TagImportControl()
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

        #region ダイアログの初期化
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CODESYS3_TagImportControl));
            this._SelectImportFilePanel.SuspendLayout();
            this._FilterOptionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _SelectImportFilePathButton
            // 
            this._SelectImportFilePathButton.Name = "_SelectImportFilePathButton";
            // 
            // _SelectImportFilePath
            // 
            this._SelectImportFilePath.Name = "_SelectImportFilePath";
            // 
            // _SelectImportFilePathTitle
            // 
            this._SelectImportFilePathTitle.Name = "_SelectImportFilePathTitle";
            // 
            // _FilterButton
            // 
            this._FilterButton.Name = "_FilterButton";
            // 
            // _FilterClearButton
            // 
            this._FilterClearButton.Name = "_FilterClearButton";
            // 
            // _UseLogFile
            // 
            this._UseLogFile.Name = "_UseLogFile";
            // 
            // _SelectLogFilePath
            // 
            this._SelectLogFilePath.Name = "_SelectLogFilePath";
            // 
            // _SelectLogFilePathButton
            // 
            this._SelectLogFilePathButton.Name = "_SelectLogFilePathButton";
            // 
            // _SelectImportFilePathDialog
            // 
            this._SelectImportFilePathDialog.Filter = resources.GetString("_SelectImportFilePathDialog.Filter");
            // 
            // _SelectImportFilePanel
            // 
            this._SelectImportFilePanel.Name = "_SelectImportFilePanel";
            // 
            // _FilterOptionPanel
            // 
            this._FilterOptionPanel.Name = "_FilterOptionPanel";
            // 
            // _AnalyzeTagListViewPanel
            // 
            this._AnalyzeTagListViewPanel.Name = "_AnalyzeTagListViewPanel";
            // 
            // CODESYS3_TagImportControl
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "CODESYS3_TagImportControl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this._SelectImportFilePanel.ResumeLayout(false);
            this._FilterOptionPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        public override void Initialize(IDriverProperty dp, IDriverAPIs DrvAPIs, TagFile File, UInt32 MyPlcCode)
        {
            base.Initialize(dp, DrvAPIs, File, MyPlcCode);

            // The path box starts as the dialog's initial directory joined with its file name, set
            // after the base initialization.
            _SelectImportFilePath.Text = System.IO.Path.Combine(
                _SelectImportFilePathDialog.InitialDirectory,
                _SelectImportFilePathDialog.FileName);

            // インポートファイルタイプ
            _SelectImportFilePathDialog.Filter
                = CODESYS3Def.GetString("IMPORT_FILTER_MODEL")
            + "|" + TagDef.GetString("IMPORT_FILTER_MODEL");
        }
        #endregion

        #region 解析制御
        /// <summary>
        /// The base class reads this filter index as a fixed value.
        /// </summary>
        protected override int GetProEXFormatImportFilterIndex
        {
            get
            {
                return 2;
            }
        }
        /// <summary>
        /// 各ベンダー解析処理
        /// </summary>
        /// <param name="progDlg"></param>
        /// <param name="importFileInfo"></param>
        /// <param name="ExportInfo"></param>
        /// <param name="DataTypeList"></param>
        /// <param name="TagList"></param>
        /// <param name="ScopeList"></param>
        /// <param name="AddrInfoList"></param>
        /// <returns></returns>
        protected override ImportLog AnalyzeVender(
            TagDataProgressForm progDlg
            , ImportFileInfo importFileInfo
            , out ExportDriverInfo ExportInfo
            , out System.Collections.ArrayList DataTypeList
            , out System.Collections.ArrayList TagList
            , out System.Collections.ArrayList ScopeList
            , out System.Collections.ArrayList AddrInfoList
        )
        {
            // 値初期化
            ExportInfo = null;
            // The lists start empty so callers get non-null lists even on the early error returns;
            // AddrInfoList stays null.
            DataTypeList = new System.Collections.ArrayList();
            TagList = new System.Collections.ArrayList();
            ScopeList = new System.Collections.ArrayList();
            AddrInfoList = null;

            // 拡張子を確認し、CODESYS3 タグファイルでない場合はエラー
            if (System.IO.Path.GetExtension(importFileInfo.FilePath).ToLower().CompareTo(CODESYS3Def.CODESYS3_TAG_FILE_EXTENSION) != 0)
            {
                // The extension is lower-cased and compared with the CODESYS3 extension; on a
                // mismatch the file is not opened and the log carries fatal error 5.
                return new ImportLog(ImportLog.WorkKind.Analyze, importFileInfo.FilePath)
                {
                    FatalError = 5u,
                };
            }

            // ファイルフォーマット判定
            if (!IsCoDeSys3Format(importFileInfo.FilePath))
            {
                // A file with the right extension but no symbolconfiguration element gives fatal
                // error 6.
                return new ImportLog(ImportLog.WorkKind.Analyze, importFileInfo.FilePath)
                {
                    FatalError = 6u,
                };
            }

            // CODESYS3解析
            CODESYS3_Import import = new CODESYS3_Import(progDlg, importFileInfo.FilePath);
            // The import returns the analysis log and replaces the empty lists with the ones it
            // read.
            return import.ImportTagData(out DataTypeList, out TagList, out ScopeList);
        }
        /// <summary>
        /// 解析完了時の解析ログダイアログの表示を抑制する
        /// </summary>
        protected override void AnalyzeCompleteShowDlg()
        {
            if (_AnalyzeLog == null)
            {
                // Without an analysis log, no dialog is shown.
                return;
            }

            // フォーマットが不正な場合はメッセージ表示
            if (_AnalyzeLog.FatalError == 7u)
            {
                // The warning text comes from the driver's own String resource table in the
                // executing assembly, and the parent form's title is used as the caption.
                string ErrorMessage = new ResourceManager(string.Format("{0}.String", "BradeVel.Drivers.CODESYS3"), Assembly.GetExecutingAssembly())
                    .GetString("FILE_SETTING_MISMATCH");
                MessageBox.Show(FindForm(), ErrorMessage, ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // それ以外は基底クラスを呼び出す
                base.AnalyzeCompleteShowDlg();
            }
        }
        /// <summary>
        /// 取り込み完了時の取り込みログダイアログの表示を抑制する
        /// </summary>
        protected override void ImportCompleteShowDlg()
        {
            // ログ内容によって抑制する
            if (_ImportLog == null || _AnalyzeLog == null)
            {
                // If either log is missing, the base dialog is shown instead.
                base.ImportCompleteShowDlg();
                return;
            }

            // ログファイル出力
            string Filepath = null;
            // Writes the import log and fills Filepath; 0 means it was written, and the result is
            // reported only when the log option is checked.
            UInt32 FileResult = OutputImportLog(ref Filepath);

            // 取り込み完了メッセージ表示
            MessageBoxIcon icon = MessageBoxIcon.Information;
            string MessageText = string.Empty;
            // A clean analysis gives the success text; any fatal code gives that code's error text
            // and a warning icon.
            if (_AnalyzeLog.FatalError == 0u)
            {
                MessageText = TagDef.GetString("XML_INFO_IMPORT_SUCCESS");
            }
            else
            {
                icon = MessageBoxIcon.Warning;
                MessageText = TagDef.GetErrorString(_AnalyzeLog.FatalError, "");
            }
            if (_UseLogFile.Checked)
            {
                if (FileResult == 0u)
                {
                    MessageText += "\n" + TagDef.GetString("MSG_OUT_PUT_LOG_IMPORT");
                }
                else
                {
                    MessageText += "\n" + string.Format(
                        TagDef.GetString("MSG_ERROR_OUT_PUT_LOG")
                        , Filepath);
                }
            }
            MessageBox.Show(FindForm(), MessageText, ParentForm.Text, MessageBoxButtons.OK, icon);
        }
        /// <summary>
        /// Reads elements in order until one is named symbolconfiguration, ignoring case, and skips
        /// each other element to its end. Any exception makes the result false, and the reader is
        /// closed in every case.
        /// </summary>
        public bool IsCoDeSys3Format(string path)
        {
            bool ret = false;
            XmlTagDataReader xmlReader = null;
            try
            {
                xmlReader = new XmlTagDataReader(path);

                while (xmlReader.GetNextElement())
                {
                    string ElementName = xmlReader.Name;
                    // The reader advances past the start tag before the name test, and the name
                    // was saved first because Read moves it on.
                    xmlReader.Read();
                    if (string.Compare("symbolconfiguration", ElementName, true) == 0)
                    {
                        ret = true;
                        break; // exit loop
                    }
                    xmlReader.FindEndElement(ElementName);
                    xmlReader.Read();
                }
            }
            catch
            {
                ret = false;
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }

            return ret;
        }
        #endregion
    }
}
