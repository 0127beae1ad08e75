/*
 * Keeps a process-wide map from built-in parameters to their parameter types, filled through
 * AddToDict and read through FindParameterTypeFromBuiltinParameter.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;


namespace BIMStandardsManager.Helpers
{
    public static class ParameterHelper
    {
        private static Dictionary<BuiltInParameter, ParameterType> Dict_BuiltinParamMapToParamType = new Dictionary<BuiltInParameter,ParameterType>();



        public static void AddToDict(BuiltInParameter bip, Autodesk.Revit.DB.ParameterType paramType)
        {
            // INVALID keys, Invalid types and keys already present are ignored, so the first
            // mapping recorded for a parameter wins.
            if( (bip != BuiltInParameter.INVALID) && (paramType != ParameterType.Invalid) && (Dict_BuiltinParamMapToParamType.ContainsKey(bip) == false))
            {
                Dict_BuiltinParamMapToParamType.Add(bip, paramType);
            }
        }

        public static ParameterType FindParameterTypeFromBuiltinParameter(BuiltInParameter param)
        {
            // A parameter that was never added yields ParameterType.Invalid instead of an
            // exception.
            ParameterType paraType = ParameterType.Invalid;
            if( Dict_BuiltinParamMapToParamType.ContainsKey(param))
            {
                paraType = Dict_BuiltinParamMapToParamType[param];
            }
            return paraType;
        }
    }
}
