// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the body of the tag main info dialog: the tag file's name, its scopes, tags and data types,
// with Import, Delete and Edit Data Type.
using System;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control
{
    public class TagMainInfoControl : UserControl
    {
        private const string FilterAll = "(All)";

        protected Panel _TagDataNamePanel;
        protected Panel _ButtonSetPanel;
        protected GroupBox _MainListGroup;
        protected ComboBox _FilterUsage;
        protected ComboBox _FilterDataType;
        protected TextBox _TagDataName;
        protected Button _ImportButton;
        protected Button _DeleteButton;
        protected Button _EditDataTypeButton;
        protected TagFile _TagFile;
        protected TagListViewControl _TagListView;
        protected IDriverProperty _DrvProp;
        protected DriverTagData _DrvTagData;

        public TagMainInfoControl()
        {
            Size = new Size(640, 440);
            _TagDataNamePanel = new Panel { Name = "_TagDataNamePanel", Location = new Point(8, 8), Size = new Size(624, 30) };
            _TagDataNamePanel.Controls.Add(new Label { Text = "Name", Location = new Point(0, 6), Size = new Size(80, 17) });
            _TagDataName = new TextBox { Name = "_TagDataName", Location = new Point(90, 3), Size = new Size(300, 22) };
            _TagDataNamePanel.Controls.Add(_TagDataName);

            _ButtonSetPanel = new Panel { Name = "_ButtonSetPanel", Location = new Point(8, 402), Size = new Size(624, 30) };
            _ImportButton = new Button { Name = "_ImportButton", Text = "Import...", Location = new Point(0, 2), Size = new Size(110, 25) };
            _DeleteButton = new Button { Name = "_DeleteButton", Text = "Delete tag", Location = new Point(118, 2), Size = new Size(110, 25) };
            _EditDataTypeButton = new Button { Name = "_EditDataTypeButton", Text = "Edit data type...", Location = new Point(236, 2), Size = new Size(130, 25) };
            _ButtonSetPanel.Controls.AddRange(new System.Windows.Forms.Control[] { _ImportButton, _DeleteButton, _EditDataTypeButton });

            _MainListGroup = new GroupBox { Name = "_MainListGroup", Text = "Contents", Location = new Point(8, 44), Size = new Size(624, 352) };
            _MainListGroup.Controls.Add(new Label { Text = "Data types", Location = new Point(10, 21), Size = new Size(75, 17) });
            _FilterUsage = new ComboBox { Name = "_FilterUsage", DropDownStyle = ComboBoxStyle.DropDownList };
            _FilterUsage.Items.AddRange(new object[] { FilterAll, "Used", "Unused" });
            _FilterUsage.SelectedIndex = 0;
            _MainListGroup.Controls.Add(new Label { Text = "Tags of type", Location = new Point(250, 21), Size = new Size(75, 17) });
            _FilterDataType = new ComboBox { Name = "_FilterDataType", DropDownStyle = ComboBoxStyle.DropDownList };
            _FilterDataType.Items.Add(FilterAll);
            _FilterDataType.SelectedIndex = 0;
            _TagListView = new TagListViewControl { Name = "_TagListView", Location = new Point(8, 50), Size = new Size(608, 294) };
            _MainListGroup.Controls.AddRange(new System.Windows.Forms.Control[] { _FilterUsage, _FilterDataType, _TagListView });
            Controls.AddRange(new System.Windows.Forms.Control[] { _TagDataNamePanel, _MainListGroup, _ButtonSetPanel });

            _FilterUsage.SelectedIndexChanged += delegate { UpdateDataTypeList(); };
            _FilterDataType.SelectedIndexChanged += delegate { UpdateTagList(); };
            _ImportButton.Click += delegate { ImportTagInfo(); };
            _DeleteButton.Click += delegate { DeleteSelectedTags(); };
            _EditDataTypeButton.Click += delegate { EditDataType(); };
        }

        public TagListViewControl TagListView
        {
            get { return _TagListView; }
        }

        public void Initialize(IDriverProperty dp, DriverTagData drvTagData, TagFile file)
        {
            _DrvProp = dp;
            _DrvTagData = drvTagData;
            _TagFile = file;
            if (file.parent == null) file.parent = drvTagData;
            _TagDataName.Text = file.Name;
            UpdateAll();
        }

        /// <summary>Takes the name box into the tag file; false when it is empty.</summary>
        public bool ApplyName()
        {
            if (_TagDataName.Text.Trim().Length == 0) return false;
            _TagFile.Name = _TagDataName.Text.Trim();
            return true;
        }

        protected void UpdateAll()
        {
            UpdateScopeList();
            UpdateDataTypeList();
            UpdateDataTypeFilter();
        }

        protected void UpdateScopeList()
        {
            _TagListView.Clear(TAGLISTVIEW_PAGE_INFO.KIND.SCOPE_PAGE);
            foreach (ScopeInfo scope in _TagFile.ScopeInfos) _TagListView.AddRow(TAGLISTVIEW_PAGE_INFO.KIND.SCOPE_PAGE, scope, scope.Name);
        }

        protected void UpdateTagList()
        {
            string type = _FilterDataType.SelectedItem as string;
            _TagListView.Clear(TAGLISTVIEW_PAGE_INFO.KIND.TAG_PAGE);
            foreach (TagInfo tag in _TagFile.Tags)
            {
                if (type != null && type != FilterAll && !string.Equals(tag.TypeName, type, StringComparison.OrdinalIgnoreCase)) continue;
                _TagListView.AddRow(TAGLISTVIEW_PAGE_INFO.KIND.TAG_PAGE, tag, tag.Name, tag.TypeName, tag.ScopeName, AccessText(tag.Info2));
            }
        }

        /// <summary>Lists the data types, all or only those that tags use or don't use.</summary>
        protected void UpdateDataTypeList()
        {
            _TagListView.Clear(TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE);
            TagListViewControl.DelegateGetDataTypeInfo getInfo = GetDataTypeInfo;
            foreach (TagDataType dataType in SortedDataTypes())
            {
                bool used = IsUsed(dataType.Name);
                if ((_FilterUsage.SelectedIndex == 1 && !used) || (_FilterUsage.SelectedIndex == 2 && used)) continue;
                _TagListView.AddDataTypeInfo(dataType, getInfo, true);
            }
        }

        /// <summary>Refills the data type filter of the tag list with the file's type names.</summary>
        protected void UpdateDataTypeFilter()
        {
            string selected = _FilterDataType.SelectedItem as string;
            _FilterDataType.Items.Clear();
            _FilterDataType.Items.Add(FilterAll);
            foreach (TagDataType dataType in SortedDataTypes()) _FilterDataType.Items.Add(dataType.Name);
            int index = selected != null ? _FilterDataType.Items.IndexOf(selected) : 0;
            _FilterDataType.SelectedIndex = index >= 0 ? index : 0;
            UpdateTagList();
        }

        private System.Collections.ArrayList SortedDataTypes()
        {
            System.Collections.ArrayList names = new System.Collections.ArrayList(_TagFile.DataTypes.Keys);
            names.Sort(StringComparer.OrdinalIgnoreCase);
            System.Collections.ArrayList types = new System.Collections.ArrayList();
            foreach (string name in names) types.Add(_TagFile.DataTypes[name]);
            return types;
        }

        private bool IsUsed(string typeName)
        {
            foreach (TagInfo tag in _TagFile.Tags)
            {
                if (string.Equals(tag.TypeName, typeName, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        private static string AccessText(ushort info2)
        {
            switch (info2 & 0xC0)
            {
                case 0x40: return "Read";
                case 0x80: return "Write";
                case 0xC0: return "None";
            }
            return "Read/Write";
        }

        /// <summary>The columns of a data type row: name, kind and details.</summary>
        protected string[] GetDataTypeInfo(TagDataType dataType)
        {
            string kind = ((TagDataType.TypeID)dataType.Type).ToString();
            string details = "";
            ArrayInfo array = dataType.SubInfo as ArrayInfo;
            SubRangeInfo range = dataType.SubInfo as SubRangeInfo;
            if (array != null)
            {
                foreach (ArrayInfo.DimensionInfo dim in array.DimensionList) details += (details.Length > 0 ? "," : "") + dim.LowerBound + ".." + dim.UpperBound;
                details = "[" + details + "] OF " + array.BaseTypeName;
            }
            else if (range != null)
            {
                details = range.BaseTypeName + " (" + range.LowRange + ".." + range.HighRange + ")";
            }
            else if (dataType.MemberList != null)
            {
                details = dataType.MemberList.Count + " members";
            }
            else if (dataType.Type == (uint)TagDataType.TypeID.STRING)
            {
                details = (dataType.DataSize / 8) + " characters";
            }
            else if (dataType.SubInfo != null)
            {
                details = dataType.SubInfo.BaseTypeName;
            }
            return new[] { dataType.Name, kind, details };
        }

        protected virtual Form.TagImportForm NewTagImportForm()
        {
            return new Form.TagImportForm();
        }

        /// <summary>Opens the import dialog on the tag file and shows what it imported.</summary>
        protected void ImportTagInfo()
        {
            using (Form.TagImportForm f = NewTagImportForm())
            {
                f.Initialize(_DrvProp, null, _TagFile, 0);
                f.ShowDialog(FindForm());
            }
            UpdateAll();
        }

        protected void DeleteSelectedTags()
        {
            TreeListView view = _TagListView.GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND.TAG_PAGE);
            foreach (ListViewItem item in new System.Collections.ArrayList(view.SelectedItems))
            {
                DeleteTagInfo((TagInfo)item.Tag);
            }
        }

        /// <summary>Removes the tag from the tag file and from the tag list.</summary>
        protected virtual bool DeleteTagInfo(TagInfo tagInfo)
        {
            if (!_TagFile.RemoveTagInfo(tagInfo)) return false;
            UpdateTagList();
            return true;
        }

        protected virtual Form.EditDataTypeForm NewEditDataTypeForm()
        {
            return new Form.EditDataTypeForm();
        }

        /// <summary>Edits the first selected data type and puts the edited type in the list.</summary>
        protected virtual bool EditDataType()
        {
            SelectedTreeListViewItemCollection items = _TagListView.SeletedDataTypeInfo();
            if (items.Count == 0) return false;
            TagDataType dataType = _TagFile.GetDataType(items[0].SubItems[0].ToString());
            using (Form.EditDataTypeForm f = NewEditDataTypeForm())
            {
                f.Initialize(_TagFile, dataType, true);
                if (f.ShowDialog(FindForm()) != DialogResult.OK) return false;
                _TagListView.RemoveDataTypeInfo(dataType);
                _TagListView.AddDataTypeInfo(f.GetTagDataType(), GetDataTypeInfo, true);
            }
            UpdateDataTypeFilter();
            return true;
        }
    }
}
