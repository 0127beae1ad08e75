/*
 * Lets the user choose 2D or 3D room enclosing for a RoomEnclosingRoom check, using two radio
 * buttons in one group.
 */
using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;
using System;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
  public partial class RoomEnclosingRoomDetails : UserControl, ICheckDetails
  {
    private RoomEnclosingRoom _roomCheck;

    public RoomEnclosingRoomDetails()
    {
      InitializeComponent();
    }

    #region ICheckDetails Implementation
    void ICheckDetails.InitializeUI(Check check)
    {
      _roomCheck = check as RoomEnclosingRoom;
      // Any other check type is rejected here, so PublishDetails can rely on _roomCheck being set.
      if (_roomCheck == null)
        throw new Exception(ExceptionResources.String_WrongCheckType);

      rbThreeD.Checked = (_roomCheck.EnclosingOption == RoomEnclosingRoom.RoomEnclosingOptionEnum.Enclosing3D);
      rbTwoD.Checked = (_roomCheck.EnclosingOption == RoomEnclosingRoom.RoomEnclosingOptionEnum.Enclosing2D);

    }

    bool ICheckDetails.ValidateDetails()
    {
      return true;
    }

    void ICheckDetails.PublishDetails()
    {
      // Only the 2D button is tested; any other state publishes 3D.
      if(rbTwoD.Checked)
        _roomCheck.EnclosingOption = RoomEnclosingRoom.RoomEnclosingOptionEnum.Enclosing2D;
      else
        _roomCheck.EnclosingOption = RoomEnclosingRoom.RoomEnclosingOptionEnum.Enclosing3D;
    }
    #endregion
  }
}
