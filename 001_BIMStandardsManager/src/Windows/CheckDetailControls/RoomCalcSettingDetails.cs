/*
 * Maps a RoomCalculationSettings check onto two check boxes and two drop-downs. Both drop-downs
 * are filled in the constructor, before any check is loaded. The area drop-down has two fixed
 * entries whose index stands for ValidComputeOption. The boundary drop-down holds the names of
 * SpatialElementBoundaryLocation, so the selected name parses straight back to the enum.
 */
using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;
using Autodesk.Revit.DB;
using System;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
  public partial class RoomCalcSettingDetails : UserControl, ICheckDetails
  {
    private RoomCalculationSettings _check;

    public RoomCalcSettingDetails()
    {
      InitializeComponent();

      foreach (string locationName in Enum.GetNames(typeof(SpatialElementBoundaryLocation)))
        cbBoundaryOption.Items.Add(locationName.ToString());

      cbAreaOption.Items.Add(CommonResources.String_AreasAndVolumes);
      cbAreaOption.Items.Add(CommonResources.String_AreasOnly);
      // Both drop-downs start at index 0, so each has a selection even if the check gives none.
      cbAreaOption.SelectedIndex = 0;
      cbBoundaryOption.SelectedIndex = 0;
    }

    #region ICheckDetails Implementation
    public void InitializeUI(Check check)
    {
      _check = check as RoomCalculationSettings;

      cbCalcVolume.Checked = _check.CheckComputation;
      cbCheckBoundary.Checked = _check.CheckBoundary;
      // Index 0 means areas and volumes (true); index 1 means areas only (false).
      if (_check.ValidComputeOption)
        cbAreaOption.SelectedIndex = 0;
      else
        cbAreaOption.SelectedIndex = 1;
      if (_check.ValidLocationType != null)
      {
        // A name not in the list leaves the earlier selection, which is index 0 after
        // construction.
        if(cbBoundaryOption.Items.Contains(_check.ValidLocationType.ToString()))
          cbBoundaryOption.SelectedItem = _check.ValidLocationType.ToString();
      }
    }

    public bool ValidateDetails()
    {
      return true;
    }

    public void PublishDetails()
    {
      _check.CheckComputation = cbCalcVolume.Checked;
      _check.CheckBoundary = cbCheckBoundary.Checked;
      _check.ValidComputeOption = cbAreaOption.SelectedIndex == 0;
      // Enum.Parse turns the displayed name back into the enum value the check stores.
      _check.ValidLocationType = (SpatialElementBoundaryLocation)Enum.Parse(
        typeof(SpatialElementBoundaryLocation), cbBoundaryOption.SelectedItem.ToString());
    }
    #endregion
  }
}
