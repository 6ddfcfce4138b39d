/*
 * Adapts the shared array data type editor to CODESYS3 by limiting arrays to three dimensions and
 * letting both bound columns of the scale grid accept any Int32 value. The constructor runs
 * designer setup, sets the dimension limit and then adjusts the grid. The grid is not held in a
 * field; it is found by name through a recursive search of the nested child controls.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;

using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData.Control.DataGridViewElements;

namespace BradeVel.Drivers.CODESYS3.TagData.Controls.DataTypes 
{
  public class CODESYS3_ArrayDataTypeControl : BradeVel.BaseClasses.EditDriver.TagData.Control.DataTypes.ArrayDataTypeControl
  {
		#region CONSTANTS
		private const int CODESYS3_ARRAY_DIMENSIONS = 3;
    private const int CODESYS3_ARRAY_MIN_BOUNDS_VALUE = Int32.MinValue;
		private const int CODESYS3_ARRAY_MAX_BOUNDS_VALUE = Int32.MaxValue;
		#endregion


		#region CONSTRUCTION, DESTRUCTION

		public CODESYS3_ArrayDataTypeControl(EditDataTypeControl parent)
        : base(parent)
		{
			InitializeComponent();

			MaxDimension = CODESYS3_ARRAY_DIMENSIONS;
			// Runs after InitializeComponent and the MaxDimension assignment; if no control named
			// dgvArrayScale exists, the column ranges are left unchanged.
			SetArrayBoundries();
		}
    #endregion //CONSTRUCTION, DESTRUCTION

		#region UTILITY FUNCTIONS

		protected void SetArrayBoundries()
		{
			// A null result skips the whole adjustment.
			DataGridView dgvArrayScale = (DataGridView) ControlGet("dgvArrayScale");
			if (dgvArrayScale != null)
			{
				// Column 0 holds the lower bound and column 1 the upper bound, and both columns
				// get the same full range.
				DGVNumericUpDownColumn lowerBoundColumn
						= (DGVNumericUpDownColumn) dgvArrayScale.Columns[0];

				if (lowerBoundColumn != null) 
				{
					// Converting the Int32 limits to Decimal gives the exact range -2147483648 to
					// 2147483647, so a bound such as -5 in ARRAY[-5..10] is accepted.
					lowerBoundColumn.Minimum = new Decimal(CODESYS3_ARRAY_MIN_BOUNDS_VALUE);
					lowerBoundColumn.Maximum = new Decimal(CODESYS3_ARRAY_MAX_BOUNDS_VALUE);
				}

				DGVNumericUpDownColumn upperBoundColumn
						= (DGVNumericUpDownColumn) dgvArrayScale.Columns[1];

				if (upperBoundColumn != null)
				{
					upperBoundColumn.Minimum = new Decimal(CODESYS3_ARRAY_MIN_BOUNDS_VALUE);
					upperBoundColumn.Maximum = new Decimal(CODESYS3_ARRAY_MAX_BOUNDS_VALUE);
				}

			}
		}
		#endregion

		#region Component Designer generated code

		protected System.Windows.Forms.Control ControlGet(string strName)
		{
			return ControlGetHelper(Controls, strName);
		}


		/// <summary>
		/// Depth-first: each child's descendants are searched before that child's own name is
		/// compared, and the first match in collection order wins. Returns null when no control in
		/// the tree has the name.
		/// </summary>
		protected System.Windows.Forms.Control ControlGetHelper(System.Windows.Forms.Control.ControlCollection ctls, string strName)
		{
			for (int i = 0; i < ctls.Count; i++)
			{
				System.Windows.Forms.Control ctlFind = ControlGetHelper(ctls[i].Controls, strName);

				if (ctlFind != null)
				{
					return ctlFind;
				}

				if (ctls[i].Name == strName)
				{
					return ctls[i];
				}
			}

			return null;
		}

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
