using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using Autodesk.Revit.DB;

namespace BIMStandardsManager
{
    /// <summary>
    /// The PlanCircuitFilter class is a Model Review Filter that selects circuits from Revit
    /// </summary>
    internal class PlanCircuitFilter : Filter
    {
        /// <summary>
        /// Null until Fill runs; after Fill it holds only circuits that passed every expression.
        /// </summary>
        List<PlanCircuitObject> _circuits = null;

        public List<PlanCircuitObject> GetCircuits()
        {
            return _circuits;
        }
        /// <summary>
        /// Returns a new list each call, so callers can change it without touching _circuits; null
        /// means Fill has not run.
        /// </summary>
        public override List<object> GetObjects()
        {
            if (_circuits == null)
            {
                return null;
            }
            return new List<object>(_circuits.ToArray());
        }
        public override void ToXML(XmlDocument doc, XmlElement parent)
        {
            XmlElement me = doc.CreateElement("Filter");
            parent.AppendChild(me);
            XmlAttribute type = doc.CreateAttribute("Type");
            type.InnerText = this.GetType().Name;
            me.Attributes.Append(type);

            // Expressions are written only when the list exists; an empty list still writes an
            // empty Expressions element.
            if (_expressions != null)
            {
                XmlElement expressions = doc.CreateElement("Expressions");
                me.AppendChild(expressions);

                if (_expressions != null)
                {
                    foreach (FilterExpression expression in _expressions)
                    {
                        XmlElement expressionNode = doc.CreateElement("Expression");
                        expressions.AppendChild(expressionNode);

                        // Every stored expression is assumed to be a PlanCircuitFilterExpression;
                        // any other type gives null here and the next call throws.
                        PlanCircuitFilterExpression pcExpression = expression as PlanCircuitFilterExpression;

                        pcExpression.ToXml(expressionNode);
                    }
                }
            }
        }

        /// <summary>
        /// Appends to any expressions already held rather than replacing them, so loading twice
        /// duplicates them.
        /// </summary>
        public override void FromXML(XmlDocument doc, XmlNode parent)
        {
            XmlNodeList expressionXmlNodes = parent.SelectNodes("./Expressions/Expression");

            if (expressionXmlNodes != null)
            {
                foreach (XmlNode expressionNode in expressionXmlNodes)
                {
                    PlanCircuitFilterExpression expression = new PlanCircuitFilterExpression();
                    expression.FromXml(expressionNode);
                    if (_expressions == null)
                    {
                        _expressions = new List<FilterExpression>();
                    }
                    _expressions.Add(expression);
                }
            }
        }
        // The element types that are supported here.
        public const string ID_Area = "Area";
        public const string ID_Level = "Level";
        public const string ID_Phase = "Phase";

        /// <summary>
        /// Rebuilds _circuits from scratch on every call; for a project with fewer than two external
        /// references the transaction is skipped but circuits are still collected.
        /// </summary>
        public override void Fill(CADModel model)
        {
            _invalidated = false;
            RevitDocument rfm = model as RevitDocument;
            Document doc = rfm.GetRevitDoc();

            _circuits = new List<PlanCircuitObject>();
            bool skipTransaction = false;

            // As of Revit 2017, opening a project file fills the cache with PlanCircuits.  That means, if we open a Revit project, fill
            // the cache (e.g. run the filter), then open a linked model, it is likely that the cache will be empty because the file that
            // was opened first is linked in the second one.

            // This appears to have changed in 2018.  We ran into the case where when we ran a PlanCircuit filter on a linked model, the
            // elements were not culled until we ran another filter on an element class.  Now, it appears that we require the transaction
            // we have below, but we don't want this on the first model, which must be a project.  So, the first step is to determine
            // if we have a project.  For desktop Revit, this is adequate.  If we have a linked model, we want to make sure that we
            // don't run the transaction because we get an error in 2018 regarding nested transactions that we don't see otherwise.

            // First, let's identify if this is a linked model.
            if (doc.PathName != "")
            {
                ModelPath mp = ModelPathUtils.ConvertUserVisiblePathToModelPath(doc.PathName);

                TransmissionData td = null;
                // Reading transmission data can fail for some paths; the failure is swallowed and
                // treated as having no transmission data.
                try
                {
                    // Read transmission data which contains external file reference paths and their references types.
                    td = TransmissionData.ReadTransmissionData(mp);
                }
                catch (Exception) { }
                if (td != null)
                {
                    // Getting references in the transmission data associated with the root model, if this is less than 2 it's a project
                    ICollection<ElementId> refIds = td.GetAllExternalFileReferenceIds();

                    // With fewer than two external file references this is a project, so the
                    // transaction is skipped.
                    if (refIds.Count < 2)
                    {
                        skipTransaction = true;
                    }
                    // Else, this is a linked file
                }
            }

            // Linked documents are refused outright, after the transmission-data check above.
            if (doc.IsLinked)
            {
                throw new InvalidOperationException("Trying to access PlanTopology in linked document, it is not supported.");
            }

            Transaction t = null;

            // The transaction only has to be open while the plan topologies are read; it is rolled
            // back below, so nothing in the model is changed.
            if (!skipTransaction)
            {
                t = new Transaction(doc, "workaround");
                t.Start();
            }

            // Circuits are gathered per phase, so one physical area can appear once for each phase
            // it exists in.
            foreach (Phase ph in doc.Phases)
            {
                foreach (PlanTopology pt in doc.get_PlanTopologies(ph))
                {
                    if (pt != null)
                    {
                        foreach (PlanCircuit pc in pt.Circuits)
                        {
                            if (pc != null)
                            {
                                PlanCircuitObject pco = new PlanCircuitObject(doc, pt, pc);
                                // A circuit is kept only when every expression accepts it.
                                if(evaluateExpressions(pco))
                                {
                                    _circuits.Add(pco);
                                }
                            }
                        }
                    }
                }
            }

            // Roll back rather than commit so the read leaves the document untouched.
            if (t != null && t.HasStarted())
            {
                t.RollBack();
                t.Dispose();
                t = null;
            }

            _filled = true;
            // Size becomes the number of matching circuits, replacing the default of one.
            _size = _circuits.Count;
        }

