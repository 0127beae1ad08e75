/*
 * Holds one room's boundary result: id, name, number, level, boundary count, problem text and
 * other segment numbers and elements; ToString shows the localized room label, number and name.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
	struct RoomBoundaryresult
	{
		public int Id;
		public string Name;
		public string Number;
		public string Level;
		public int NumBoundaries;
		public string Problem;
		public List<int> OtherBoundarySegmentNums;
		public List<Element> OtherBoundaryElements;

		public override string ToString()
		{
			return string.Format("{0} {1}: {2}", CommonResources.String_Room, Number, Name);
		}
	}
}
