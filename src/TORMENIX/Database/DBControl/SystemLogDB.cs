/*
 * Keeps a system log table of kind, location, title, content and query text. With isSetup true the
 * constructor creates the table and its five TEXT columns. Instances insert rows or clear the
 * table, while the static GetItems filters rows by content, query and day without needing an
 * instance.
 */
using System.Data;
using MELBELIO.Library.Database;

namespace TORMENIX.Database.DBControl
{
    public class SystemLogDB
    {
        public const string TABLE_NAME = "system_log";
        public const string SL_KIND = "sl_kind";
        public const string SL_LOCATION = "sl_location";
        public const string SL_TITLE = "sl_title";
        public const string SL_CONTENT = "sl_content";
        public const string SL_QUERY = "sl_query";

        /// <summary>
        /// Without isSetup nothing is created, so the table must have been set up earlier.
        /// </summary>
        public SystemLogDB(bool isSetup = false)
        {
            if (isSetup)
            {
                SQLite db = new SQLite();
                db.CreateTable(TABLE_NAME);

                db.AddColumn(TABLE_NAME, SL_KIND, SQLite.DataType.TEXT);
                db.AddColumn(TABLE_NAME, SL_LOCATION, SQLite.DataType.TEXT);
                db.AddColumn(TABLE_NAME, SL_TITLE, SQLite.DataType.TEXT);
                db.AddColumn(TABLE_NAME, SL_CONTENT, SQLite.DataType.TEXT);
                db.AddColumn(TABLE_NAME, SL_QUERY, SQLite.DataType.TEXT);

                db.Close();
            }            
        }

        public void InsertItem(string sl_kind, string sl_location, string sl_title, string sl_content, string sl_query)
        {
            SQLite db = new SQLite();
            db.Insert(TABLE_NAME,
                (SL_KIND, sl_kind),
                (SL_LOCATION, sl_location),
                (SL_TITLE, sl_title),
                (SL_CONTENT, sl_content),
                (SL_QUERY, sl_query)
            );
            db.Close();
        }

        public void DeleteItem()
        {
            SQLite db = new SQLite();
            Clause wheres = new Clause();
            // Matches every row whose _id is not zero, which clears the table apart from any row
            // with _id 0.
            wheres.AddWhere("and", "_id", "<>", "0");
            db.Delete(TABLE_NAME, wheres);
            db.Close();
        }

        /// <summary>
        /// Each non-empty argument adds one condition joined by and; with all three empty every row
        /// is returned.
        /// </summary>
        public static DataTable GetItems(string message = "", string query ="", string date="")
        {
            SQLite db = new SQLite();
            Clause wheres = new Clause();
            if (!string.IsNullOrEmpty(message))
                wheres.AddWhere("and", SL_CONTENT, "Like", "%" + message + "%");
            if (!string.IsNullOrEmpty(query))
                wheres.AddWhere("and", SL_QUERY, "Like", "%" + query + "%");
            if (!string.IsNullOrEmpty(date))
                wheres.AddBetween("and", "reg_date", date + " 00:00:00", date+" 23:59:59");

            DataTable dt = db.Select(TABLE_NAME, wheres);
            db.Close();
            return dt;
        }
    }
}
