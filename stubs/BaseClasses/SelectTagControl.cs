// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the tag data selector of a node panel (list of tag files, New, Edit, use check box).
using System;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Form;

namespace BradeVel.BaseClasses.EditDriver
{
    public class SelectTagControl : UserControl
    {
        protected GroupBox _TagDataGroupBox;
        protected ListBox _SelectedTagDataList;
        protected Button _NewButton;
        protected Button _EditButton;
        protected CheckBox _UseTagData;
        protected EventHandler _NewClicked;

        protected DriverTagData _DrvTagData;
        protected IDriverProperty _DrvProp;
        protected ushort _NewModel;
        protected ushort _InitModel;
        protected uint _MaxTagCount;
        private uint _PlcCode;
        private byte[] _LoadedTagData;
        private bool _SkipChangeStatusInitialize;
        private UsingTagInfomation _UsingTagInfo;

        public SelectTagControl()
        {
            _TagDataGroupBox = new GroupBox { Name = "_TagDataGroupBox", Text = "Tag data", Dock = DockStyle.Fill };
            _SelectedTagDataList = new ListBox { Name = "_SelectedTagDataList", HorizontalScrollbar = true, Enabled = false };
            _NewButton = new Button { Name = "_NewButton", Text = "New..." };
            _EditButton = new Button { Name = "_EditButton", Text = "Edit...", Enabled = false };
            _UseTagData = new CheckBox { Name = "_UseTagData", Text = "In use", Location = new Point(494, 84), Size = new Size(88, 20) };
            _TagDataGroupBox.Controls.AddRange(new Control[] { _SelectedTagDataList, _NewButton, _EditButton, _UseTagData });
            Controls.Add(_TagDataGroupBox);
            _NewButton.Click += delegate(object sender, EventArgs e) { NewClick(sender, e); };
            _EditButton.Click += delegate(object sender, EventArgs e) { EditClick(sender, e); };
            _SelectedTagDataList.SelectedIndexChanged += delegate { _UseTagData.Checked = _SelectedTagDataList.SelectedItem != null; };
        }

        public EventHandler NewClicked
        {
            get { return _NewClicked; }
            set { _NewClicked = value; }
        }

        public EventHandler CanEditTagData { get; set; }
        public EventHandler EditClicked { get; set; }
        public EventHandler SelectedTagDataListSelectedIndexChange { get; set; }
        public EventHandler UseTagDataCheckedChange { get; set; }

        public bool ViewMode
        {
            set { _NewButton.Visible = _EditButton.Visible = !value; }
        }

        /// <summary>Set by the default button so that the reload keeps the change record.</summary>
        public bool SkipChageStatusInfoInitializeForDefaultButton
        {
            set { _SkipChangeStatusInitialize = value; }
        }

        public ushort InitModel
        {
            set { _InitModel = value; }
        }

        public ushort NewModel
        {
            set { _NewModel = value; }
        }

        /// <summary>True when tag data is in use and a tag file is selected.</summary>
        public bool UseTagData
        {
            get { return _UseTagData.Checked && _SelectedTagDataList.SelectedItem != null; }
        }

        public string TagDataTitleName
        {
            get { return _TagDataGroupBox.Text; }
        }

        public string SelectTagName
        {
            get { return _SelectedTagDataList.SelectedItem as string ?? ""; }
        }

        /// <summary>
        /// Makes the driver's tag data, loads the host's stored tag data of the PLC code into it,
        /// lists its tag files and selects the one of the initial model.
        /// </summary>
        public void Initialize(uint MyPlcCode, uint MaxTagCount, IDriverProperty dp)
        {
            _PlcCode = MyPlcCode;
            _MaxTagCount = MaxTagCount;
            _DrvProp = dp;
            _DrvTagData = dp.NewDriverTagDataHelper();
            byte[] data = HostTagManager().GetTagData(MyPlcCode);
            _DrvTagData.Load(ref data, 0, (uint)data.Length);
            if (!_SkipChangeStatusInitialize || _LoadedTagData == null)
            {
                // Kept as the driver tag data writes it, so an empty store compares equal too.
                _LoadedTagData = _DrvTagData.Save();
            }
            _SkipChangeStatusInitialize = false;

            _SelectedTagDataList.Items.Clear();
            foreach (TagFile file in _DrvTagData.TagFiles)
            {
                _SelectedTagDataList.Items.Add(file.Name);
            }
            TagFile initFile = _InitModel != 0 ? _DrvTagData.GetTagFile(_InitModel) : null;
            _SelectedTagDataList.SelectedItem = initFile != null ? initFile.Name : null;
            _UseTagData.Checked = initFile != null;
            _SelectedTagDataList.Enabled = _EditButton.Enabled = _SelectedTagDataList.Items.Count > 0;
            _NewButton.Enabled = _DrvTagData.TagFiles.Count < _MaxTagCount;
            ExpandWidth();
        }

