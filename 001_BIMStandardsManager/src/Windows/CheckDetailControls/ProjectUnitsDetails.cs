/*
 * Edits a ProjectUnitsCheck. The unit-type drop-down and the rounding fields are data-bound
 * directly to the check. The valid display units are chosen in a multi-select list box and copied
 * into the check only when PublishDetails runs. InitializeUI must run first, because it sets
 * _units, which every other method uses. The model button asks the check for the current unit and
 * rounding of the chosen unit type, then overwrites both the list selection and the rounding
 * values.
 */
using BIMStandardsManager.Checks;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
  public partial class ProjectUnitsDetails : UserControl, ICheckDetails
  {
    private ProjectUnitsCheck _units;
    public ProjectUnitsDetails()
    {
      InitializeComponent();
    }

    #region ICheckDetails
    void ICheckDetails.InitializeUI(Check check)
    {
      _units = check as ProjectUnitsCheck;
      // bind the units enum values to the combobox
      EnumDisplayHelper.Instance.BindEnumToControl(typeof(UnitType), cbUnitType);

      // get the selected value of the current setting for units
      this.cbUnitType.DataBindings.Clear();
      // Binding SelectedValue writes the user's choice back to UnitsToCheck. Clearing the bindings
      // first prevents a duplicate-binding error if InitializeUI runs again on the same control.
      this.cbUnitType.DataBindings.Add("SelectedValue", this._units, "UnitsToCheck");

      // Bind the display unit type to the listbox
      EnumDisplayHelper.Instance.BindEnumToControl(typeof(DisplayUnitType), lbValidValues);
      // prepare lisbox selections
      this.lbValidValues.SelectedItems.Clear();
      if (_units.ValidUnitValues != null && _units.ValidUnitValues.Count > 0)
      {
        foreach (DisplayUnitType unitValue in _units.ValidUnitValues)
        {
          // Stored units are matched to list entries by enum name, so First throws if a stored
          // value has no entry with that name.
          lbValidValues.SelectedItems.Add((lbValidValues.DataSource as BindingList<EnumDisplayHelper.EnumDisplay>).First<EnumDisplayHelper.EnumDisplay>(a => a.Name == unitValue.ToString()));
        }
      }
      else if (lbValidValues.Items.Count > 0)
      {
        // With no stored units, a fresh check starts with the first display unit selected.
        lbValidValues.SelectedIndex = 0;
      }
      this.cbCheckRounding.DataBindings.Clear();
      this.cbCheckRounding.DataBindings.Add("Checked", this._units, "CheckRounding");
      this.tbRoundingValues.DataBindings.Clear();
      this.tbRoundingValues.DataBindings.Add("Text", this._units.RoundingValues, "TextValue");
    }

    bool ICheckDetails.ValidateDetails()
    {
      if (cbCheckRounding.Checked)
      {
        try
        {
          // The parsed list is thrown away; all that matters is whether the constructor accepts
          // the trimmed text.
          var testValues = new RealRangeList(tbRoundingValues.Text.Trim());
        }
        catch (Exception)
        {
          tbRoundingValues.Focus();
          return false;
        }
      }
      return true;
    }

    void ICheckDetails.PublishDetails()
    {
      // The list is replaced rather than added to, so units the user deselected drop out.
      _units.ValidUnitValues = new List<DisplayUnitType>();
      foreach (EnumDisplayHelper.EnumDisplay checkItem in lbValidValues.SelectedItems)
      {
        _units.ValidUnitValues.Add((DisplayUnitType)checkItem.Object);
      }
    }
    #endregion

    private void btnGetFromModel_Click(object sender, EventArgs e)
    {
      if (_units != null)
      {
        try
        {
          // Any failure in this block ends in the message box, including a unit name with no
          // matching list entry. By then the selection may already have been cleared.
          var enumUnit = _units.GetCurrentModelUnit(cbUnitType.SelectedValue.ToString());
          this.lbValidValues.SelectedItems.Clear();
          lbValidValues.SelectedItems.Add((lbValidValues.DataSource as BindingList<EnumDisplayHelper.EnumDisplay>).First<EnumDisplayHelper.EnumDisplay>(a => a.Name == enumUnit.ToString()));
          var rounding = _units.GetCurrentRounding(cbUnitType.SelectedValue.ToString());
          // The rounding number is turned into text so that a RealRangeList can be parsed from it.
          var roundingList = new RealRangeList(rounding.ToString());
          roundingList.CopyTo(_units.RoundingValues);
          // Rebinding makes the text box read TextValue again after CopyTo has changed
          // RoundingValues.
          this.tbRoundingValues.DataBindings.Clear();
          this.tbRoundingValues.DataBindings.Add("Text", this._units.RoundingValues, "TextValue");
        }
        catch
        {
          MessageBox.Show(ExceptionResources.String_TheUnitsCouldNotBeDetermined);
        }
      }
    }
  }
}
