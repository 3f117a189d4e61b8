/*
 * Extension methods that turn data rows, strings, objects and JSON arrays into dictionaries,
 * numbers and DataTables. The number parsers never throw: null or unparsable input gives -1, so a
 * failure looks the same as a real -1. FilterTable and ToDataTable build new tables rather than
 * changing their input.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;

namespace MELBELIO
{
    public static class DataConverter
    {
        public static Dictionary<string, string> ToDictionary(this DataRow row)
        {
            // Values go through ToString, so a DBNull cell becomes "". Column names are unique
            // within a table, so ToDictionary cannot hit a duplicate key.
            return row.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c].ToString());
        }

        /// <summary>
        /// For example, "12" gives 12, while "abc", "1.5" or null give -1.
        /// </summary>
        public static int ToInt(this string str)
        {
            if (int.TryParse(str, out int value))
            {
                return value;
            }
           
            return -1;
        }

        /// <summary>
        /// Parses the object's ToString text, so a boxed 7 or the string "7" both give 7.
        /// </summary>
        public static int ToInt(this object obj)
        {
            if (obj != null)
            {
                if (int.TryParse(obj.ToString(), out int value))
                {
                    return value;
                }
            }

            return -1;
        }

        public static double ToDouble(this string str)
        {
            if (double.TryParse(str, out double value))
            {
                return value;
            }

            return -1d;
        }

        public static double ToDouble(this object obj)
        {
            if (obj != null)
            {
                if (double.TryParse(obj.ToString(), out double value))
                {
                    return value;
                }

                return -1d;
            }

            return -1d;
        }

        public static decimal ToDecimal(this string str)
        {
            if (decimal.TryParse(str, out decimal value))
            {
                return value;
            }

            return -1;
        }

        public static decimal ToDecimal(this object obj)
        {
            if (obj != null)
            {
                if (decimal.TryParse(obj.ToString(), out decimal value))
                {
                    return value;
                }

                return -1;
            }

            return -1;
        }

        /// <summary>
        /// The row's Item must be a DataRowView, meaning the grid is bound to a DataTable or
        /// DataView; any other item makes the cast throw.
        /// </summary>
        public static DataRow ToDataRow(this DataGridRow row)
        {
            DataRow selectedRow = ((DataRowView)row.Item).Row;

            return selectedRow;
        }

        public static DataTable FilterTable(this DataTable table, string query)
        {
            DataView view = new DataView(table);

            // On an empty table the filter is never set, so a malformed query only throws when the
            // table has rows.
            if (table.Rows.Count > 0)
            {
                view.RowFilter = query;
            }

            // ToTable copies the rows that pass the filter, with all columns, into a new table;
            // the source table is left as it was.
            table = view.ToTable();

            return table;
        }

        /// <summary>
        /// Input that is not a JArray, or an empty array, gives a table with no columns and no
        /// rows. Each element is cast to JObject, so an element that is not an object throws.
        /// </summary>
        public static DataTable ToDataTable(this object obj)
        {
            DataTable dataTable = new DataTable();

            if (obj is JArray jArray && jArray.Count > 0)
            {                
                // Columns come from the first object; a property that appears only in a later
                // item gets its column when that item is reached.
                JObject firstObject = (JObject)jArray[0];
                
                foreach (JProperty property in firstObject.Properties())
                {                    
                    dataTable.Columns.Add(property.Name);                    
                }
                
                foreach (JObject item in jArray)
                {                    
                    DataRow row = dataTable.NewRow();
                    
                    foreach (JProperty property in item.Properties())
                    {
                        if (!dataTable.Columns.Contains(property.Name))
                            dataTable.Columns.Add(property.Name);
                        // Every column is a string column. A nested object or array is stored as
                        // its JSON text, and properties missing from an item leave DBNull in that
                        // row.
                        row[property.Name] = property.Value.ToString();
                    }

                    dataTable.Rows.Add(row);
                }
            }

            return dataTable;
        }
    }
}
