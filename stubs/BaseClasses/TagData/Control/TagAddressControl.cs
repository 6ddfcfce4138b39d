// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the device address panel of a tag-based PLC: the tags of the tag file that the device's model
// names, with a scope filter and a data type filter; the picked tag is stored as "dev,address".
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode
{
    public class TagAddressControl : DriverControl
    {
        protected ComboBox cmbScope;
        protected ComboBox cmbShowFilter;
        protected Label lblScope;
        protected Label lblShowFilter;
        protected TreeListView TreeListViewObj;
        protected string FilterAll = "(All)";
        protected uint _DriverID;
        protected TagFile _TagFile;
        private string _LastSelectedScope;

        public TagAddressControl(uint DriverID)
        {
            _DriverID = DriverID;
            Size = new Size(560, 360);
            lblScope = new Label { Name = "lblScope", Text = "Scope", Location = new Point(8, 11), Size = new Size(60, 17) };
            cmbScope = new ComboBox { Name = "cmbScope", Location = new Point(72, 8), Size = new Size(200, 22), DropDownStyle = ComboBoxStyle.DropDownList };
            lblShowFilter = new Label { Name = "lblShowFilter", Text = "Data type", Location = new Point(284, 11), Size = new Size(64, 17) };
            cmbShowFilter = new ComboBox { Name = "cmbShowFilter", Location = new Point(352, 8), Size = new Size(200, 22), DropDownStyle = ComboBoxStyle.DropDownList };
            TreeListViewObj = new TreeListView { Name = "TreeListViewObj", Location = new Point(8, 40), Size = new Size(544, 312), MultiSelect = false };
            Controls.AddRange(new System.Windows.Forms.Control[] { lblScope, cmbScope, lblShowFilter, cmbShowFilter, TreeListViewObj });
            cmbScope.SelectedIndexChanged += delegate { _LastSelectedScope = cmbScope.SelectedItem as string; ShowTags(); };
            cmbShowFilter.SelectedIndexChanged += delegate { ShowTags(); };
        }

        protected string LastSelectedScope
        {
            get { return _LastSelectedScope; }
            set { _LastSelectedScope = value; }
        }

        /// <summary>True when the tag file has scopes.</summary>
        protected bool CheckDispScopeControl()
        {
            return _TagFile != null && _TagFile.ScopeInfos.Count > 0;
        }

        /// <summary>Adds the scope names to the scope combo.</summary>
        protected void SetScopeItem()
        {
            foreach (ScopeInfo scope in _TagFile.ScopeInfos) cmbScope.Items.Add(scope.Name);
            ExpandCmbBoxDropDownWidth(cmbScope);
        }

        /// <summary>Widens the drop-down list to its longest item.</summary>
        protected void ExpandCmbBoxDropDownWidth(ComboBox combo)
        {
            int width = combo.Width;
            foreach (object item in combo.Items) width = Math.Max(width, TextRenderer.MeasureText(item.ToString(), combo.Font).Width + 20);
            combo.DropDownWidth = width;
        }

        protected virtual void InitializeScope()
        {
            cmbScope.Items.Clear();
            cmbScope.Items.Add(FilterAll);
            if (CheckDispScopeControl()) SetScopeItem();
            cmbScope.SelectedIndex = 0;
        }

        protected virtual bool GetTreeListViewCommentDisp()
        {
            return true;
        }

        protected virtual void InitializeTreeListView()
        {
            TreeListViewObj.Columns.Clear();
            TreeListViewObj.Columns.Add("Tag", 200);
            TreeListViewObj.Columns.Add("Data type", 150);
            if (GetTreeListViewCommentDisp()) TreeListViewObj.Columns.Add("Comment", 150);
        }

        /// <summary>Loads the tag file of the device's model and the stored tag, or stores the picked tag.</summary>
        public override uint DoDataExchange(bool bSave)
        {
            string key = "dev,address";
            if (bSave)
            {
                if (TreeListViewObj.SelectedItems.Count == 0) return uint.MaxValue;
                m_api[key] = TreeListViewObj.SelectedItems[0].Text;
                return 0;
            }
            DriverTagData tagData = new DriverTagData(_DriverID, true, null);
            byte[] data = TagManager != null ? TagManager.GetTagData(_DriverID) : new byte[0];
            tagData.Load(ref data, 0, (uint)data.Length);
            _TagFile = tagData.GetTagFile(Convert.ToUInt16(m_api["dev,model"]));
            if (_TagFile == null) return uint.MaxValue;

            cmbShowFilter.Items.Clear();
            cmbShowFilter.Items.Add(FilterAll);
            foreach (TagInfo tag in _TagFile.Tags)
            {
                if (!cmbShowFilter.Items.Contains(tag.TypeName)) cmbShowFilter.Items.Add(tag.TypeName);
            }
            cmbShowFilter.SelectedIndex = 0;
            InitializeTreeListView();
            InitializeScope();
            ShowTags();
            string stored = m_api[key] as string;
            foreach (ListViewItem item in TreeListViewObj.Items)
            {
                if (item.Text == stored) item.Selected = true;
            }
            if (m_IsSummary) AddSummary(key, stored ?? "");
            return 0;
        }

        /// <summary>Lists the tags of the chosen scope and data type.</summary>
        private void ShowTags()
        {
            if (_TagFile == null || TreeListViewObj.Columns.Count == 0) return;
            string scope = cmbScope.SelectedItem as string;
            string type = cmbShowFilter.SelectedItem as string;
            TreeListViewObj.Items.Clear();
            foreach (TagInfo tag in _TagFile.Tags)
            {
                if (scope != null && scope != FilterAll && !string.Equals(tag.ScopeName, scope, StringComparison.OrdinalIgnoreCase)) continue;
                if (type != null && type != FilterAll && tag.TypeName != type) continue;
                string name = tag.ScopeName.Length > 0 ? tag.ScopeName + "." + tag.Name : tag.Name;
                TreeListViewObj.Items.Add(new TreeListViewItem(new[] { name, tag.TypeName, "" }) { Tag = tag });
            }
        }
    }
}
