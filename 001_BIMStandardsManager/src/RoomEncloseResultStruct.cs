/*
 * Holds one room's result with the rooms enclosed with it, plus id, name, number, level and
 * problem text; ToString shows the localized room label, number and name.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB.Architecture;

using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    struct RoomEncloseResultStruct
    {
        public int Id;
        public string Name;
        public string Number;
        public string Level;
        public string Problem;
        public List<Room> EnclosedRooms;

        public override string ToString()
        {
            return string.Format("{0} {1}: {2}", CommonResources.String_Room, Number, Name);
        }
    }
}
