// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the list views of the tag data editor and the tag list of the device address panel.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode
{
    /// <summary>A details list view whose selection events can be held back.</summary>
    public class TreeListView : ListView
    {
        private int _Suspended;

        public TreeListView()
        {
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
        }

        public void SuspendEvent()
        {
            _Suspended++;
            BeginUpdate();
        }

        public void ResumeEvent()
        {
            _Suspended--;
            EndUpdate();
        }

        /// <summary>
        /// True when selecting a row should select its child rows too. The stand-in's rows are
        /// flat (no row has child rows), so there is never a family to select.
        /// </summary>
        public bool IsSelectFamilyItems
        {
            get { return false; }
        }

        public void SelectFamilyItems()
        {
        }

        public void UpdateView()
        {
            Invalidate();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (_Suspended == 0) base.OnSelectedIndexChanged(e);
        }
    }

    /// <summary>A row whose sub-items print as their text.</summary>
    public class TreeListViewItem : ListViewItem
    {
        private class TextSubItem : ListViewSubItem
        {
            public TextSubItem(ListViewItem owner, string text) : base(owner, text)
            {
            }

            public override string ToString()
            {
                return Text;
            }
        }

        public TreeListViewItem(string[] columns)
        {
            SubItems[0] = new TextSubItem(this, columns.Length > 0 ? columns[0] : "");
            for (int i = 1; i < columns.Length; i++) SubItems.Add(new TextSubItem(this, columns[i]));
        }
    }

    public class SelectedTreeListViewItemCollection
    {
        private readonly ArrayList _Items = new ArrayList();

        public SelectedTreeListViewItemCollection(ListView view)
        {
            foreach (ListViewItem item in view.SelectedItems) _Items.Add(item);
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        public TreeListViewItem this[int index]
        {
            get { return (TreeListViewItem)_Items[index]; }
        }
    }
}

namespace BradeVel.BaseClasses.EditDriver.TagData.Control
{
    using BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode;

    public class TAGLISTVIEW_PAGE_INFO
    {
        public enum KIND
        {
            SCOPE_PAGE,
            TAG_PAGE,
            DATATYPE_PAGE
        }
    }

    /// <summary>Scopes, tags and data types of a tag file, a page each.</summary>
    public class TagListViewControl : UserControl
    {
        public delegate string[] DelegateGetDataTypeInfo(TagDataType dataType);

        private readonly TabControl _Pages = new TabControl { Dock = DockStyle.Fill };
        private readonly TreeListView[] _Views = new TreeListView[3];

        public TagListViewControl()
        {
            string[][] columns =
            {
                new[] { "Scope" },
                new[] { "Tag", "Data type", "Scope", "Access" },
                new[] { "Data type", "Kind", "Details" },
            };
            string[] titles = { "Scopes", "Tags", "Data types" };
            for (int i = 0; i < 3; i++)
            {
                _Views[i] = new TreeListView { Dock = DockStyle.Fill, Name = titles[i] };
                foreach (string column in columns[i]) _Views[i].Columns.Add(column, 150);
                TabPage page = new TabPage(titles[i]);
                page.Controls.Add(_Views[i]);
                _Pages.TabPages.Add(page);
            }
            Controls.Add(_Pages);
        }

        public TreeListView GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND kind)
        {
            return _Views[(int)kind];
        }

        public void SelectPage(TAGLISTVIEW_PAGE_INFO.KIND kind)
        {
            _Pages.SelectedIndex = (int)kind;
        }

        public SelectedTreeListViewItemCollection SeletedDataTypeInfo()
        {
            return new SelectedTreeListViewItemCollection(GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE));
        }

        public void Clear(TAGLISTVIEW_PAGE_INFO.KIND kind)
        {
            GetTreeListView(kind).Items.Clear();
        }

        public void AddRow(TAGLISTVIEW_PAGE_INFO.KIND kind, object tag, params string[] columns)
        {
            GetTreeListView(kind).Items.Add(new TreeListViewItem(columns) { Tag = tag });
        }

        public void RemoveDataTypeInfo(TagDataType dataType)
        {
            TreeListView view = GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE);
            foreach (ListViewItem item in view.Items)
            {
                if (item.Tag == dataType)
                {
                    view.Items.Remove(item);
                    return;
                }
            }
        }

        public void AddDataTypeInfo(TagDataType dataType, DelegateGetDataTypeInfo getInfo, bool isVisible)
        {
            AddRow(TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE, dataType, getInfo(dataType));
        }
    }
}
