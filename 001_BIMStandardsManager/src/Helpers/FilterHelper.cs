/*
 * Collects Revit elements from a document by category, by class, or by exact runtime type, and
 * provides a few helpers for true/false display text and filter-value combo boxes. Class requests
 * go through FilterOutClass or FilterOutCurves. These either narrow a FilteredElementCollector
 * directly, or scan a base set for elements of one runtime type and rebuild a collector from the
 * matching ids with BuildupCollectorFrom. The scanning paths return null when nothing matches,
 * while the direct OfClass and WherePasses paths return a collector that may be empty, so callers
 * must handle both. The only shared state is a parameter display-name dictionary that is built on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using Autodesk.Revit.Exceptions;
using System.Windows;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Helpers
{
    public class FilterHelper
    {
        /// <summary>
        /// These are dictionary keys used by BuildupTrueFalseDict; the text shown for them comes
        /// from FilterResources.
        /// </summary>
        public const string ID_TRUE = "TRUE";
        public const string ID_FALSE = "FALSE";
        public const string ID_ALL = "ALL";

        /// <summary>
        /// Returns the elements of category cat, element types included, as a list built when the
        /// call is made.
        /// </summary>
        public static List<Element> FilterOut(Document doc, BuiltInCategory cat)
        {
            FilteredElementCollector fec = new FilteredElementCollector(doc);
            return fec.WherePasses(new ElementCategoryFilter(cat)).ToList();
        }

        /// <summary>
        /// Class-based counterpart of the category overload; which elements match follows Revit's
        /// OfClass handling of t.
        /// </summary>
        public static List<Element> FilterOut(Document doc, System.Type t)
        {
            FilteredElementCollector fec = new FilteredElementCollector(doc);
            fec.OfClass(t);
            return fec.ToList();
        }

        /// <summary>
        /// Filter elements belonging to class T out of the document {doc}
        /// </summary>
        public static List<T> FilterOut<T>(Document doc) where T : Element
        {
            FilteredElementCollector fec = new FilteredElementCollector(doc);
            fec.OfClass(typeof(T));

            // Each element that passes OfClass(typeof(T)) is cast to T, giving a typed list.
            return fec.Cast<Element>().ToList().ConvertAll(e => (T)e);
        }

        public static FilteredElementCollector CollectorContainingAllElements(Document doc)
        {
            // Every element either is an element type or is not, so the union of these two
            // collectors covers the whole document.
            FilteredElementCollector c1 = new FilteredElementCollector(doc).WhereElementIsElementType();
            FilteredElementCollector c2 = new FilteredElementCollector(doc).WhereElementIsNotElementType();
            FilteredElementCollector c = c1;
            // c refers to the same collector object as c1, so the union is applied to c1 and that
            // collector is returned.
            c.UnionWith(c2);
            return c;
        }

        /// <summary>
        /// Picks curve elements of kind t. Exact curve base types map to a CurveElementFilter on
        /// the curve type. Types derived from DetailCurve or ModelCurve go to a runtime-type scan,
        /// and AreaReinforcementCurve has its own scan. Any other t throws. The scan branches can
        /// return null when nothing matches.
        /// </summary>
        public static FilteredElementCollector FilterOutCurves(Document doc, System.Type t)
        {
            FilteredElementCollector col_AllKindCurves = new FilteredElementCollector(doc).OfClass(typeof(CurveElement));
            if(t == typeof(CurveElement))
            {
                // Asking for CurveElement itself returns every curve, with no curve-type filter.
                return col_AllKindCurves;
            }else if( t == typeof(CurveByPoints))
            {
                // CurveByPoints elements are picked out through the CurveByPoints curve type,
                // not by their own class.
                CurveElementFilter f = new CurveElementFilter(CurveElementType.CurveByPoints);
                return col_AllKindCurves.WherePasses(f);
            }
            else if (t == typeof(DetailCurve))
            {
                CurveElementFilter f = new CurveElementFilter(CurveElementType.DetailCurve);
                return col_AllKindCurves.WherePasses(f);
            }
            else if(t.IsSubclassOf(typeof(DetailCurve)))
            {
                // Derived types are matched by exact runtime type among the detail curves, not by
                // a curve-type filter.
                return FilterOutDetaillCurveFurther(doc, col_AllKindCurves, t);
            }
            else if (t == typeof(SymbolicCurve))
            {
                CurveElementFilter f = new CurveElementFilter(CurveElementType.SymbolicCurve);
                return col_AllKindCurves.WherePasses(f);
            }
            else if (t == typeof(ModelCurve))
            {
                CurveElementFilter f = new CurveElementFilter(CurveElementType.ModelCurve);
                return col_AllKindCurves.WherePasses(f);
            }
            else if( t.IsSubclassOf(typeof(ModelCurve)))
            {
                // Same approach as the DetailCurve subclasses, but searched among model curves.
                return FilterOutModelCurveFurther(doc, col_AllKindCurves, t);
            }
            else if( t == typeof(Autodesk.Revit.DB.Structure.AreaReinforcementCurve)  )
            {
                // Area reinforcement curves are found by exact runtime type across all curves.
                return FilterOutAreaReinforcementCurveFurther(doc, col_AllKindCurves);
            }
            else
            {
                // Example: t = typeof(Wall) matches no branch and throws, with the resource
                // message followed by "Wall".
                throw new System.ApplicationException(BIMStandardsManager.Resources.ExceptionResources.String_TypeNotSupportedYet + t.Name);
            }
        }

        /// <summary>
        /// Keeps the curves whose runtime type is exactly AreaReinforcementCurve, then builds a
        /// collector of types and instances from their ids; the result is null if there are none.
        /// </summary>
        public static FilteredElementCollector FilterOutAreaReinforcementCurveFurther(Document doc, FilteredElementCollector allCurveCollector)
        {
            List<Autodesk.Revit.DB.ElementId> eidList = new List<ElementId>();
            foreach (Element e in allCurveCollector.ToList<Element>())
            {
                if( e.GetType() == typeof(Autodesk.Revit.DB.Structure.AreaReinforcementCurve) )
                {
                    eidList.Add(e.Id);
                }
            }
            return BuildupCollectorFrom(doc, eidList);
        }

        /// <summary>
        /// Narrows to detail curves and keeps those whose runtime type equals t exactly, so
        /// instances of classes derived further from t are left out. It then rebuilds a collector
        /// from the ids with the same detail-curve filter applied again, and returns null if no
        /// element matches.
        /// </summary>
        public static Autodesk.Revit.DB.FilteredElementCollector FilterOutDetaillCurveFurther(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.FilteredElementCollector allCurveCollector, System.Type t)
        {
            CurveElementFilter f = new CurveElementFilter(CurveElementType.DetailCurve);
            FilteredElementCollector fCollector = allCurveCollector.WherePasses(f);
            List<ElementId> eidList = new List<ElementId>();
            foreach(Element e in fCollector.ToList<Element>())
            {
                if( e.GetType() == t)
                {
                    eidList.Add(e.Id);
                }
            }

            return BuildupCollectorFrom(doc, eidList, f);
        }
        
        
        /// <summary>
        /// Same as the detail-curve version, but over model curves with the ModelCurve curve-type
        /// filter.
        /// </summary>
        public static Autodesk.Revit.DB.FilteredElementCollector FilterOutModelCurveFurther(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.FilteredElementCollector allCurveCollector, System.Type t)
        {
            CurveElementFilter f = new CurveElementFilter(CurveElementType.ModelCurve);
            FilteredElementCollector fCollector = allCurveCollector.WherePasses(f);
            List<ElementId> eidList = new List<ElementId>();
            foreach (Element e in fCollector.ToList<Element>())
            {
                if (e.GetType() == t)
                {
                    eidList.Add(e.Id);
                }
            }

            return BuildupCollectorFrom(doc, eidList, f);
        }

        /// <summary>
        /// Builds a collector limited to ids and narrowed again by filter. An empty id list gives
        /// null rather than an empty collector, so callers must check for null.
        /// </summary>
        public static FilteredElementCollector BuildupCollectorFrom(Document doc, List<ElementId> ids, ElementFilter filter)
        {
            if (ids.Count != 0)
            {
                FilteredElementCollector notTypeCollector = new FilteredElementCollector(doc, ids);
                notTypeCollector.WherePasses(filter);
                return notTypeCollector;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds an id-limited collector that covers both element types and non-types among ids,
        /// so no id is lost to the type split; returns null for an empty list.
        /// </summary>
        public static FilteredElementCollector BuildupCollectorFrom(Document doc, List<ElementId> ids)
        {
            if (ids.Count != 0)
            {
                FilteredElementCollector typeCollector = new FilteredElementCollector(doc, ids).WhereElementIsElementType();
                FilteredElementCollector notTypeCollector = new FilteredElementCollector(doc, ids).WhereElementIsNotElementType();

                // totalCollector is the same object as typeCollector, and the non-type set is
                // unioned into it.
                FilteredElementCollector totalCollector = typeCollector;
                totalCollector.UnionWith(notTypeCollector);
                return totalCollector;
            }else
            {
                return null;
            }
        }

        /// <summary>
        /// Scans non-type elements and keeps those whose runtime type is exactly sonType. For
        /// example, sonType = typeof(Mullion) keeps Mullion instances but not instances of a class
        /// derived from Mullion. Returns null when none match.
        /// </summary>
        public static FilteredElementCollector FilterOutSubClassOfElement(Document doc, System.Type sonType)
        {
            FilteredElementCollector col = new FilteredElementCollector(doc).WhereElementIsNotElementType();
            List<Autodesk.Revit.DB.ElementId> eidList = new List<ElementId>();
            foreach( Element e in col.ToList())
            {
                if( e.GetType() == sonType)
                {
                    eidList.Add(e.Id);
                }
            }

            return BuildupCollectorFrom(doc, eidList);
        }

        /// <summary>
        /// The same exact-type scan, but over element types only; returns null when none match.
        /// </summary>
        public static FilteredElementCollector FilterOutSubClassOfElementType(Document doc, System.Type sonType)
        {
            FilteredElementCollector col = new FilteredElementCollector(doc).WhereElementIsElementType();
            List<ElementId> eidList = new List<ElementId>();
            foreach (Element e in col.ToList())
            {
                if (e.GetType() == sonType)
                {
                    eidList.Add(e.Id);
                }
            }

            return BuildupCollectorFrom(doc, eidList);
        }

        /// <summary>
        /// Applies OfClass(parentClass) before the exact-type check, so only elements that pass
        /// that class filter are examined. For example, HostedSweep types are looked for among
        /// HostObject elements.
        /// </summary>
        public static FilteredElementCollector FilterOutSubClassOfParentClass(Document doc, System.Type sonType, System.Type parentClass)
        {
            FilteredElementCollector col = new FilteredElementCollector(doc).OfClass(parentClass);
            List<ElementId> eidList = new List<ElementId>();
            foreach (Element e in col.ToList())
            {
                if (e.GetType() == sonType)
                {
                    eidList.Add(e.Id);
                }
            }

            return BuildupCollectorFrom(doc, eidList);
        }


        /// <summary>
        /// Returns the non-type elements whose runtime type is exactly Material, or null if there
        /// are none.
        /// </summary>
        public static FilteredElementCollector FilterOutClassMaterial(Document doc)
        {
            FilteredElementCollector col = new FilteredElementCollector(doc).WhereElementIsNotElementType();
            List<ElementId> eidList = new List<ElementId>();
            foreach (Element e in col.ToList())
            {
                if (e.GetType() == typeof(Material))
                {
                    eidList.Add(e.Id);
                }
            }

            return BuildupCollectorFrom(doc, eidList);
        }

        /// <summary>
        /// Unlike FilterOutAreaReinforcementCurveFurther, this also accepts classes derived from
        /// AreaReinforcementCurve, and it applies the CurveElement class filter again to the
        /// id-limited collector.
        /// </summary>
        public static FilteredElementCollector FilterOutAreaReinforcementCurve(Document doc)
        {
            ElementClassFilter CurveElementFilter = new ElementClassFilter(typeof(CurveElement));
            FilteredElementCollector curveCollector = new FilteredElementCollector(doc);
            curveCollector.WherePasses(CurveElementFilter);

            var eidList = from Element e in curveCollector
                          where ( e.GetType() == typeof(Autodesk.Revit.DB.Structure.AreaReinforcementCurve) || e.GetType().IsSubclassOf(typeof(Autodesk.Revit.DB.Structure.AreaReinforcementCurve)) )
                          select e.Id;

            return BuildupCollectorFrom(doc, eidList.ToList(), CurveElementFilter);
        }

        /// <summary>
        /// Chooses which set to scan based on t. Material, ConnectorElement, CombinableElement,
        /// Mullion and Panel scan non-type elements. The reinforcement, annotation symbol and truss
        /// types scan element types. HostedSweep, AnnotationSymbol and the tag types scan
        /// HostObject, FamilyInstance or FamilySymbol. AreaReinforcementCurve has its own scan.
        /// Each test accepts t or any subclass, but most scans then match the runtime type exactly.
        /// Types not listed fall through to OfClass(t). Scan branches return null when nothing
        /// matches, while the fallback returns a collector that may be empty.
        /// </summary>
        public static FilteredElementCollector FilterOutClass(Document doc, System.Type t)
        {
            FilteredElementCollector col = new FilteredElementCollector(doc);
            if( t == typeof(Material) || t.IsSubclassOf(typeof(Material)) )
            {
                col = FilterOutSubClassOfElement(doc, t);
                return col;
            }else if( (t == typeof(ConnectorElement)) || ( t.IsSubclassOf(typeof(ConnectorElement))) )
            {
                col = FilterOutSubClassOfElement(doc, t);
                return col;
            }else if ( ( t == typeof(HostedSweep)) || ( t.IsSubclassOf(typeof(HostedSweep))) )
            {
                // Hosted sweeps are looked up among HostObject instances rather than across all
                // non-type elements.
                col = FilterOutSubClassOfParentClass(doc, t, typeof(HostObject));
                return col;
            }else if( (t == typeof(CombinableElement) ) || (t.IsSubclassOf(typeof(CombinableElement))) )
            {
                col = FilterOutSubClassOfElement(doc, t);
                return col;
            }else if( t == typeof(Mullion) || t.IsSubclassOf(typeof(Mullion)) )
            {
                col = FilterOutSubClassOfElement(doc, t);
                return col;
            }else if ( t == typeof(Autodesk.Revit.DB.Panel) || t.IsSubclassOf(typeof(Autodesk.Revit.DB.Panel)) )
            {
                col = FilterOutSubClassOfElement(doc, t);
                return col;
            }else if( t == typeof(AnnotationSymbol) || t.IsSubclassOf(typeof(AnnotationSymbol)) )
            {
                // Annotation symbols are looked up among FamilyInstance elements.
                col = FilterOutSubClassOfParentClass(doc, t, typeof(FamilyInstance));
                return col;
            }else if ( t == typeof(Autodesk.Revit.DB.Structure.AreaReinforcementType) || t.IsSubclassOf(typeof(Autodesk.Revit.DB.Structure.AreaReinforcementType)) )
            {
                col = FilterOutSubClassOfElementType(doc, t);
                return col;
            }else if( t == typeof(Autodesk.Revit.DB.Structure.PathReinforcementType) || t.IsSubclassOf(typeof(Autodesk.Revit.DB.Structure.PathReinforcementType)) )
            {
                col = FilterOutSubClassOfElementType(doc, t);
                return col;
            }else if( t == typeof(AnnotationSymbolType) || t.IsSubclassOf(typeof(AnnotationSymbolType)) )
            {
                col = FilterOutSubClassOfElementType(doc, t);
                return col;
            }else if( t == typeof(Autodesk.Revit.DB.Architecture.RoomTagType) || t.IsSubclassOf(typeof(Autodesk.Revit.DB.Architecture.RoomTagType)) )
            {
                // Room, space and area tag types are looked up among FamilySymbol elements.
                col = FilterOutSubClassOfParentClass(doc, t, typeof(FamilySymbol));
                return col;
            }else if ( t == typeof(Autodesk.Revit.DB.Mechanical.SpaceTagType) || t.IsSubclassOf(typeof(Autodesk.Revit.DB.Mechanical.SpaceTagType)) )
            {
                col = FilterOutSubClassOfParentClass(doc, t, typeof(FamilySymbol));
                return col;
            }else if( t == typeof(AreaTagType) || t.IsSubclassOf(typeof(AreaTagType)) )
            {
                col = FilterOutSubClassOfParentClass(doc, t, typeof(FamilySymbol));
                return col;
            }else if ( t == typeof(Autodesk.Revit.DB.Structure.TrussType) || t.IsSubclassOf(typeof(Autodesk.Revit.DB.Structure.TrussType)) )
            {
                col = FilterOutSubClassOfElementType(doc, t);
                return col;
            }
            else if( t == typeof(Autodesk.Revit.DB.Structure.AreaReinforcementCurve) || t.IsSubclassOf(typeof(Autodesk.Revit.DB.Structure.AreaReinforcementCurve)) )
            {
                col = FilterOutAreaReinforcementCurve(doc);
                return col;
            }
            else
            {
                // Fallback: applies a plain class filter to the fresh collector.
                col.OfClass(t);
                return col;
            }
        }

        ///<summary>
        ///visible element in current view doc
        //element within view
        ///</summary>
        public static ElementSet GetElementsFromDocView(Document doc, Autodesk.Revit.DB.View view)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc, view.Id);//only visible element in current view
            // Element types are excluded, so only placed instances end up in the set.
            collector.WhereElementIsNotElementType();
            ElementSet docElemsInView = new ElementSet();
            IList<Element> allElems = collector.ToList<Element>();
            if (allElems != null)
            {
                foreach (Element elemInView in allElems)
                {
                    // Each collected element is copied into an ElementSet, which is the collection
                    // type this method returns.
                    docElemsInView.Insert(elemInView);
                }
            }

            return docElemsInView;
        }

        /// <summary>
        /// Build a Dictionary of "ID_TRUE/ID_FALSE <--> TRUE/FALSE" string
        /// </summary>
        public static Dictionary<string, string> BuildupTrueFalseDict()
        {
            // Maps ID_TRUE and ID_FALSE to their localized display strings; a new dictionary is
            // built on each call.
            Dictionary<string, string> rDict = new Dictionary<string, string>();
            rDict.Add(ID_TRUE, BIMStandardsManager.Resources.FilterResources.TRUE);
            rDict.Add(ID_FALSE, BIMStandardsManager.Resources.FilterResources.FALSE);
            return rDict;
        }

        public static string DisplayNameFor(bool value)
        {
            // Returns the same display text that BuildupTrueFalseDict uses, so a bool shown here
            // matches the dictionary entries.
            return value ? BIMStandardsManager.Resources.FilterResources.TRUE : BIMStandardsManager.Resources.FilterResources.FALSE;
        }


        /// <summary>
        /// Fills cbFilterValue with the selectable values for expressionTypeName. If the value
        /// dictionary is null, the box switches to an editable DropDown and the method returns,
        /// leaving any earlier data source in place. Otherwise the box becomes a fixed DropDownList
        /// bound to the dictionary, and its first entry is selected.
        /// </summary>
        public static void BindFilterValueComboBoxControl(String expressionTypeName, Filter _filter, ComboBox cbFilterValue)
        {
            Dictionary<string, string> RilterValuesDict = _filter.GetExpressionValues(expressionTypeName);
            if (RilterValuesDict == null)
            {
                cbFilterValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
                return;
            }

            cbFilterValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // The old data source and bindings are cleared before the members are reassigned, so
            // the new DisplayMember and ValueMember apply to a fresh binding.
            cbFilterValue.DataSource = null;
            cbFilterValue.DataBindings.Clear();
            // A BindingSource over a dictionary lists KeyValuePair items, so Value is the text
            // shown and Key becomes the SelectedValue.
            cbFilterValue.DisplayMember = "Value";
            cbFilterValue.ValueMember = "Key";
            //define Binding source to display 
            cbFilterValue.DataSource = new BindingSource(RilterValuesDict, string.Empty);

            cbFilterValue.SelectedIndex = 0;
        }

        /// <summary>
        /// Find the relevant string saved in resource file
        /// </summary>
        public static string GetStringFromFilterResources(string ID)
        {
            // ResourceManager.GetString returns null when ID is not a resource name.
            return BIMStandardsManager.Resources.FilterResources.ResourceManager.GetString(ID);
        }

        public static Dictionary<string, string> ParameterNameDisplayDict
        {
            get
            {
                // Built on first access from every built-in parameter that EnumDisplayHelper
                // lists. Entries are keyed by enum name, and each display text is prefixed with
                // the ID_ParameterColon resource. Later reads reuse the same dictionary, and Add
                // throws if two entries share a Name.
                if( mParameterNameDisplayDict == null)
                {
                    mParameterNameDisplayDict = new Dictionary<string, string>();
                    List<EnumDisplayHelper.EnumDisplay> allParameters = EnumDisplayHelper.Instance.ListOfBuiltInParameter;
                    foreach (EnumDisplayHelper.EnumDisplay ed in allParameters)
                    {
                        mParameterNameDisplayDict.Add(ed.Name, BIMStandardsManager.Resources.FilterResources.ID_ParameterColon + ed.Display);
                    }
                }
                return mParameterNameDisplayDict;
            }
        }
        /// <summary>
        /// Cache behind ParameterNameDisplayDict; it stays null until the first read.
        /// </summary>
        private static Dictionary<string, string> mParameterNameDisplayDict = null;
    }
}
