/*
 * Tag-file selection control for this driver. The New button creates a tag file, edits it in the
 * driver's own main-info dialog and, once accepted, registers it and adds its name to the list. It
 * also answers whether the currently selected tag file uses a system device. It does this by
 * checking its 16-bit tag list and then walking the data types of its user-defined tags, recursing
 * into nested structures.
 */
using System;


using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Form;

namespace BradeVel.Drivers.CODESYS3
{
    public class CODESYS3_SelectTagControl : SelectTagControl
    {
        private System.ComponentModel.IContainer components;

        public CODESYS3_SelectTagControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CODESYS3_SelectTagControl));
            this._TagDataGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _SelectedTagDataList
            // 
            resources.ApplyResources(this._SelectedTagDataList, "_SelectedTagDataList");
            // 
            // _NewButton
            // 
            resources.ApplyResources(this._NewButton, "_NewButton");
            // 
            // _EditButton
            // 
            resources.ApplyResources(this._EditButton, "_EditButton");
            // 
            // _TagDataGroupBox
            // 
            resources.ApplyResources(this._TagDataGroupBox, "_TagDataGroupBox");
            // 
            // CODESYS3_SelectTagControl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "CODESYS3_SelectTagControl";
            this._TagDataGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        protected override TagMainInfoForm NewTagMainInfoForm()
        {
            // The base class calls this factory, so this is where the driver-specific dialog is
            // supplied.
            return new TagData.Form.CODESYS3_TagMainInfoForm();
        }

        protected override void NewClick(object sender, EventArgs e)
        {
            // Listeners are notified before any tag file is created, even if the dialog is later
            // cancelled.
            if (this._NewClicked != null)
            {
                this._NewClicked(sender, e);
            }

            // The helper must return this driver's tag-file type, because it is cast to that type
            // below to set the initial mode; any other type would throw there.
            TagFile TagFile = this._DrvTagData.NewTagFileHelper();
            TagFile.Model = _NewModel;                // 個別データのタグファイルのみモデルコード
            TagFile.Name  = this.CreateNewTagDataName(); // タグファイル名を付与

            // 新規作成時、対象モードを設定する
            ((TagData.CODESYS3_TagFile)TagFile).CODESYS3_SetInitModel(this._InitModel);

            using (TagMainInfoForm f = this.NewTagMainInfoForm())
            {
                f.Initialize(this._DrvProp, this._DrvTagData, TagFile);
                // Cancelling the dialog leaves the list and the driver tag data unchanged.
                if (f.ShowDialog(this.FindForm()) == System.Windows.Forms.DialogResult.OK)
                {
                    // タグファイルを設定する
                    if (!this._DrvTagData.SetTagFile(TagFile))
                    {
                        // If the driver tag data refuses the file, nothing is added to the list
                        // and the button states are left as they were.
                        return;
                    }

                    // ListBox にエントリを追加する
                    this._SelectedTagDataList.Items.Add(TagFile.Name);
                    this._SelectedTagDataList.Enabled = true;
                    this._EditButton.Enabled  = true;
                    // 選択状態にする
                    this._SelectedTagDataList.SelectedItem = TagFile.Name;
                    // 追加したデータ名を追加した機種に覚えさせておく
                    TagDataChageStatus.AddNewAddedData(TagFile.Model);
                    // 上限数に達すると New ボタンを禁止状態にする
                    if (this._MaxTagCount <= this._DrvTagData.TagFiles.Count)
                    {
                        // Once the registered tag files reach the limit (e.g. a limit of 4 with 4
                        // files), New is disabled while Edit stays enabled.
                        this._NewButton.Enabled = false;
                    }

                    // リストの横幅を調整する
                    this.ExpandWidth();
                }
            }
        }

        /// <summary>
        /// 選択中の TagData をもとに
        /// システムデバイスを使っているか確認する
        /// </summary>
        /// <returns>システムデバイスを使っている場合は true</returns>
        /// <returns>システムデバイスを使っていない場合は false</returns>
        public bool DoesSystemDeviceExist()
        {
            // Any failure, such as no tag file found for the selected text, is treated as using a
            // system device, so the answer errs toward true.
            try
            {
                TagFile TagFile = this.GetTagFile(this._SelectedTagDataList.Text);
                // Any 16-bit tag counts as system-device use without inspecting data types.
                if (TagFile.Tag16BitType.Count != 0)
                {
                    return true;
                }
                for (int Index = 0; Index < TagFile.TagUdefType.Count; Index++)
                {
                    TagInfo TagInfo = (TagInfo)TagFile.TagUdefType[Index];
                    // A type name missing from DataTypes yields null, which the helper treats as
                    // no system device.
                    TagDataType TagDataType = (TagDataType)TagFile.DataTypes[TagInfo.TypeName];
                    if (DoesSystemDeviceExistInDataType(TagFile, TagDataType))
                    {
                        return true;
                    }
                }
                
                return false;
            }
            catch
            {
                // 例外時はシステムデバイスを使っているものとみなす
                return true;
            }
        }

        /// <summary>
        /// TagData をもとに
        /// データ型を解析しシステムデバイスを使っているか確認する
        /// </summary>
        /// <param name="File">Tag File  (TagData)</param>
        /// <param name="DataType">データ型  (TagData)</param>
        /// <returns>システムデバイスを使っている場合は true</returns>
        /// <returns>システムデバイスを使っていない場合は false</returns>
        public bool DoesSystemDeviceExistInDataType(TagFile File, TagDataType DataType)
        {
            // 誤って DataType = Null を渡されたとき回避しておく
            if (File == null || DataType == null)
            {
                // A null input, including a type name not found during recursion, counts as no
                // system device.
                return false;
            }

            // 構造体かどうか解析する
            if (DataType.MemberList != null)
            {
                for (int Index = 0; Index < DataType.MemberList.Count; Index++)
                {
                    TagInfo TagInfo = (TagInfo)DataType.MemberList[Index];
                    // Member types of 41 and above are looked up by name in the file's DataTypes
                    // and searched recursively, while types 8, 9 and 10 count directly as system
                    // devices. For example, a member of type 45 whose structure holds a member of
                    // type 9 makes the result true.
                    if (TagInfo.Type >= 41)
                    {
                        // 構造体配列の可能性もあり繰り返し
                        if (DoesSystemDeviceExistInDataType(File, (TagDataType)File.DataTypes[TagInfo.TypeName]))
                        {
                            return true;
                        }
                    }
                    else if (TagInfo.Type == 8 || TagInfo.Type == 10 || TagInfo.Type == 9)
                    {
                        // システムデバイス
                        return true;
                    }
                }
            }
            else if (DataType.SubInfo != null)
            {
                // 配列であれば、DataType から解析する
                if (DataType.BaseType == 8 || DataType.BaseType == 10 || DataType.BaseType == 9)
                {
                    // A type with SubInfo but no member list is checked only by its base type
                    // against the same three values; its elements are not searched further.
                    return true;
                }
            }
            return false;
        }
    }
}
