/*
 * Stores pack settings, an order and a weight per row, in the setting_pack table of database.db,
 * and renumbers the other rows whenever one is inserted, moved or deleted. Insert clamps the
 * requested order to one past the current maximum and shifts rows at or after it up by one. Update
 * shifts the rows between the old and new positions by one toward the vacated slot, and delete
 * shifts every later row down by one. GetItems returns rows sorted by order, and each method opens
 * its own connection to the file.
 */
using System;
using System.Linq;
using System.Data;
using MELBELIO.Library.Database;
using static MELBELIO.Library.Database.Clause;
using MELBELIO;

namespace cyvania.Project.DBControl
{
    public class SettingPackDB
    {
        public const string TABLE_NAME = "setting_pack";
        public const string PACK_ORDER = "pack_order";
        public const string PACK_WEIGHT = "pack_weight";

        /// <summary>
        /// With isSetup true, creates the table and its two text columns; the default constructor
        /// touches no database.
        /// </summary>
        public SettingPackDB(bool isSetup = false)
        {

            if (isSetup)
            {
                MELBELIO.Library.Database.SQLite _sqlite = new MELBELIO.Library.Database.SQLite("database.db");
                _sqlite.CreateTable(TABLE_NAME);
                _sqlite.AddColumn(TABLE_NAME, PACK_ORDER, MELBELIO.Library.Database.SQLite.DataType.TEXT);
                _sqlite.AddColumn(TABLE_NAME, PACK_WEIGHT, MELBELIO.Library.Database.SQLite.DataType.TEXT);
                _sqlite.Close();
            }
        }
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so a value can be placed inside a quoted SQL literal; null
            // stays null.
            return value?.Replace("'", "''");
        }
        public void InsertItem( string order, string weight)
        {
            int nOrder = DataConverter.ToInt(order);
            int nMaxOrder = GetMaxOrder("");
            // Clamps past-the-end orders: with orders 1 to 3, a request for 9 becomes 4. A request
            // for 2 instead first pushes rows 2 and 3 to 3 and 4.
            int nCurOrder = (nOrder > (nMaxOrder + 1)) ? (nMaxOrder + 1) : nOrder;
            if (nCurOrder <= nMaxOrder)
            {
                PushOrder(nCurOrder);
            }
            SQLite _sqlite = new SQLite("database.db");
            _sqlite.Insert(TABLE_NAME, (PACK_ORDER, nCurOrder.ToString()), (PACK_WEIGHT, weight));
        }
        private int GetMaxOrder(string idx)
        {
            SQLite _sqlite = new SQLite("database.db");
            string addString = "";
            // Passing an id leaves that row out of the maximum, which UpdateItem relies on when
            // moving a row.
            if (!string.IsNullOrEmpty(idx))
            {
                addString = " AND  _id <> '" + EscapeSql(idx) + "' ";
            }
            DataTable dataTable = _sqlite.ReadCommand("SELECT MAX(pack_order) as pack_order FROM setting_pack WHERE 1=1 " + addString);
            // MAX over no rows yields DBNull, so an empty table reports 0 and the first insert is
            // clamped to at most 1.
            if (dataTable.Rows.Count > 0 && dataTable.Rows[0][PACK_ORDER] != System.DBNull.Value)
            {
                return Convert.ToInt32(dataTable.Rows[0][PACK_ORDER]);
            }
            else
            {
                return 0;
            }
        }
        private void PushOrder(int insertPosition)
        {
            SQLite _sqlite = new SQLite("database.db");
            // Opens a one-slot gap at insertPosition by moving that row and every later one up by
            // one.
            _sqlite.Command($" UPDATE {TABLE_NAME} SET {PACK_ORDER} = {PACK_ORDER} + 1 WHERE {PACK_ORDER} >= {insertPosition}");

        }

