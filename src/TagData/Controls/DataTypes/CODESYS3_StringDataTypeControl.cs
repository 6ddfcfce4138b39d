using System;
using System.ComponentModel;

using System.Windows.Forms;

using BradeVel.BaseClasses.EditDriver.TagData.Control;

namespace BradeVel.Drivers.CODESYS3.TagData.Controls.DataTypes
{
  public class CODESYS3_StringDataTypeControl : BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes.StringDataTypeControl
  {
		#region CONSTRUCTION, DESTRUCTION

		public CODESYS3_StringDataTypeControl(EditDataTypeControl parent)
        : base(parent)
		{
			InitializeComponent();
		}
    #endregion //CONSTRUCTION, DESTRUCTION

		#region Component Designer generated code

		//Required by the Windows.Forms Designer
		private IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion //Windows.Forms Designer

  }
}