        /// <summary>
        /// Expressions are ANDed; the first failing one stops evaluation. Entries of another
        /// expression type are skipped and count as passing.
        /// </summary>
        private bool evaluateExpressions(PlanCircuitObject pco)
        {
            if (_expressions == null)
            {
                return true;  // having no filter will find everything
            }

            foreach (FilterExpression realFE in _expressions)
            {
                PlanCircuitFilterExpression pcExpression = realFE as PlanCircuitFilterExpression;
                if (pcExpression != null)
                {
                    if (pcExpression.Evaluate(pco) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override Dictionary<string, string> GetExpressionTypes()
        {
            Dictionary<string, string> expressionTypes = new Dictionary<string, string>();
            expressionTypes.Add(ID_Area, FilterHelper.GetStringFromFilterResources(ID_Area));
            expressionTypes.Add(ID_Level, FilterHelper.GetStringFromFilterResources(ID_Level));
            expressionTypes.Add(ID_Phase, FilterHelper.GetStringFromFilterResources(ID_Phase));

            return expressionTypes;
        }
        public override Dictionary<string, string> GetExpressionValues(string expressionType)
        {
            return null;  // use the output from the control box
        }
        /// <summary>
        /// Returns null for an unknown expression key. Area text must parse as a double, so "12.5"
        /// works but "12 m2" throws.
        /// </summary>
        public override FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value)
        {
            PlanCircuitFilterExpression pfc = null;

            if (expression == ID_Area)
            {
                double valueD = -1.0;
                bool success = double.TryParse(value, out valueD);
                if (!success)
                {
                    throw new ApplicationException(ExceptionResources.String_PleaseEnterAValidArea);
                }

                pfc = new PlanCircuitFilterExpression(PlanCircuitFilterExpression.PCexpressionType.Area, op, valueD);
            }
            else if (expression == ID_Level)
            {
                pfc = new PlanCircuitFilterExpression(PlanCircuitFilterExpression.PCexpressionType.LevelName, op, value);
            }
            else if (expression == ID_Phase)
            {
                pfc = new PlanCircuitFilterExpression(PlanCircuitFilterExpression.PCexpressionType.PhaseName, op, value);
            }

            return pfc;
        }
        public override void AddExpression(FilterExpression expression)
        {
            if (_expressions == null)
            {
                _expressions = new List<FilterExpression>();
            }

            _expressions.Add(expression);
        }
        /// <summary>
        /// Reference equality is used unless the expression type overrides Equals; removing one
        /// that is not present does nothing.
        /// </summary>
        public override void RemoveExpression(FilterExpression expression)
        {
            if (_expressions == null)
            {
                return;
            }

            _expressions.Remove(expression);
        }
        public override Type GetUIControl()
        {
            return typeof(Windows.FilterControls.PlanCircuitFilterControl);
        }
        public override void Invalidate()
        {
            _invalidated = true;
        }

    }
}
