using Autodesk.Revit.DB;

namespace BIMStandardsManager.Helpers
{
    /// <summary>
    /// Helper class for managing SpatialElementBoundaryOptions
    /// </summary>
    internal static class OptionHelper
    {
        /// <summary>
        /// Created once and then shared by every caller, so a change made to this object by one
        /// caller is seen by all later callers.
        /// </summary>
        static SpatialElementBoundaryOptions _BoundaryOptions;
        /// <summary>
        /// Returns Spatial element bondary option object
        /// </summary>
        /// <returns></returns>
        internal static SpatialElementBoundaryOptions GetRoomSapceBoundaryOptions()
        {
            if (_BoundaryOptions == null)
            {
                _BoundaryOptions = new SpatialElementBoundaryOptions();
                // Set once at creation, so room and space boundaries obtained with these options
                // include free boundary faces.
                _BoundaryOptions.StoreFreeBoundaryFaces = true;
            }
            return _BoundaryOptions;
        }
    }
}
