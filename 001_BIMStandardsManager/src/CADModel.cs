/*
 * Abstract base that gives derived model types protected name and location fields, both null until
 * set.
 */
namespace BIMStandardsManager
{
    public abstract class CADModel
    {
        #region Parmeters Definition

        protected string _name = null;
        protected string _location = null;

        #endregion

        #region Methods

        protected CADModel()
        {

        }

        #endregion
    }
}