        public void UpdateItem(string idx, string order, string weight)
        {
            int nOrder = DataConverter.ToInt(order);
            int nCurOrder = GetCurrentOrder(idx);
            int nMaxOrder = GetMaxOrder(idx);

            SQLite _sqlite = new SQLite("database.db");

            // The order is unchanged, so only the weight is written and no other row moves.
            if (nOrder == nCurOrder)
            {
                _sqlite.Command(@"UPDATE setting_pack SET  pack_weight = '" + EscapeSql(weight) + "' WHERE _id = '" + EscapeSql(idx) + "'");
            }
            else
            {
                // Moving later, e.g. from 2 to 4 among orders 1 to 5: rows 3 and 4 drop to 2 and
                // 3, then this row takes 4.
                if (nOrder > nCurOrder)
                {
                    _sqlite.Command(@"UPDATE setting_pack SET pack_order = pack_order - 1 " +
                       $"WHERE {PACK_ORDER} > {nCurOrder} AND {PACK_ORDER} <= {nOrder}");

                    // A target past the end is clamped to max+1 of the other rows, read again after
                    // they closed up, so no gap opens.
                    int nTo = (nMaxOrder < nOrder) ? (GetMaxOrder(idx) + 1) : nOrder;
                    _sqlite.Command($"UPDATE {TABLE_NAME} SET {PACK_ORDER} = {nTo},  {PACK_WEIGHT} = '{EscapeSql(weight)}' WHERE {_ID} = '{EscapeSql(idx)}'");
                }
                else
                {
                    // Moving earlier, e.g. from 4 to 2: rows 2 and 3 rise to 3 and 4, then this
                    // row takes 2.
                    _sqlite.Command(@"UPDATE setting_pack SET pack_order = pack_order + 1 " +
                       $"WHERE {PACK_ORDER} >= {nOrder} AND {PACK_ORDER} < {nCurOrder}");
                    _sqlite.Command($"UPDATE {TABLE_NAME} SET {PACK_ORDER} = {nOrder},  {PACK_WEIGHT} = '{EscapeSql(weight)}' WHERE {_ID} = '{EscapeSql(idx)}'");
                }
            }


        }

        private int GetCurrentOrder(string id)
        {
            SQLite _sqlite = new SQLite("database.db");
            DataTable dataTable = _sqlite.ReadCommand("SELECT pack_order FROM setting_pack WHERE _id = '" + EscapeSql(id) + "'");
            // -1 means no row has this id.
            if (dataTable.Rows.Count > 0)
                return Convert.ToInt32(dataTable.Rows[0][PACK_ORDER]);
            else
                return -1;
        }

        public void DeleteItem(string idx)
        {
            SQLite _sqlite = new SQLite("database.db");

            DataTable data = _sqlite.ReadCommand($@"
                SELECT pack_order 
                FROM setting_pack 
                WHERE _id = '{EscapeSql(idx)}'
            ");

            // Unknown id: nothing is deleted and no row is renumbered.
            if (data.Rows.Count == 0) return;

            int nPackOrder = Convert.ToInt32(data.Rows[0][PACK_ORDER]);

            _sqlite.Command($@"
                DELETE FROM setting_pack 
                WHERE _id = '{EscapeSql(idx)}' 
            ");

            // Closes the gap; deleting order 2 out of 1 to 4 moves rows 3 and 4 to 2 and 3.
            _sqlite.Command($@"
                UPDATE {TABLE_NAME} 
                SET {PACK_ORDER} = {PACK_ORDER} - 1 
                WHERE {PACK_ORDER} > {nPackOrder}
            ");


        }

        /// <summary>
        /// Returns all rows sorted by pack_order ascending, the sequence the renumbering above
        /// maintains.
        /// </summary>
        public DataTable GetItems()
        {

            SQLite _sqlite = new SQLite("database.db");
            Clause _clause = new Clause();
            _clause.SetOrder(PACK_ORDER, OrderType.ASC);
            return _sqlite.Select(TABLE_NAME, _clause);
        }
    }
}
