/*
 * Captures one Revit plan circuit for filtering and reporting. The constructor copies the
 * circuit's area, side count and room flag once, and pairs the topology's level and phase in a
 * PlanTopologyInfo. The properties only hand back these captured values, so later changes to the
 * model are not reflected.
 */
using BIMStandardsManager.Helpers;
using Autodesk.Revit.DB;

namespace BIMStandardsManager
{
    // Handles the PlanCircuit concept.
    internal class PlanCircuitObject
    {
        double _area = 0.0;
        int _numSides = 0;
        bool _hasRoom = false;

        PlanCircuit _planCircuit = null;
        PlanTopologyInfo _planTopoInfo = null;
        Document _doc = null;

        public PlanCircuitObject(Document doc, PlanTopology topo, PlanCircuit circuit)
        {
            _doc = doc;

            // gives us a nice object as a member variable that is hashable
            _planTopoInfo = new PlanTopologyInfo(topo.Level, topo.Phase);
            _planCircuit = circuit;

            // Snapshot values: they stay as read here for the life of this object.
            _area = circuit.Area;
            _numSides = circuit.SideNum;
            _hasRoom = circuit.IsRoomLocated;
        }

        public Level Level
        {
            get
            {
                return _planTopoInfo.Level;
            }
        }
        public Phase Phase
        {
            get
            {
                return _planTopoInfo.Phase;
            }
        }
        public double Area
        {
            get
            {
                return _area;
            }
        }
        public int NumSides
        {
            get
            {
                return _numSides;
            }
        }
        public bool HasRoom
        {
            get
            {
                return _hasRoom;
            }
        }
        public PlanCircuit CircuitElement
        {
            get
            {
                return _planCircuit;
            }
        }
    }
}
