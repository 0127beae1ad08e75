/*
 * Finds the types of a Revit family whose parameter holds a given value, and picks, from a
 * candidate list, the type most similar to a source type. GetMatchingSymbols tests each type's
 * parameter through testParamValue. FindBestTypeMatch scores each candidate with
 * calculateSimilarity, which adds points for a name prefix and for each parameter whose value
 * equals the source's, using paramValuesAreTheSame. Tolerance is the only shared state, and only
 * the value test uses it; the similarity check compares doubles exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace BIMStandardsManager.Helpers
{
    public static class FamilyHelper
    {
        /// <summary>
        /// The largest absolute difference at which a requested double still equals the parameter's
        /// AsDouble value, so callers must pass values in Revit's internal units.
        /// </summary>
        private static double Tolerance = 0.000001d;

        /// <summary>
        /// Looks in the family's types and returns those that have matching parameter/value pairs
        /// </summary>
        /// <param name="fam"></param>
        /// <param name="def"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static List<FamilySymbol> GetMatchingSymbols(Family fam, Definition def, object value)
        {
            List<FamilySymbol> foundSyms = new List<FamilySymbol>();
            foreach(ElementId symId in fam.GetFamilySymbolIds())
            {
                FamilySymbol sym = fam.Document.GetElement(symId) as FamilySymbol;
                Parameter param = sym.get_Parameter(def);
                // Types that lack the parameter are skipped, not treated as errors.
                if(param != null)
                {
                    if (testParamValue(param, value))
                        foundSyms.Add(sym);
                }
            }

            // Returns null instead of an empty list when nothing matches, so callers must check
            // for null.
            if (foundSyms.Count == 0)
                return null;
            else
                return foundSyms;
        }

        /// <summary>
        /// Finds the single most similar type to the source symbol from the provided target symbol list.
        /// gives highest priority to length types.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        public static FamilySymbol FindBestTypeMatch(FamilySymbol source, List<FamilySymbol> targets)
        {
            // Scores are never negative, so the first target always beats -1. The strict
            // comparison keeps the earlier target on ties, and an empty list returns null.
            double highScore = -1;
            FamilySymbol bestMatch = null;
            foreach(FamilySymbol target in targets)
            {
                double score = calculateSimilarity(source, target);
                if(score > highScore)
                {
                    highScore = score;
                    bestMatch = target;
                }
            }
            return bestMatch;
        }

        /// <summary>
        /// calculates the similarity of 2 family symbols
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private static double calculateSimilarity(FamilySymbol source, FamilySymbol target)
        {
            //if the names are similar they are likely the closest match
            double val = 0;
            // This is a case-sensitive prefix test in either direction: "Door 900" and "Door 900
            // Fire" earn 5 points.
            if (source.Name.StartsWith(target.Name) || target.Name.StartsWith(source.Name))
                val += 5;

            //match up as many parameters as possible
            //length parameters count double
            foreach(Parameter param in source.Parameters)
            {
                // Parameters are paired by Definition, and source parameters that the target lacks
                // add nothing.
                Parameter trgtParam = target.get_Parameter(param.Definition);
                if (trgtParam == null)
                    continue;

                // For example, a name prefix plus equal width and height lengths plus one equal
                // text value scores 5 + 2 + 2 + 1 = 10.
                if (paramValuesAreTheSame(param, trgtParam))
                    if(param.Definition.ParameterType == ParameterType.Length)
                        val += 2;
                    else
                        val += 1;
            }

            return val;
        }

        private static bool paramValuesAreTheSame(Parameter p1, Parameter p2)
        {
            // Parameters of different ParameterType never count as equal, even if the stored
            // values match.
            if (p1.Definition.ParameterType != p2.Definition.ParameterType)
                return false;
            try
            {
                switch (p1.StorageType)
                {
                    case StorageType.Double:
                        // Doubles must match exactly here, unlike the Tolerance check in
                        // testParamValue.
                        return p1.AsDouble() == p2.AsDouble();
                    case StorageType.ElementId:
                        return p1.AsElementId().IntegerValue == p2.AsElementId().IntegerValue;
                    case StorageType.Integer:
                        return p1.AsInteger() == p2.AsInteger();
                    case StorageType.String:
                        return p1.AsString().Trim() == p2.AsString().Trim();
                    default:
                        return false;
                }
            } catch { }
            // Any exception thrown while reading or comparing values counts as not equal.
            return false;
        }

        private static bool testParamValue(Parameter param, object value)
        {
            try
            {
                switch (param.StorageType)
                {
                    case StorageType.Double:
                        // The value must be a boxed double, so a boxed int such as 5 fails here
                        // even when the parameter holds 5.0.
                        if (!(value is double))
                            return false;
                        double val = param.AsDouble();
                        if (Math.Abs((double)value - val) < Tolerance)
                            return true;
                        return false;
                    case StorageType.ElementId:
                        if (!(value is ElementId))
                            return false;
                        ElementId checkId = (ElementId)value;
                        ElementId id = param.AsElementId();
                        // Ids are compared by their integer value.
                        if (id.IntegerValue == checkId.IntegerValue)
                            return true;
                        return false;
                    case StorageType.Integer:
                        // A boxed long or short fails this type test.
                        if (!(value is int))
                            return false;
                        int intVal = (int)value;
                        int revitVal = param.AsInteger();
                        if (revitVal == intVal)
                            return true;
                        return false;
                    case StorageType.String:
                        // Both sides are trimmed and compared case-sensitively on the value's
                        // ToString, so the value 5 matches the stored text "5 ".
                        if (param.AsString().Trim() == value.ToString().Trim())
                            return true;
                        else
                            return false;
                    default:
                        return false;
                }
            }
            catch { }
            // Exceptions are swallowed, so failures read as no match.
            return false;
        }
    }
}
