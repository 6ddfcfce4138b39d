// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the body of the import dialog: file choice, log file, Analyze and Import.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Form;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control
{
    public class TagImportControl : UserControl
    {
        protected Panel _SelectImportFilePanel;
        protected Panel _FilterOptionPanel;
        protected Panel _AnalyzeTagListViewPanel;
        protected Label _SelectImportFilePathTitle;
        protected TextBox _SelectImportFilePath;
        protected Button _SelectImportFilePathButton;
        protected Button _FilterButton;
        protected Button _FilterClearButton;
        protected CheckBox _UseLogFile;
        protected TextBox _SelectLogFilePath;
        protected Button _SelectLogFilePathButton;
        protected OpenFileDialog _SelectImportFilePathDialog;
        protected Button _AnalyzeButton;
        protected Button _ImportButton;
        protected TagListViewControl _AnalyzeTagListView;
        protected ImportLog _AnalyzeLog;
        protected ImportLog _ImportLog;
        protected TagFile _TagFile;

        private ArrayList _DataTypeList, _TagList, _ScopeList, _AddrInfoList;

        /// <summary>Raised after an import into the tag file.</summary>
        public event EventHandler Imported;

        public TagImportControl()
        {
            _SelectImportFilePathDialog = new OpenFileDialog { CheckFileExists = true };
            _SelectImportFilePanel = new Panel { Location = new Point(8, 8), Size = new Size(624, 30) };
            _SelectImportFilePathTitle = new Label { Text = "File", Location = new Point(0, 6), Size = new Size(80, 17) };
            _SelectImportFilePath = new TextBox { Location = new Point(90, 3), Size = new Size(440, 22) };
            _SelectImportFilePathButton = new Button { Text = "Browse...", Location = new Point(538, 2), Size = new Size(86, 25) };
            _SelectImportFilePanel.Controls.AddRange(new System.Windows.Forms.Control[] { _SelectImportFilePathTitle, _SelectImportFilePath, _SelectImportFilePathButton });

            _FilterOptionPanel = new Panel { Location = new Point(8, 42), Size = new Size(624, 62) };
            _UseLogFile = new CheckBox { Text = "Write log file", Location = new Point(0, 3), Size = new Size(110, 22) };
            _SelectLogFilePath = new TextBox { Location = new Point(116, 3), Size = new Size(414, 22) };
            _SelectLogFilePathButton = new Button { Text = "Browse...", Location = new Point(538, 2), Size = new Size(86, 25) };
            _AnalyzeButton = new Button { Name = "_AnalyzeButton", Text = "Analyze", Location = new Point(0, 34), Size = new Size(86, 25) };
            _ImportButton = new Button { Name = "_ImportButton", Text = "Import", Location = new Point(94, 34), Size = new Size(86, 25), Enabled = false };
            _FilterButton = new Button { Text = "Filter", Visible = false };
            _FilterClearButton = new Button { Text = "Clear filter", Visible = false };
            _FilterOptionPanel.Controls.AddRange(new System.Windows.Forms.Control[] { _UseLogFile, _SelectLogFilePath, _SelectLogFilePathButton, _AnalyzeButton, _ImportButton, _FilterButton, _FilterClearButton });

            _AnalyzeTagListViewPanel = new Panel { Location = new Point(8, 110), Size = new Size(624, 302) };
            _AnalyzeTagListView = new TagListViewControl { Dock = DockStyle.Fill };
            _AnalyzeTagListViewPanel.Controls.Add(_AnalyzeTagListView);
            Controls.AddRange(new System.Windows.Forms.Control[] { _SelectImportFilePanel, _FilterOptionPanel, _AnalyzeTagListViewPanel });

            _SelectImportFilePathButton.Click += delegate
            {
                if (_SelectImportFilePathDialog.ShowDialog(FindForm()) == DialogResult.OK) _SelectImportFilePath.Text = _SelectImportFilePathDialog.FileName;
            };
            _SelectLogFilePathButton.Click += delegate
            {
                using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Log (*.txt)|*.txt" })
                {
                    if (dialog.ShowDialog(FindForm()) == DialogResult.OK) _SelectLogFilePath.Text = dialog.FileName;
                }
            };
            _AnalyzeButton.Click += delegate { Analyze(); };
            _ImportButton.Click += delegate { Import(); };
        }

        public virtual void Initialize(IDriverProperty dp, IDriverAPIs DrvAPIs, TagFile File, UInt32 MyPlcCode)
        {
            _TagFile = File;
            _SelectImportFilePathDialog.InitialDirectory = Environment.CurrentDirectory;
            _SelectImportFilePathDialog.FileName = "";
        }

        /// <summary>The 1-based filter index of the host's own tag format.</summary>
        protected virtual int GetProEXFormatImportFilterIndex
        {
            get { return 1; }
        }

        /// <summary>Analyses the chosen file through the driver and lists what it found.</summary>
        public void Analyze()
        {
            _ImportButton.Enabled = false;
            _ImportLog = null;
            TagDataProgressForm progress = new TagDataProgressForm();
            ExportDriverInfo exportInfo;
            _AnalyzeLog = AnalyzeVender(progress, new ImportFileInfo(_SelectImportFilePath.Text), out exportInfo, out _DataTypeList, out _TagList, out _ScopeList, out _AddrInfoList);
            progress.Dispose();
            foreach (TAGLISTVIEW_PAGE_INFO.KIND kind in Enum.GetValues(typeof(TAGLISTVIEW_PAGE_INFO.KIND))) _AnalyzeTagListView.Clear(kind);
            if (_AnalyzeLog != null && _AnalyzeLog.FatalError == 0)
            {
                foreach (ScopeInfo scope in _ScopeList ?? new ArrayList()) _AnalyzeTagListView.AddRow(TAGLISTVIEW_PAGE_INFO.KIND.SCOPE_PAGE, scope, scope.Name);
                foreach (TagInfo tag in _TagList ?? new ArrayList()) _AnalyzeTagListView.AddRow(TAGLISTVIEW_PAGE_INFO.KIND.TAG_PAGE, tag, tag.Name, tag.TypeName, tag.ScopeName, "");
                foreach (TagDataType type in _DataTypeList ?? new ArrayList()) _AnalyzeTagListView.AddRow(TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE, type, type.Name, ((TagDataType.TypeID)type.Type).ToString(), "");
                _ImportButton.Enabled = true;
            }
            AnalyzeCompleteShowDlg();
        }

        /// <summary>Imports the analysed lists into the tag file.</summary>
        public void Import()
        {
            if (_AnalyzeLog == null || _AnalyzeLog.FatalError != 0) return;
            _ImportLog = _TagFile.Import(_SelectImportFilePath.Text, _DataTypeList, _TagList, _ScopeList, _AddrInfoList, OverWriteMode.Skip);
            _ImportButton.Enabled = false;
            ImportCompleteShowDlg();
            if (Imported != null) Imported(this, EventArgs.Empty);
        }

        protected virtual ImportLog AnalyzeVender(TagDataProgressForm progDlg, ImportFileInfo importFileInfo, out ExportDriverInfo ExportInfo, out ArrayList DataTypeList, out ArrayList TagList, out ArrayList ScopeList, out ArrayList AddrInfoList)
        {
            ExportInfo = null;
            DataTypeList = TagList = ScopeList = AddrInfoList = null;
            return new ImportLog(ImportLog.WorkKind.Analyze, importFileInfo.FilePath) { FatalError = (uint)TagDef.UINT_ERROR_CODE.ERR_FILE_FORMAT };
        }

        protected virtual void AnalyzeCompleteShowDlg()
        {
            ShowLog(_AnalyzeLog);
        }

        protected virtual void ImportCompleteShowDlg()
        {
            ShowLog(_ImportLog);
        }

        private void ShowLog(ImportLog log)
        {
            if (log == null) return;
            string text = log.FatalError != 0 ? TagDef.GetErrorString(log.FatalError, "") : log.ToString();
            MessageBox.Show(FindForm(), text, ParentForm != null ? ParentForm.Text : "", MessageBoxButtons.OK, log.FatalError != 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
        }

        /// <summary>Writes both logs to the log file path when the log file is in use; 0 when written.</summary>
        protected uint OutputImportLog(ref string filePath)
        {
            filePath = _SelectLogFilePath.Text;
            if (!_UseLogFile.Checked) return 0u;
            try
            {
                File.WriteAllText(filePath, (_AnalyzeLog != null ? _AnalyzeLog.ToString() : "") + (_ImportLog != null ? _ImportLog.ToString() : ""));
                return 0u;
            }
            catch (Exception)
            {
                return 1u;
            }
        }
    }
}
