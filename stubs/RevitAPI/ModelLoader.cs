// Stand-in for the CAD host's API, written for this project so its code can run without the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    internal static class ModelLoader
    {
        internal static Document Load(Autodesk.Revit.ApplicationServices.Application app, string path) { throw new NotImplementedException(); }
        internal static Document LoadFamilyDocument(Family f) { throw new NotImplementedException(); }
        internal static TransmissionData ReadTransmission(string path) { throw new NotImplementedException(); }
        internal static StorageType DefaultStorage(BuiltInParameter bip) { return StorageType.None; }
        internal static ElementId PhaseOf(Element e)
        {
            Parameter p = e.get_Parameter(BuiltInParameter.ROOM_PHASE);
            return p != null ? p.AsElementId() : e.CreatedPhaseId;
        }
    }
}
