/*
 * Holds the result for one material: its id, name, transparency, the family instances involved and
 * a problem text; ToString labels it with the material name.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
	struct GlassCheckResultStruct
	{
		public int MaterialId;
		public string MaterialName;
		public int Transparency;
		public List<FamilyInstance> Instances;
		public string Problem;

		public override string ToString()
		{
			return string.Format("{0}: {1}", CommonResources.String_Material, MaterialName);
		}
	}
}
