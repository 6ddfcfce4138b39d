/*
 * Main tag page for CODESYS3: it supplies the CODESYS3 import and data-type edit forms, and it
 * overrides tag deletion and data-type editing. Deleting a tag also tries to remove its data type
 * and scope, and refreshes each list only when that removal returns 0. Editing swaps the selected
 * row in the data-type tree for the edited type while tree events are suspended, then refreshes
 * the filter.
 */
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.Drivers.CODESYS3.TagData.Form;
using BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode;

namespace BradeVel.Drivers.CODESYS3.TagData.Controls
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：CODESYS3 用の TagMainInfo コントロール
    /// </summary>
    public class CODESYS3_TagMainInfoControl : TagMainInfoControl
    {
        private System.ComponentModel.Container components;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CODESYS3_TagMainInfoControl()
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

        #region 画面設定
        /// <summary>
        /// 画面の初期化
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CODESYS3_TagMainInfoControl));
            this._TagDataNamePanel.SuspendLayout();
            this._ButtonSetPanel.SuspendLayout();
            this._MainListGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _FilterUsage
            // 
            resources.ApplyResources(this._FilterUsage, "_FilterUsage");
            // 
            // _FilterDataType
            // 
            resources.ApplyResources(this._FilterDataType, "_FilterDataType");
            // 
            // CODESYS3_TagMainInfoControl
            // 
            this.Name = "CODESYS3_TagMainInfoControl";
            this._TagDataNamePanel.ResumeLayout(false);
            this._TagDataNamePanel.PerformLayout();
            this._ButtonSetPanel.ResumeLayout(false);
            this._MainListGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region タグ情報インポート フォーム
        protected override TagImportForm NewTagImportForm()
        {
            return new CODESYS3_TagImportForm();
        }
        #endregion

        #region タグ情報操作

        protected override bool DeleteTagInfo(TagInfo tagInfo)
        {
            // データ型情報を取り出す
            string DataType = tagInfo.TypeName;
            // The type and scope names are read before the base delete and used after it.
            string ScopeName = tagInfo.ScopeName;

            if (base.DeleteTagInfo(tagInfo))
            {
                // A nonzero result leaves the data-type list as it is.
                if (_TagFile.RemoveDataType(DataType) == 0u)
                {
                    UpdateDataTypeList();
                }
                if (_TagFile.RemoveScopeInfo(ScopeName) == 0u)
                {
                    UpdateScopeList();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 新規作成
        /// </summary>
        /// <returns></returns>
        protected override EditDataTypeForm NewEditDataTypeForm()
        {
            return new CODESYS3_EditDataTypeForm();
        }

        /// <summary>
        /// データ型情報の編集
        /// </summary>
        /// <returns></returns>
        protected override bool EditDataType()
        {
            bool ret = false;

            // データタイプ一覧に選択されたものがなければ編集しない
            SelectedTreeListViewItemCollection seItems = _TagListView.SeletedDataTypeInfo();
            // With nothing selected, no form opens and false is returned.
            if (seItems.Count == 0)
            {
                return ret;
            }

            // 編集対象の選択
            TreeListViewItem seItem = seItems[0];
            // 編集するものを持ってくる
            TagDataType dt = _TagFile.GetDataType(seItem.SubItems[0].ToString());

            // データタイプ定義情報 編集フォーム／フォームファクトリ
            using (EditDataTypeForm edtForm = NewEditDataTypeForm())
            {
                // フォーム上の初期化
                edtForm.Initialize(_TagFile, dt, true);

                // ユーザー 操作
                if (edtForm.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    // 編集後の DataType を取得する
                    TagDataType NewDataType = edtForm.GetTagDataType();
                    TagListViewControl.DelegateGetDataTypeInfo tmpGetDataTypeInfo = new TagListViewControl.DelegateGetDataTypeInfo(GetDataTypeInfo);

                    TreeListView treeView = _TagListView.GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE);
                    // Events stay suspended during the remove, add and select so none fire midway;
                    // the finally block resumes them even if a step throws.
                    treeView.SuspendEvent();
                    try
                    {
                        _TagListView.RemoveDataTypeInfo(dt);
                        // The edited type is added at the end, which is why the last item is
                        // selected next.
                        _TagListView.AddDataTypeInfo(NewDataType, tmpGetDataTypeInfo, true);
                        treeView.SelectedIndices.Clear();
                        if (treeView.Items.Count > 0)
                        {
                            // The last row is selected only if the tree is not empty.
                            treeView.SelectedIndices.Add(treeView.Items.Count - 1);
                            if (treeView.IsSelectFamilyItems)
                            {
                                treeView.SelectFamilyItems();
                            }
                        }
                    }
                    finally
                    {
                        treeView.ResumeEvent();
                    }
                    // The filter is refreshed only after a confirmed edit.
                    ret = true;
                }
            }
            // フィルタの更新
            if(ret) UpdateDataTypeFilter();

            return ret;
        }
        #endregion
    }
}
