using Autodesk.Revit.DB;

namespace BIMStandardsManager
{
    /// <summary>
    /// The level and phase of a plan topology. Two instances are equal when they name the same
    /// level and phase ids, so the pair can be used as a key.
    /// </summary>
    public class PlanTopologyInfo
    {
        private Level _level;
        private Phase _phase;

        public PlanTopologyInfo(Level level, Phase phase)
        {
            _level = level;
            _phase = phase;
        }

        public Level Level
        {
            get { return _level; }
        }

        public Phase Phase
        {
            get { return _phase; }
        }

        public override bool Equals(object obj)
        {
            PlanTopologyInfo other = obj as PlanTopologyInfo;
            if (other == null)
            {
                return false;
            }
            return idOf(_level) == idOf(other._level) && idOf(_phase) == idOf(other._phase);
        }

        public override int GetHashCode()
        {
            return idOf(_level) * 397 ^ idOf(_phase);
        }

        private static int idOf(Element e)
        {
            return (e == null) ? -1 : e.Id.IntegerValue;
        }
    }
}
