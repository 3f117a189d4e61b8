/*
 * Holds string constants for a SQLite database: a default file name, two default field names and
 * yes/no flag text.
 */
namespace MELBELIO.Library.Database
{
    public static class SQLiteDefault
    {
        #region Constants

        public const string DEFAULD_DB_NAME = "database.db";

        public const string DEFAULD_ID = "_id";

        public const string DEFAULD_REG_DATE = "reg_date";

        public const string YES = "YES";

        public const string NO = "NO";

        #endregion
    }
}
