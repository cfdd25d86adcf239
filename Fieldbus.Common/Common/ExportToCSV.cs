using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Fieldbus.Common.Common
{
    /// <summary>
    /// Writes lists (logs, reports) to CSV files through a DataTable.
    /// </summary>
    public static class ExportToCSV
    {
        /// <summary>
        /// One column per public instance property of T, one row per item, nulls as DBNull.
        /// </summary>
        public static DataTable ToDataTable<T>(IEnumerable<T> items)
        {
            DataTable table = new DataTable(typeof(T).Name);
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in properties)
            {
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }
            foreach (T item in items)
            {
                table.Rows.Add(properties.Select(p => p.GetValue(item, null) ?? DBNull.Value).ToArray());
            }
            return table;
        }

        /// <summary>
        /// Overwrites path with a header line and one comma-separated line per row (UTF-8 with BOM).
        /// </summary>
        public static void ToCSV(DataTable table, string path)
        {
            StringBuilder csv = new StringBuilder();
            csv.AppendLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName))));
            foreach (DataRow row in table.Rows)
            {
                csv.AppendLine(string.Join(",", row.ItemArray.Select(value => Quote(Convert.ToString(value)))));
            }
            File.WriteAllText(path, csv.ToString(), new UTF8Encoding(true));
        }

        private static string Quote(string field)
        {
            if (field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + field.Replace("\"", "\"\"") + "\"";
            }
            return field;
        }
    }
}
