using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Autodesk.Revit.DB;

namespace BIMStandardsManager.Helpers
{
    /// <summary>
    /// Builds the table behind a %ElemTable[p1,p2,...]% report token: one column per named
    /// parameter and one row per element.
    /// </summary>
    public static class ElementTableHelper
    {
        /// <summary>
        /// Columns are headed with the names as given; a repeated name (DataTable column names
        /// ignore case) gets no second column. A parameter is looked up by its name with the
        /// surrounding spaces removed, on the element and then on its type, or as a
        /// BuiltInParameter name. A parameter that is not found leaves the cell empty.
        /// </summary>
        public static DataTable GetTable(Document doc, List<Element> elements, string[] parameterNames)
        {
            DataTable table = new DataTable();
            List<string> columns = new List<string>();
            foreach (string name in parameterNames)
            {
                if (!table.Columns.Contains(name))
                {
                    table.Columns.Add(name, typeof(string));
                    columns.Add(name);
                }
            }

            if (elements == null)
            {
                return table;
            }

            foreach (Element e in elements)
            {
                DataRow row = table.NewRow();
                foreach (string column in columns)
                {
                    row[column] = getValue(doc, e, column.Trim());
                }
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// An HTML table with a header row of the column names and one row per data row.
        /// </summary>
        public static string BuildHTMLTable(DataTable table)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<TABLE border=1><TR>");
            foreach (DataColumn column in table.Columns)
            {
                sb.AppendFormat("<TH>{0}</TH>", column.ColumnName);
            }
            sb.Append("</TR>");
            foreach (DataRow row in table.Rows)
            {
                sb.Append("<TR>");
                foreach (DataColumn column in table.Columns)
                {
                    sb.AppendFormat("<TD>{0}</TD>", row[column]);
                }
                sb.Append("</TR>");
            }
            sb.Append("</TABLE>");
            return sb.ToString();
        }

        private static string getValue(Document doc, Element e, string parameterName)
        {
            Parameter p = findParameter(e, parameterName);
            if (p == null && e.GetTypeId() != ElementId.InvalidElementId && doc != null)
            {
                Element type = doc.GetElement(e.GetTypeId());
                if (type != null)
                {
                    p = findParameter(type, parameterName);
                }
            }
            if (p == null)
            {
                return string.Empty;
            }

            string value = null;
            if (p.StorageType == StorageType.String)
            {
                value = p.AsString();
            }
            else
            {
                value = p.AsValueString();
            }
            return value ?? string.Empty;
        }

        private static Parameter findParameter(Element e, string parameterName)
        {
            Parameter p = e.LookupParameter(parameterName);
            if (p == null)
            {
                BuiltInParameter bip;
                if (Enum.TryParse(parameterName, out bip))
                {
                    p = e.get_Parameter(bip);
                }
            }
            return p;
        }
    }
}
