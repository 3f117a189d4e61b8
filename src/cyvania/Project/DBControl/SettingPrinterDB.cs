/*
 * Stores printer settings in the setting_printer table of database.db, with a number, name,
 * device, label, label name and type per row, all kept as text. Each method opens its own
 * connection to the file, runs one insert, update, delete or select through the library's SQLite
 * wrapper, and closes the connection. Update and delete select their row through a Clause matching
 * _ID to idx rather than through hand-built SQL.
 */
using System.Linq;
using System.Data;
using MELBELIO.Library.Database;
using static MELBELIO.Library.Database.Clause;

namespace cyvania.Project.DBControl
{
    public class SettingPrinterDB
    {
        public const string TABLE_NAME = "setting_printer";
        public const string PRINTER_NAME = "printer_name";
        public const string PRINTER_DEVICE = "printer_device";
        public const string PRINTER_LABEL = "printer_label";
        public const string PRINTER_LABEL_NAME = "printer_label_name";
        public const string PRINTER_NUMBER = "printer_number";
        public const string PRINTER_TYPE = "printer_type";

        /// <summary>
        /// With isSetup true, creates the table and adds the six text columns; otherwise the
        /// constructor does nothing.
        /// </summary>
        public SettingPrinterDB(bool isSetup = false)
        {

            if (isSetup)
            {
                MELBELIO.Library.Database.SQLite _sqlite = new MELBELIO.Library.Database.SQLite("database.db");
                _sqlite.CreateTable(TABLE_NAME);
                _sqlite.AddColumn(TABLE_NAME, PRINTER_NAME, MELBELIO.Library.Database.SQLite.DataType.TEXT);
                _sqlite.AddColumn(TABLE_NAME, PRINTER_DEVICE, MELBELIO.Library.Database.SQLite.DataType.TEXT);
                _sqlite.AddColumn(TABLE_NAME, PRINTER_LABEL, MELBELIO.Library.Database.SQLite.DataType.TEXT);
                _sqlite.AddColumn(TABLE_NAME, PRINTER_LABEL_NAME, MELBELIO.Library.Database.SQLite.DataType.TEXT);
                _sqlite.AddColumn(TABLE_NAME, PRINTER_NUMBER, MELBELIO.Library.Database.SQLite.DataType.TEXT);
                _sqlite.AddColumn(TABLE_NAME, PRINTER_TYPE, MELBELIO.Library.Database.SQLite.DataType.TEXT);
                _sqlite.Close();
            }
        }
        /// <summary>
        /// Adds one row, passing each value through as given with no checks or conversion.
        /// </summary>
        public void InsertItem(
            string printer_number, string printer_name, string printer_device
            , string printer_label, string printer_label_name, string printer_type)
        {
            SQLite _sqlite = new SQLite("database.db");

            _sqlite.Insert(TABLE_NAME,
                (PRINTER_NUMBER, printer_number)
                , (PRINTER_NAME, printer_name)
                , (PRINTER_DEVICE, printer_device)
                , (PRINTER_LABEL, printer_label)
                , (PRINTER_LABEL_NAME, printer_label_name)
                , (PRINTER_TYPE, printer_type)
                );
            _sqlite.Close();
        }
        /// <summary>
        /// printer_number comes before idx in the argument list, and all six columns are
        /// overwritten on the matching row.
        /// </summary>
        public void UpdateItem(string printer_number, string idx,
            string printer_name, string printer_device,
            string printer_label, string printer_label_name, string printer_type)
        {
            SQLite _sqlite = new SQLite("database.db");

            MELBELIO.Library.Database.Clause clause = new MELBELIO.Library.Database.Clause();
            clause.AddWhere("and", _ID, "=", idx);
            _sqlite.Update2(TABLE_NAME, clause,
                (PRINTER_NUMBER, printer_number)
                , (PRINTER_NAME, printer_name)
                , (PRINTER_DEVICE, printer_device)
                , (PRINTER_LABEL, printer_label)
                , (PRINTER_LABEL_NAME, printer_label_name)
                , (PRINTER_TYPE, printer_type)
                );
            _sqlite.Close();
        }

        /// <summary>
        /// Removes the row whose _ID equals idx.
        /// </summary>
        public void DeleteItem(string idx)
        {
            SQLite _sqlite = new SQLite("database.db");

            Clause clause = new Clause();
            clause.AddWhere("and", _ID, "=", idx);
            _sqlite.Delete(TABLE_NAME, clause);
            _sqlite.Close();
        }
        public DataTable GetItems()
        {

            SQLite _sqlite = new SQLite("database.db");
            MELBELIO.Library.Database.Clause clause = new MELBELIO.Library.Database.Clause();
            // The Clause has no filter and no sort set, so every row is read, and this happens
            // before the connection is closed.
            DataTable items = _sqlite.Select(TABLE_NAME, clause);
            _sqlite.Close();
            return items;
        }
    }
}
