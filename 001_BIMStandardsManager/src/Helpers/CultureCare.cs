/*
 * Converts an object to text, applying the given culture only when the object implements
 * IConvertible, otherwise using its own ToString.
 */
using System;
using System.Globalization;

namespace BIMStandardsManager.Helpers
{
    public static class CultureCare
    {
        public static string ConvertObjectToString(Object obj, CultureInfo cltInfo)
        {
            if (obj is IConvertible)
                return (obj as IConvertible).ToString(cltInfo);
           
            return obj.ToString();
        }
    }
}
