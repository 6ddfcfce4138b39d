// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// the dialogs of the tag data editor (tag main info, import, data type editing, progress).
using System;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control;

namespace BradeVel.BaseClasses.EditDriver.TagData.Form
{
    /// <summary>A dialog hosting one control above OK and Cancel.</summary>
    public class TagDialog : System.Windows.Forms.Form
    {
        protected readonly Button _OKButton = new Button { Name = "_OKButton", Text = "OK", Size = new Size(80, 25), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        protected readonly Button _CancelButton = new Button { Name = "_CancelButton", Text = "Cancel", Size = new Size(80, 25), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

        protected void Host(System.Windows.Forms.Control body, string title)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            body.Location = new Point(0, 0);
            ClientSize = new Size(body.Width, body.Height + 40);
            body.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _OKButton.Location = new Point(ClientSize.Width - 176, body.Height + 8);
            _CancelButton.Location = new Point(ClientSize.Width - 88, body.Height + 8);
            Controls.AddRange(new System.Windows.Forms.Control[] { body, _OKButton, _CancelButton });
            AcceptButton = _OKButton;
            CancelButton = _CancelButton;
            _OKButton.Click += delegate { if (OnOK()) DialogResult = DialogResult.OK; };
        }

        /// <summary>True when the dialog may close with OK.</summary>
        protected virtual bool OnOK()
        {
            return true;
        }
    }

    public class TagDataProgressForm : System.Windows.Forms.Form
    {
        private ICounterOwner _Owner;

        public TagDataProgressForm()
        {
            Text = "Analyzing";
            ClientSize = new Size(300, 40);
            Controls.Add(new Label { Text = "Analyzing the file...", Location = new Point(12, 12), Size = new Size(276, 17) });
        }

        public void SetCounterOwner(ICounterOwner owner)
        {
            _Owner = owner;
        }

        public Counter Counter
        {
            get { return _Owner != null ? _Owner.Counter : null; }
        }
    }

    /// <summary>A tag file's name, scopes, tags and data types, with OK and Cancel.</summary>
    public class TagMainInfoForm : TagDialog
    {
        private readonly TagMainInfoControl _Control;

        public TagMainInfoForm()
        {
            _Control = NewTagMainInfoControl();
            Host(_Control, "Tag data");
        }

        protected virtual TagMainInfoControl NewTagMainInfoControl()
        {
            return new TagMainInfoControl();
        }

        public TagMainInfoControl MainInfoControl
        {
            get { return _Control; }
        }

        public void Initialize(IDriverProperty dp, DriverTagData drvTagData, TagFile file)
        {
            _Control.Initialize(dp, drvTagData, file);
        }

        protected override bool OnOK()
        {
            return _Control.ApplyName();
        }
    }

    public class TagImportForm : TagDialog
    {
        private readonly TagImportControl _Control;

        public TagImportForm()
        {
            _Control = NewTagImportControl();
            Host(_Control, "Import tags");
            _OKButton.Enabled = false;
            _Control.Imported += delegate { _OKButton.Enabled = true; };
        }

        protected virtual TagImportControl NewTagImportControl()
        {
            return new TagImportControl();
        }

        public TagImportControl ImportControl
        {
            get { return _Control; }
        }

        public void Initialize(IDriverProperty dp, IDriverAPIs DrvAPIs, TagFile file, uint MyPlcCode)
        {
            _Control.Initialize(dp, DrvAPIs, file, MyPlcCode);
        }
    }

    public class EditDataTypeForm : TagDialog
    {
        private readonly EditDataTypeControl _Control;

        public EditDataTypeForm()
        {
            _Control = NewEditDataTypeControl();
            Host(_Control, "Edit data type");
        }

        protected virtual EditDataTypeControl NewEditDataTypeControl()
        {
            return new EditDataTypeControl();
        }

        public EditDataTypeControl EditControl
        {
            get { return _Control; }
        }

        public void Initialize(TagFile file, TagDataType dataType, bool editMode)
        {
            _Control.Initialize(file, dataType, editMode);
        }

        /// <summary>The edited copy, taken into the tag file on OK.</summary>
        public TagDataType GetTagDataType()
        {
            return _Control.EditedDataType;
        }

        protected override bool OnOK()
        {
            return _Control.Apply();
        }
    }
}
