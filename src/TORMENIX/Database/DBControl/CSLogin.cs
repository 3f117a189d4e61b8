/*
 * Persists login credentials and provider codes as columns of a single-row SQLite table, exposing
 * each as a string property. The constructor creates the table, finds or inserts its one row and
 * keeps its _id, then adds a TEXT column for every public property found by reflection. Each
 * accessor passes its own accessor name to Get or Set, which strip the get_ or set_ prefix to
 * reach the column name. Set writes both the row and an in-memory cache that Get checks before
 * querying.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using MELBELIO.Library.Database;

namespace TORMENIX.Database.DBControl
{
    public class CSLogin
    {
        private readonly Dictionary<string, string> container;

        public string token_id
        {
            // GetCurrentMethod().Name here is get_token_id, so the property name is also the
            // column name; renaming a property points it at a different column.
            get => Get(MethodBase.GetCurrentMethod().Name);
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }
        public string token
        {
            get => Get(MethodBase.GetCurrentMethod().Name);
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string kakao_code
        {
            get => Get(MethodBase.GetCurrentMethod().Name);
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string naver_code
        {
            get => Get(MethodBase.GetCurrentMethod().Name);
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string google_code
        {
            get => Get(MethodBase.GetCurrentMethod().Name);
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        private readonly string tableName = "CSLogin";
        private string settingIndex = "";

        public CSLogin()
        {
            SQLite db = new SQLite();
            container = new Dictionary<string, string>();

            // Must run before any Set, since Set updates only the row whose _id is settingIndex.
            FindsetSettingIndex();

            // Every public property becomes a column, so adding a property adds a column on the
            // next construction.
            var properties = typeof(CSLogin).GetProperties();
            foreach (var property in properties)
            {
                string column = property.Name;
                db.AddColumn(tableName, column, SQLite.DataType.TEXT);
            }

            db.Close();
        }

        private void FindsetSettingIndex()
        {
            SQLite db = new SQLite();
            db.CreateTable(tableName);

            DataTable dt = db.Select(tableName);
            if (dt.Rows.Count > 0)
            {
                // With rows present, the first row returned is taken as the settings row.
                settingIndex = dt.Rows[0]["_id"].ToString();
            }
            else
            {
                // Insert returning -1 signals failure, which is turned into an exception so no
                // instance exists without a row.
                settingIndex = db.Insert(tableName).ToString();
                if (settingIndex.Equals("-1"))
                {
                    db.Close();
                    throw new Exception("Faild create setting data row");
                }
            }
            db.Close();
        }


        private string Get(string key, string defalut = "")
        {
            key = key.Replace("get_", "");

            // Only Set fills the cache; values read from the database are not stored, so each read
            // of an unset key queries again.
            if (container.ContainsKey(key))
            {
                if (string.IsNullOrEmpty(container[key]))
                {
                    return defalut;
                }
                else
                {
                    return container[key];
                }
            }
            else
            {
                SQLite db = new SQLite();
                Clause clauses = new Clause(key);
                DataTable dt = db.Select(tableName, clauses);
                db.Close();

                if (dt.Rows.Count > 0)
                {
                    // Reads the key's column from the first returned row; null or empty comes back
                    // as the default.
                    return string.IsNullOrEmpty(dt.Rows[0][key].ToString()) ? defalut : dt.Rows[0][key].ToString();
                }else
                return defalut;
            }            
        }

        private void Set(string key, string value)
        {
            SQLite db = new SQLite();
            Clause wheres = new Clause();
            key = key.Replace("set_", "");
            // Cache is updated before the database write, so later reads see the new value even
            // before the update completes.
            container[key] = value;

            wheres.AddWhere("and", "_id", "=", settingIndex);

            db.Update(tableName, "_id",
                 wheres,
                 (key, value)
            );
            db.Close();
        }
    }
}