        public bool ContainsModel(ushort model)
        {
            return _DrvTagData != null && _DrvTagData.GetTagFile(model) != null;
        }

        public ushort GetSelectedTagModel()
        {
            TagFile file = GetTagFile(SelectTagName);
            return file != null ? file.Model : (ushort)0;
        }

        public void SetUsingTagInfo(UsingTagInfomation info)
        {
            _UsingTagInfo = info;
        }

        /// <summary>Drops the tag files that are neither selected nor used by an address.</summary>
        public void RemoveUnuseTagData()
        {
            foreach (TagFile file in _DrvTagData.TagFiles.ToArray())
            {
                if (file.Name == SelectTagName) continue;
                bool used = false;
                if (_UsingTagInfo != null)
                {
                    foreach (AddressInformation address in _UsingTagInfo.Informations)
                    {
                        used |= _DrvTagData.GetTagFile(address.Model) == file;
                    }
                }
                if (!used)
                {
                    _DrvTagData.TagFiles.Remove(file);
                    _SelectedTagDataList.Items.Remove(file.Name);
                }
            }
            _SelectedTagDataList.SelectedItem = GetTagFile(SelectTagName) != null ? SelectTagName : null;
        }

        /// <summary>0 when the tag data is as loaded, 1 when tag files were added or changed.</summary>
        public int GetChangeStatus()
        {
            byte[] now = _DrvTagData.Save();
            byte[] loaded = _LoadedTagData ?? new byte[0];
            if (now.Length != loaded.Length) return 1;
            for (int i = 0; i < now.Length; i++)
            {
                if (now[i] != loaded[i]) return 1;
            }
            return 0;
        }

        /// <summary>Hands the driver tag data back to the host's tag store.</summary>
        public void SaveTagFile()
        {
            HostTagManager().SetTagData(_PlcCode, _DrvTagData.Save());
        }

        protected virtual TagMainInfoForm NewTagMainInfoForm()
        {
            return new TagMainInfoForm();
        }

        protected virtual void NewClick(object sender, EventArgs e)
        {
            if (_NewClicked != null) _NewClicked(sender, e);
            TagFile file = _DrvTagData.NewTagFileHelper();
            file.Model = _NewModel;
            file.Name = CreateNewTagDataName();
            using (TagMainInfoForm f = NewTagMainInfoForm())
            {
                f.Initialize(_DrvProp, _DrvTagData, file);
                if (f.ShowDialog(FindForm()) == DialogResult.OK && _DrvTagData.SetTagFile(file))
                {
                    _SelectedTagDataList.Items.Add(file.Name);
                    _SelectedTagDataList.Enabled = _EditButton.Enabled = true;
                    _SelectedTagDataList.SelectedItem = file.Name;
                    TagDataChageStatus.AddNewAddedData(file.Model);
                    _NewButton.Enabled = _DrvTagData.TagFiles.Count < _MaxTagCount;
                    ExpandWidth();
                }
            }
        }

        /// <summary>Opens the selected tag file; Cancel puts the tag data back as it was.</summary>
        protected virtual void EditClick(object sender, EventArgs e)
        {
            TagFile file = GetTagFile(SelectTagName);
            if (file == null) return;
            byte[] before = _DrvTagData.Save();
            using (TagMainInfoForm f = NewTagMainInfoForm())
            {
                f.Initialize(_DrvProp, _DrvTagData, file);
                if (f.ShowDialog(FindForm()) != DialogResult.OK)
                {
                    _DrvTagData.Load(ref before, 0, (uint)before.Length);
                }
            }
        }

        protected string CreateNewTagDataName()
        {
            for (int i = 1; ; i++)
            {
                string name = "TagData" + i;
                if (!_SelectedTagDataList.Items.Contains(name)) return name;
            }
        }

        /// <summary>Lets the list scroll sideways to its widest name.</summary>
        protected void ExpandWidth()
        {
            int width = 0;
            foreach (object item in _SelectedTagDataList.Items)
            {
                width = Math.Max(width, TextRenderer.MeasureText(item.ToString(), _SelectedTagDataList.Font).Width);
            }
            _SelectedTagDataList.HorizontalExtent = width;
        }

        protected TagFile GetTagFile(string name)
        {
            if (_DrvTagData == null) return null;
            foreach (TagFile file in _DrvTagData.TagFiles)
            {
                if (file.Name == name) return file;
            }
            return null;
        }

        private TagManager HostTagManager()
        {
            for (System.Windows.Forms.Control c = Parent; c != null; c = c.Parent)
            {
                DriverControl owner = c as DriverControl;
                if (owner != null && owner.TagManager != null) return owner.TagManager;
            }
            return new TagManager();
        }
    }
}
