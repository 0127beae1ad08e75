using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// A check that searches the circuits of the model and sees if each circuit has a room that has it as a boundry
    /// </summary>
    [Check("All Circuits Have Rooms", "Energy Analysis")]
    class AllCircuitsHaveRooms : Check
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of this check.</param>
        public AllCircuitsHaveRooms(string name, bool isCondition)
            : base(name, isCondition)
        {
            // Run casts this field back to PlanCircuitFilter, so any other filter type here makes
            // that cast yield null and Run fails.
            _filter = new PlanCircuitFilter();    // the filter used to get the circuits we need to test

            // Run and ParseReport cast the result to PlanCircuitResults; the framework must build
            // results of this type for those casts to hold.
            _resultsType = typeof(PlanCircuitResults);

            _outputMessageFail =
                "<B>%CheckName%: %CheckResult%</B>" +
                "<BR/><BR/>" +
                "<P>" + CheckResources.String_ThereWere + " %NumBadCircuits% " + CheckResources.String_CircuitsSpaces + ":</P><BR/>" +
                "%BadCircuitsTable%";

            _outputMessagePass =
                "<B>%CheckName%: %CheckResult%</B>" +
                "<BR/><BR/>" +
                "<P>" + CheckResources.String_ThereWereNoCircuits + "</P>";

            // Creating rooms changes what the listed room checks would find, so those checks are
            // marked as impacted by this correction.
            _correctable = true;
            _correctionImpactedTypes = new List<Type>();
            _correctionImpactedTypes.Add(typeof(NumberOfRooms));
            _correctionImpactedTypes.Add(typeof(RoomEnclosingRoom));
            _correctionImpactedTypes.Add(typeof(RoomHeightLevels));
            _correctionImpactedTypes.Add(typeof(RoomInnerBoundaries));
        }

        #endregion
       

        #region Virtual Method Overrides
        
        /// <summary>
        /// Perform the actual check
        /// </summary>
        /// <remarks>
        /// Note that in this implementation, the filter is required to be a PlanCircuitFilter
        /// </remarks>
        /// <param name="result">The result that this check should place its results in</param>
        public override void Run(CheckResult result)
        {
            // get a cast version of our filter
            PlanCircuitFilter pcFilter = _filter as PlanCircuitFilter;

            // get the circuits using it
            List<PlanCircuitObject> circuits = pcFilter.GetCircuits();

            // a list of bad circuits
            List<PlanCircuitObject> badCircuits = new List<PlanCircuitObject>();

            // get the topologies in the current model
            PlanTopologyInfo[] topologies = SessionManager.GetInstance().CurrentModel.GetPlanTopologiesWithRooms();

            // With either list null, nothing is flagged and the check passes.
            if (topologies != null && circuits != null)
            {
                foreach (PlanCircuitObject circuit in circuits)
                {
                    if (circuit.Level != null)
                    {
                        foreach (PlanTopologyInfo topology in topologies)
                        {
                            // A circuit is bad only if it has no room and some room-bearing
                            // topology shares both its level and its phase. A circuit on a level
                            // with no rooms at all is not reported.
                            if (topology.Level != null && circuit.Level.Id.IntegerValue == topology.Level.Id.IntegerValue &&
                                    circuit.Phase.Id.IntegerValue == topology.Phase.Id.IntegerValue && circuit.HasRoom == false)
                            {
                                // Each matching topology adds the circuit again, so two topologies
                                // with the same level and phase list the same circuit twice.
                                badCircuits.Add(circuit);
                            }
                        }
                    }
                }
            }

            // cast result to the one we expect
            PlanCircuitResults currentRes = result as PlanCircuitResults;

            // ParseReport and BuildItemTree read only this list, so it is set even when it is
            // empty.
            currentRes.BadElements = badCircuits;

            // set the status off the results
            if (badCircuits.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
        }

        /// <summary>
        /// Gets the report variables for this check.
        /// </summary>
        /// <returns>
        /// A list of the report variables for this check instance.
        /// </returns>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> retList = base.GetReportVariables();
            retList.Add(
                new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofBadCircuits, "%NumBadCircuits%"));
            retList.Add(
                new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_BadCircuitsTable, "%BadCircuitsTable%"));
            return retList;
        }

        /// <summary>
        /// Parse the report variables for this check.
        /// </summary>
        /// <param name="result">The result of the run method for this code.</param>
        /// <param name="report">The output report.</param>
        public override void ParseReport(CheckResult result, ref string report)
        {
            PlanCircuitResults res = result as PlanCircuitResults;

            if (report.Contains("%NumBadCircuits%"))
            {
                report = report.Replace("%NumBadCircuits%", res.BadElements.Count.ToString());
            }

            if (report.Contains("%BadCircuitsTable%"))
            {
                report = report.Replace("%BadCircuitsTable%", buildCircuitsTable(res.BadElements));
            }
        }

        /// <summary>
        /// Build up the contents of the tree node for this check.
        /// </summary>
        /// <param name="result">The results of running this check.</param>
        /// <param name="node">The node to add children too (and modify it's name as needed).</param>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            PlanCircuitResults res = result as PlanCircuitResults;

            // This keys one parent node per level and phase pair, so circuits sharing a pair are
            // grouped under one node in list order.
            Hashtable hash = new Hashtable();

            foreach (PlanCircuitObject badCircuit in res.BadElements)
            {
                // The label joins both names into one key; a circuit here always has a level,
                // because Run skips circuits without one.
                string nodeStr = string.Format("{0}: {1} / {2}: {3}", CommonResources.String_Level, badCircuit.Level.Name,
                    CheckResources.String_Phase, badCircuit.Phase.Name);
                if (!hash.ContainsKey(nodeStr))
                {
                    TreeNode newNode = new TreeNode(nodeStr);
                    hash.Add(nodeStr, newNode);
                    node.Nodes.Add(newNode);
                }

                TreeNode phaseNode = (TreeNode)hash[nodeStr];

                // The area is formatted to two decimal places for display.
                string area = UnitHelper.Parser.ParseArea(badCircuit.Area, 2);
                TreeNode circuitNode = new TreeNode(string.Format("{0} {1} / {2}: {3}", CheckResources.String_CircuitSides, badCircuit.NumSides,
                    CheckResources.String_Area, area));

                phaseNode.Nodes.Add(circuitNode);
            }
        }

        /// <summary>
        /// Correct the elements.
        /// </summary>
        /// <param name="res">The result to be corrected.</param>
        /// <remarks>
        /// This will create the rooms that are needed, but will very likely not 
        /// give them the correct level to belong too - the user will have to
        /// do this themselves 
        /// </remarks>
        public override void Correct(CheckResult res)
        {
            PlanCircuitResults result = res as PlanCircuitResults;

            // get the current document
            RevitDocument currentDoc = SessionManager.GetInstance().CurrentModel;
            Document doc = currentDoc.GetRevitDoc();

            // and create a transaction to modify it
            Transaction tran = new Transaction(doc, Name);
            // Any failure while creating rooms rolls back every room made in this pass, so either
            // all circuits get rooms or none do.
            try
            {
                tran.Start();

                // sadly the Unbound versions of this do not work - so we have to use the bound versions...
                foreach (PlanCircuitObject pco in result.BadElements)
                {
                    // The room is made first without placement in the circuit's phase, then placed
                    // into the circuit on the next line.
                    Room room = doc.Create.NewRoom(pco.Phase);
                    doc.Create.NewRoom(room, pco.CircuitElement);
                }

                tran.Commit();
            }
            catch
            {
                tran.RollBack();
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Builds the text for a table that includes the circuits.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <returns>Some html code defining a table that shows the results.</returns>
        private static string buildCircuitsTable(List<PlanCircuitObject> results)
        {
            // Each circuit gives one row; an empty list gives a table with only the header row.
            StringBuilder tableStrBuilder = new StringBuilder();

            tableStrBuilder.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH></TR>",
                CommonResources.String_Level, CheckResources.String_Phase, CheckResources.String_Area, CheckResources.String_NoOfSides,
                CheckResources.String_HasRoom));

            foreach (PlanCircuitObject pco in results)
            {
                string area = UnitHelper.Parser.ParseArea(pco.Area, 2);

                tableStrBuilder.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD></TR>",
                    pco.Level.Name, pco.Phase.Name, area, pco.NumSides, pco.HasRoom);
            }

            tableStrBuilder.Append("</TABLE>");

            return tableStrBuilder.ToString();
        }

        #endregion

    }
}
