/*
 * Accumulates the parts of a SELECT statement for the SQLite class. The selected columns are fixed
 * when the object is constructed. Each AddWhere or AddBetween call extends the WHERE condition.
 * SetOrder and SetLimit each replace any earlier value.
 */
using System;
using System.Linq;

namespace MELBELIO.Library.Database
{
    public class Clause
    {
        public const string _ID = SQLiteDefault.DEFAULD_ID;

        /// <summary>
        /// Starts as 1=1 so each appended condition can lead with its logical word, and an
        /// untouched clause matches every row.
        /// </summary>
        string whereClause = "1=1";
        readonly string selectClause = "*";
        string orderClause = "";
        string limitClause = "";

        public enum OrderType
        {
            ASC, DESC
        }

        public Clause(params string[] selectKeys)
        {
            if (selectKeys.Length > 0)
            {
                selectClause = String.Join(",", selectKeys);
            }
        }

        /// <summary>
        /// Only the value is escaped and quoted; logical word, key and operator go in verbatim.
        /// AddWhere("and","x","=","a'b") appends " and x = 'a''b'".
        /// </summary>
        public void AddWhere(string logical_, string key_, string operator_, string value_)
            => whereClause += (" " + logical_ + " " + key_ + " " + operator_ + " '" + SQLite.Escape(value_) + "'");
        public void AddBetween(string logical_, string key_, string start_value_, string end_value_)
            => whereClause += (" " + logical_ + " " + key_ + " BETWEEN '" + SQLite.Escape(start_value_) + "' AND '" + SQLite.Escape(end_value_) + "'");

        public void SetOrder(string orderField, OrderType orderType = OrderType.DESC)
            => orderClause = " ORDER BY " + orderField + " " + (orderType.Equals(OrderType.DESC) ? "DESC" : "ASC");

        public void SetLimit(string limit)
            => limitClause = " Limit " + limit;

        /// <summary>
        /// Clause("a","b") with AddWhere("and","x","=","1") and SetOrder("x") gives, for table t,
        /// "SELECT a,b FROM t WHERE 1=1 and x = '1'  ORDER BY x DESC " with an extra space for the
        /// empty limit.
        /// </summary>
        public string GetSQL(string tableName)
            => "SELECT " + selectClause + " FROM " + tableName + " WHERE " + whereClause + " " + orderClause + " " + limitClause;

        public string GetWhere()
            => " " + whereClause;
    }
}
