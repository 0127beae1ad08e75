/*
 * Holds one room's height result: target and actual height, next level with its id, and the height
 * source; ToString shows the localized room label, number and name.
 */
using BIMStandardsManager.Checks;

namespace BIMStandardsManager
{
	struct RoomHeightResultStruct
	{
		public int Id;
		public string Name;
		public string Number;
		public string Level;
		public string NextLevel;
		public int NextLevelId;
		public double TargetHeight;
		public double ActualHeight;
		public RoomHeightLevels.HeightSource HeightSource;

		public override string ToString()
		{
			return string.Format("{0} {1}: {2}", Resources.CommonResources.String_Room, Number, Name);
		}
	}
}
