// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the data type editor: name, and by the type's kind the string length or the array editor.
using System;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control.DataGridViewElements;
using BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control
{
    public class EditDataTypeControl : UserControl
    {
        protected TextBox _DataTypeName;
        protected StringDataTypeControl _StringControl;
        protected ArrayDataTypeControl _ArrayControl;
        protected TagFile _TagFile;
        protected TagDataType _DataType;

        public EditDataTypeControl()
        {
            Size = new Size(420, 260);
            Controls.Add(new Label { Text = "Name", Location = new Point(8, 11), Size = new Size(80, 17) });
            _DataTypeName = new TextBox { Name = "_DataTypeName", Location = new Point(96, 8), Size = new Size(316, 22), ReadOnly = true };
            Controls.Add(_DataTypeName);
        }

        /// <summary>The copy made by Apply; null before.</summary>
        public TagDataType EditedDataType { get; private set; }

        public void Initialize(TagFile file, TagDataType dataType, bool editMode)
        {
            _TagFile = file;
            _DataType = dataType;
            _DataTypeName.Text = dataType.Name;
            UserControl editor = null;
            if (dataType.Type == (uint)TagDataType.TypeID.STRING)
            {
                editor = _StringControl = CreateStringDataTypeControl();
                _StringControl.Length = dataType.DataSize / 8;
            }
            else if (dataType.SubInfo is ArrayInfo)
            {
                editor = _ArrayControl = CreateArrayDataTypeControl();
                _ArrayControl.SetArrayInfo(file, (ArrayInfo)dataType.SubInfo);
            }
            if (editor != null)
            {
                editor.Location = new Point(8, 40);
                editor.Enabled = editMode;
                Controls.Add(editor);
            }
        }

        /// <summary>
        /// Makes the edited copy and lets the tag file take it with the type's own checks;
        /// shows the error text and answers false when it is refused.
        /// </summary>
        public bool Apply()
        {
            TagDataType copy = _DataType.Clone();
            if (_StringControl != null) copy.DataSize = _StringControl.Length * 8;
            if (_ArrayControl != null && !_ArrayControl.GetArrayInfo((ArrayInfo)copy.SubInfo)) return Refuse(30u);
            uint code = _TagFile.AddTagDataType(copy, null, true);
            if (code != 0u) return Refuse(code);
            EditedDataType = copy;
            return true;
        }

        private bool Refuse(uint code)
        {
            MessageBox.Show(FindForm(), TagDef.GetErrorString(code, ""), FindForm() != null ? FindForm().Text : "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        protected virtual StringDataTypeControl CreateStringDataTypeControl()
        {
            return new StringDataTypeControl(this);
        }

        protected virtual ArrayDataTypeControl CreateArrayDataTypeControl()
        {
            return new ArrayDataTypeControl(this);
        }
    }
}

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes
{
    /// <summary>The length of a string type.</summary>
    public class StringDataTypeControl : UserControl
    {
        private readonly NumericUpDown _Length = new NumericUpDown { Name = "udStringLength", Location = new Point(88, 0), Size = new Size(100, 22), Minimum = 1, Maximum = uint.MaxValue / 8 };

        public StringDataTypeControl(EditDataTypeControl parent)
        {
            Size = new Size(404, 30);
            Controls.Add(new Label { Text = "Length", Location = new Point(0, 3), Size = new Size(80, 17) });
            Controls.Add(_Length);
        }

        public uint Length
        {
            get { return (uint)_Length.Value; }
            set { _Length.Value = Math.Max(_Length.Minimum, Math.Min(_Length.Maximum, value)); }
        }
    }

    /// <summary>The base type and the bounds of each dimension of an array type.</summary>
    public class ArrayDataTypeControl : UserControl
    {
        private readonly ComboBox _BaseType = new ComboBox { Name = "cmbBaseType", Location = new Point(88, 0), Size = new Size(200, 22), DropDownStyle = ComboBoxStyle.DropDownList, Sorted = true };
        private readonly DataGridView _Grid = new DataGridView { Name = "dgvArrayScale", Location = new Point(0, 30), Size = new Size(404, 170), AllowUserToResizeRows = false };
        private int _MaxDimension = 1;

        public ArrayDataTypeControl(EditDataTypeControl parent)
        {
            Size = new Size(404, 200);
            Controls.Add(new Label { Text = "Base type", Location = new Point(0, 3), Size = new Size(80, 17) });
            Controls.Add(_BaseType);
            _Grid.Columns.Add(new DGVNumericUpDownColumn { Name = "LowerBound", HeaderText = "Lower bound", Width = 150 });
            _Grid.Columns.Add(new DGVNumericUpDownColumn { Name = "UpperBound", HeaderText = "Upper bound", Width = 150 });
            _Grid.UserAddedRow += delegate { _Grid.AllowUserToAddRows = _Grid.Rows.Count <= _MaxDimension; };
            _Grid.UserDeletedRow += delegate { _Grid.AllowUserToAddRows = true; };
            Controls.Add(_Grid);
        }

        protected int MaxDimension
        {
            set { _MaxDimension = value; }
        }

        public void SetArrayInfo(TagFile file, ArrayInfo info)
        {
            foreach (TagDataType.TypeID id in Enum.GetValues(typeof(TagDataType.TypeID)))
            {
                if (TagDataType.IsBaseDataType(id)) _BaseType.Items.Add(TagDataType.GetBaseDataTypeName(id));
            }
            foreach (string name in file.DataTypes.Keys) _BaseType.Items.Add(name);
            _BaseType.SelectedItem = info.BaseTypeName;
            _Grid.Rows.Clear();
            foreach (ArrayInfo.DimensionInfo dim in info.DimensionList) _Grid.Rows.Add(dim.LowerBound, dim.UpperBound);
            _Grid.AllowUserToAddRows = info.DimensionList.Count < _MaxDimension;
        }

        /// <summary>Writes the base type and the dimensions into the info; false when a bound is not a number.</summary>
        public bool GetArrayInfo(ArrayInfo info)
        {
            if (_BaseType.SelectedItem != null) info.BaseTypeName = (string)_BaseType.SelectedItem;
            info.DimensionList.Clear();
            foreach (DataGridViewRow row in _Grid.Rows)
            {
                if (row.IsNewRow) continue;
                ArrayInfo.DimensionInfo dim;
                if (!long.TryParse(Convert.ToString(row.Cells[0].Value), out dim.LowerBound) || !long.TryParse(Convert.ToString(row.Cells[1].Value), out dim.UpperBound)) return false;
                info.DimensionList.Add(dim);
            }
            return true;
        }
    }
}

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.DataGridViewElements
{
    /// <summary>A grid column whose cells take numbers between Minimum and Maximum.</summary>
    public class DGVNumericUpDownColumn : DataGridViewColumn
    {
        public DGVNumericUpDownColumn() : base(new DataGridViewTextBoxCell())
        {
            Minimum = 0;
            Maximum = 100;
        }

        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; }

        protected override void OnDataGridViewChanged()
        {
            base.OnDataGridViewChanged();
            if (DataGridView != null) DataGridView.CellValidating += CellValidating;
        }

        private void CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex != Index) return;
            decimal value;
            bool ok = decimal.TryParse(Convert.ToString(e.FormattedValue), out value) && value >= Minimum && value <= Maximum;
            DataGridView.Rows[e.RowIndex].ErrorText = ok ? "" : string.Format("Enter a number from {0} to {1}.", Minimum, Maximum);
            e.Cancel = !ok;
        }

        public override object Clone()
        {
            DGVNumericUpDownColumn copy = (DGVNumericUpDownColumn)base.Clone();
            copy.Minimum = Minimum;
            copy.Maximum = Maximum;
            return copy;
        }
    }
}
