/*
 * Customizes the shared tag address picker for CODESYS3. It rebuilds the scope combo box so that
 * it always starts on the FilterAll entry. It also turns off comment display in the tree list view
 * and sizes the tree's columns from the control's current width.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BradeVel.BaseClasses.EditDriver.TagData.Control;

namespace BradeVel.Drivers.CODESYS3.TagData.Controls.VirtualMode
{
  public class CODESYS3_TagAddressControl : BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode.TagAddressControl
  {
    #region CONSTRUCTION, DESTRUCTION

    public CODESYS3_TagAddressControl(UInt32 DriverID)
      : base(DriverID)
    {
      InitializeComponent();
    }
    #endregion //CONSTRUCTION, DESTRUCTION

    #region Component Designer generated code

    //Required by the Windows.Forms Designer
    private IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new Container();
    }
    #endregion //Windows.Forms Designer

    protected override void InitializeScope()
    {
      // Clearing first keeps repeated calls from piling up entries. FilterAll is the first item
      // and also the remembered last selection.
      cmbScope.Items.Clear();
      cmbScope.Items.Add(FilterAll);
      LastSelectedScope = FilterAll;

      if (CheckDispScopeControl())
      {
        SetScopeItem();
        ExpandCmbBoxDropDownWidth(cmbScope);
      }
      else
      {
        // With scope display off, the controls are only hidden; FilterAll is still selected below,
        // so no scope filtering applies.
        lblScope.Hide();
        cmbScope.Hide();
      }

      int index = cmbScope.Items.IndexOf(FilterAll);
      cmbScope.SelectedIndex = index;
    }


    /// <summary>
    /// Always false, so the tree list view never asks to show comments for this driver.
    /// </summary>
    protected override bool GetTreeListViewCommentDisp()
    {
      return false;
    }



    protected override void InitializeTreeListView()
    {
      base.InitializeTreeListView();

      // Example: width 900 with 3 columns gives 300, minus 30 is 270. Width 300 with 3 columns
      // gives 100, minus 30 is 70, which is raised to 150. With one column or none the result is
      // always 150.
      Int32 desiredWidth = 150;
      if (TreeListViewObj.Columns.Count > 1)
      {
        desiredWidth = TreeListViewObj.Width / TreeListViewObj.Columns.Count;
      }

      desiredWidth -= 30; //horizontal scroll bar dummy width

      //lets have it not smaller than 150 pixels...
      if (desiredWidth < 150)
      {
        desiredWidth = 150;
      }

      foreach (ColumnHeader columnHeader in TreeListViewObj.Columns)
      {
        //The first name column has a wider space
        if (columnHeader.Index == 0)
        {
          // The name column gets back the 30 pixels subtracted above, e.g. 300 next to 270.
          columnHeader.Width = desiredWidth + 30;
        }
        else
        {
          columnHeader.Width = desiredWidth;
        }
      }

      TreeListViewObj.UpdateView();
    }

  }
}
