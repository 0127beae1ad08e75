using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// This check is not complete.
    /// This check does not test anything but finds those materials that appear to be glass
    /// or glazing materials and has a transparency setting of 0-3
    /// Any materials that meet this criteria are reported along with all of the families
    /// that uses each material
    /// This functionality would have to be manually verified by a user
    /// </summary>
    [CheckAttribute("Glass/Glazing Transparency", "Energy Analysis")]
    class ProtoGlassCheck : Check
    {
        public ProtoGlassCheck(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new RevitElementFilter();
            var filter = _filter as RevitElementFilter;
            // Only family instances are collected; system families such as walls and curtain
            // panels are not examined.
            filter.SetSubTypes(new string[] { typeof(FamilyInstance).Name });

            _resultsType = typeof(GlassCheckResult);

            _outputMessageFail = String.Format(
                "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0} %NumBadMaterials% {1}</P><BR/>" +
                "%BadMaterialTable%",
                CheckResources.String_ThereWere,
                CheckResources.String_WhichAppearToBeGlassorGlazing);

            _outputMessagePass = String.Format(
                "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0}</P>",
                CheckResources.String_ThereWereNoGlassorGlazingMaterialsInUse);
        }

        public override void Run(CheckResult result)
        {
            var gcResult = result as GlassCheckResult;
            gcResult.BadElements = new List<GlassCheckResultStruct>();
            var filter = _filter as RevitElementFilter;

            List<Element> elements = filter.GetElements();
            
            //one instance per family name
            Hashtable families = hashFamilies(elements);
            
            getBadMaterials(families,gcResult.BadElements);
            // Passes only when no glass-like material has low transparency; whether glazing
            // actually needs to be transparent is left to the user.
            if (gcResult.BadElements.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
                return;
            }

            result.Status = CheckResult.StatusEnum.Failed;
        }

        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> vars = base.GetReportVariables();

            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofBadMaterials, "%NumBadMaterials%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_BadMaterialTable, "%BadMaterialTable%"));

            return vars;
        }

        public override void ParseReport(CheckResult result, ref string report)
        {
            var tResult = result as GlassCheckResult;

            // *NumBadMaterial* replaced with the number of bad materials
            if (report.Contains("%NumBadMaterials%"))
            {
                // Counts materials, not elements or families.
                report = report.Replace("%NumBadMaterials%", tResult.BadElements.Count.ToString());
            }

            // *BadMaterialTable* replaced with a table of bad materials
            if (report.Contains("%BadMaterialTable%"))
            {
                report = report.Replace("%BadMaterialTable%", buildMaterialTable(tResult));
            }
        }

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            var tResult = result as GlassCheckResult;
            List<GlassCheckResultStruct> badMaterials = tResult.BadElements;
            if (badMaterials != null)
            {
                foreach (var mat in badMaterials)
                {
                    var tvMat = new TreeNode();
                    tvMat.Text = mat.ToString() + " : " + mat.Problem;
                    node.Nodes.Add(tvMat);
                    foreach (FamilyInstance inst in mat.Instances)
                    {
                        var tvInst = new TreeNode();
                        tvInst.Text = CheckResources.String_Family + " " + inst.Symbol.Family.Name;
                        tvInst.Tag = inst.Id.IntegerValue;
                        tvMat.Nodes.Add(tvInst);
                    }
                }
            }
        }

        public override void Correct(CheckResult res)
        {
            throw new Exception(ExceptionResources.String_TheMethodOrOperationIsNotImplemented);
        }

        /// <summary>
        /// takes a list of elements and loads up a hashtable with one family instance per family name
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        private static Hashtable hashFamilies(List<Element> elements)
        {
            var hash = new Hashtable();
            foreach (Element e in elements)
            {
                var inst = e as FamilyInstance;
                // An instance with a null Symbol is skipped. Instances of different types in the
                // same family share one key.
                if (inst != null && inst.Symbol != null && !hash.ContainsKey(inst.Symbol.Family.Name))
                {
                    hash.Add(inst.Symbol.Family.Name, inst);
                }  
            }
            return hash;
            
        }

        /// <summary>
        /// This function takes a hash list of instances and looks through them to find "bad" materials.
        /// Badmaterials here are defined as any material with a name that includes "GLASS" and has a transparency of 0-3
        /// </summary>
        /// <param name="instances"></param>
        /// <param name="badElements"></param>
        private void getBadMaterials(Hashtable instances, List<GlassCheckResultStruct> badElements)
        {
            var badMaterials = new Hashtable();
            var options = new Autodesk.Revit.DB.Options();
            // References are not needed for reading materials, and skipping them makes geometry
            // extraction cheaper.
            options.ComputeReferences = false;
            // Geometry differs by detail level, so a material that appears only at Coarse or Fine
            // detail is not found.
            options.DetailLevel = ViewDetailLevel.Medium;

            IDictionaryEnumerator enumerator = instances.GetEnumerator();
            while (enumerator.MoveNext())
            {                
                var inst = enumerator.Value as FamilyInstance;
                if (inst != null)
                {            
                    Autodesk.Revit.DB.GeometryElement gEnum = inst.get_Geometry(options);
                    if (gEnum != null)
                    {
                        getMaterialInfo(gEnum, inst, badMaterials);
                    }
                }
            }
            enumerator = badMaterials.GetEnumerator();
            while (enumerator.MoveNext())
            {            
                // Keys are the Material objects stored by checkMaterial; values are their instance
                // lists.
                var mat = enumerator.Key as Material;
                if (mat != null)
                {
                    var lst = enumerator.Value as List<FamilyInstance>;
                    if (lst != null)
                    {
                        var res = new GlassCheckResultStruct();
                        res.MaterialId = mat.Id.IntegerValue;
                        res.MaterialName = mat.Name;
                        res.Transparency = mat.Transparency;
                        res.Instances = lst;
                        res.Problem = CheckResources.String_BadTransparencySetting;
                        badElements.Add(res);
                    }
                }
            }
        }

        /// <summary>
        /// This function recursevly looks through a geometry element for materials that are possibly
        /// glass or glazing materials.
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="inst"></param>
        /// <param name="badMaterials"></param>
        private void getMaterialInfo(GeometryElement geometry, FamilyInstance inst, Hashtable badMaterials)
        {
            // A material assigned to the whole geometry element is checked as well as per-face
            // materials.
            if (geometry.MaterialElement != null)
            {
                checkMaterial(geometry.MaterialElement, badMaterials, inst);
            }            
            Document doc = inst.Document;

            var gEnumer = geometry.GetEnumerator();
            gEnumer.Reset();
            while (gEnumer.MoveNext())
            {
                //Solid
                if (gEnumer.Current is Autodesk.Revit.DB.Solid)
                {
                    var solid = gEnumer.Current as Autodesk.Revit.DB.Solid;
                    var fEnumer = solid.Faces.ForwardIterator();
                    while (fEnumer.MoveNext())
                    {
                        var face = fEnumer.Current as Autodesk.Revit.DB.Face;
                        if (face != null)
                        {
                            if (face.MaterialElementId != ElementId.InvalidElementId)
                            {                                
                                checkMaterial(doc.GetElement(face.MaterialElementId) as Material, badMaterials, inst);
                            }
                        }
                    }
                }
                //Face
                if(gEnumer.Current is Face)
                {
                    var face = gEnumer.Current as Autodesk.Revit.DB.Face;
                    if (face.MaterialElementId != ElementId.InvalidElementId)
                    {
                        checkMaterial(doc.GetElement(face.MaterialElementId) as Material, badMaterials, inst);
                    }
                }
                
                //GeomInstance
                var gInst = gEnumer.Current as Autodesk.Revit.DB.GeometryInstance;
                // Recurses into the symbol geometry of nested instances, so materials of nested
                // families are credited to the outer instance.
                if(gInst != null && gInst.SymbolGeometry != null)
                {
                    var gEnum = gInst.SymbolGeometry;
                    getMaterialInfo(gEnum, inst, badMaterials);
                }
                
            }
        }

        /// <summary>
        /// This function checks if a material is glass or glazing and if it is it adds it to
        /// the hashtable of possibly bad materials. It ensures that no duplicates are added
        /// </summary>
        /// <param name="material"></param>
        /// <param name="badMaterials"></param>
        /// <param name="inst"></param>
        private void checkMaterial(Material material, Hashtable badMaterials, FamilyInstance inst)
        {
            string matName = material.Name.ToUpper();
            // Upper-casing makes the match case-insensitive; "GLAZ" covers names such as "Glazing"
            // and "Glazed".
            if (matName.Contains("GLASS") || matName.Contains("GLAZ"))
            {
                // Revit transparency runs from 0 to 100, so only materials that are almost opaque
                // are reported.
                if (material.Transparency <= 3)
                {
                    // Duplicates are matched by material name, not by id, so two materials with
                    // the same name share one entry.
                    if (hashContainsMaterial(material, badMaterials))
                    {
                        //this materials already exists so simply add this instance to the list
                        var tempInstList = getInstancesFromHash(material, badMaterials);
                        // Keeps each instance listed at most once per material, even when it has
                        // many faces using that material.
                        if (!tempInstList.Contains(inst))
                        {
                            tempInstList.Add(inst);
                        }
                    }
                    else
                    {
                        var instList = new List<FamilyInstance>();
                        instList.Add(inst);
                        badMaterials.Add(material, instList);
                    }
                }
            }
        }

        /// <summary>
        /// This is a helper function to retrieve a list of family instances from the hashtable
        /// </summary>
        /// <param name="mat">The material in question</param>
        /// <param name="materials">The hash table to get the family instances from</param>
        /// <returns></returns>
        private static List<FamilyInstance> getInstancesFromHash(Material mat, Hashtable materials)
        {
            var enumerator = materials.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var m = enumerator.Key as Material;
                if (m.Name == mat.Name)
                {
                    return (enumerator.Value as List<FamilyInstance>);
                }
            }
            return null;
        }

        /// <summary>
        /// This function checks if the hash of materials contains a material
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="materials"></param>
        /// <returns></returns>
        private static bool hashContainsMaterial(Material mat, Hashtable materials)
        {
            var enumerator = materials.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var m = enumerator.Key as Material;
                if (m.Name == mat.Name)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// This builds an HTML table of the results by iterating over the bad elements
        /// and writing the values that need to be in the table
        /// </summary>
        /// <param name="gcResult"></param>
        /// <returns>a table in HTML</returns>
        private static string buildMaterialTable(GlassCheckResult gcResult)
        {
            List<GlassCheckResultStruct> badElements = gcResult.BadElements;

            StringBuilder sb = new StringBuilder();

            sb.Append(String.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH></TR>",
                CheckResources.String_Material, 
                CommonResources.String_ID,
                CheckResources.String_Transparency,
                CheckResources.String_NumOfFamiliesUsing));

            // is there data to bind to the table?
            foreach (var r in badElements)
            {
                // Each family contributes one instance, so the instance count equals the number of
                // families using the material.
                sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>",
                    r.MaterialName, r.MaterialId, r.Transparency, r.Instances.Count);
            }

            sb.Append("</TABLE>");

            return sb.ToString();
        }
    }
}
