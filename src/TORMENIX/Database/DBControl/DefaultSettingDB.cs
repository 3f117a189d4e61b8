/*
 * Stores label and weighing defaults as columns of a single-row SQLite table named
 * default_setting, one string property per setting. Construction creates the table, finds or
 * inserts its only row and keeps its _id, then adds a TEXT column for each public property found
 * by reflection. Each property passes its accessor name and a fallback to Get or Set, which strip
 * the get_ or set_ prefix to name the column. Get returns the fallback whenever the stored value
 * is null or empty; Set writes both the row and an in-memory cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using MELBELIO.Library;
using MELBELIO.Library.Database;

namespace TORMENIX.Database.DBControl
{
    public class DefaultSettingDB
    {
        private readonly Dictionary<string, string> container;

        /// <summary>
        /// Every setting is text; numeric ones such as MinWight, TimeTic or ProductEA are left for
        /// callers to parse.
        /// </summary>
        public string WeightUnit 
        {
            // Returns kg until a non-empty value is stored; storing an empty string brings the kg
            // fallback back.
            get => Get(MethodBase.GetCurrentMethod().Name, "kg");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }
        public string PriceUnit
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "고정");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }


        public string DiscountUnit
        { 
            // The escaped literal is a single backslash character.
            get => Get(MethodBase.GetCurrentMethod().Name, "\\");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }
        public string MinWight 
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "0");
            set => Set(MethodBase.GetCurrentMethod().Name, value); 
        }
        public string TimeTic 
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "0");
            set => Set(MethodBase.GetCurrentMethod().Name, value); 
        }
        public string ProductEA 
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "1");
            set => Set(MethodBase.GetCurrentMethod().Name, value); 
        }
        public string DuplicationEA
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "1");
            set => Set(MethodBase.GetCurrentMethod().Name, value); 
        }

        public string ExpiryDay 
        { 
            get => Get(MethodBase.GetCurrentMethod().Name, "1");
            set => Set(MethodBase.GetCurrentMethod().Name, value); 
        }

        public string ExpiryDay_Frozen
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "1");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string SaleWeightMode
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "판매중량자동");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string ExpiryDate
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "수동");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string PackList
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "0");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string Frozen
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "냉동");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string Print 
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "수동발행");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string Wight 
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "수동중량");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string LabelCombo1
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "선택없음");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }
        public string LabelCombo2
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "선택없음");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }
        public string LabelCombo3
        {
            get => Get(MethodBase.GetCurrentMethod().Name, "선택없음");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }

        public string SeparateWeight
        {
            // Empty fallback, so an unset value and a value set to empty read the same.
            get => Get(MethodBase.GetCurrentMethod().Name, "");
            set => Set(MethodBase.GetCurrentMethod().Name, value);
        }


        /// <summary>
        /// Table name used by every query in this class.
        /// </summary>
        private readonly string tableName = "default_setting";
        private string settingIndex = "";

        /// <summary>
        /// Constructing runs table creation, row lookup and one column add per property each time.
        /// </summary>
        public DefaultSettingDB()
        {
            SQLite db = new SQLite();
            container = new Dictionary<string, string>();

            FindsetSettingIndex();

            // A new public property gets its column here, so it is readable and writable without
            // further schema code.
            var properties = typeof(DefaultSettingDB).GetProperties();
            foreach (var property in properties)
            {
                string column = property.Name;
                db.AddColumn(tableName, column, SQLite.DataType.TEXT);
            }

            db.Close();
        }


        /// <summary>
        /// Guarantees exactly the row that Set targets exists; throws if the insert reports -1.
        /// </summary>
        private void FindsetSettingIndex()
        {
            SQLite db = new SQLite();
            db.CreateTable(tableName);

            DataTable dt = db.Select(tableName);
            if (dt.Rows.Count > 0)
            {
                // When rows already exist, the first row returned is used as the settings row.
                settingIndex = dt.Rows[0]["_id"].ToString();
            }
            else
            {
                settingIndex = db.Insert(tableName).ToString();
                if (settingIndex.Equals("-1"))
                {
                    db.Close();
                    throw new Exception("Faild create setting data row");
                }
            }
            db.Close();
        }


        /// <summary>
        /// Checks the cache first, then the database; in both paths null or empty yields the
        /// caller's fallback.
        /// </summary>
        private string Get(string key, string defalut="")
        {
            key = key.Replace("get_", "");

            // Only Set fills this cache, so values read from the database are fetched again on
            // every read until set.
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
                    // Column value is read from the first returned row; DBNull turns into an empty
                    // string and so into the fallback.
                    return string.IsNullOrEmpty(dt.Rows[0][key].ToString())? defalut : dt.Rows[0][key].ToString();
                }
                else return defalut;
            }           
        }

        private void Set(string key, string value)
        {
            SQLite db = new SQLite();
            Clause wheres = new Clause();
            key = key.Replace("set_", "");
            // Cache updated first, so reads in this instance see the new value regardless of the
            // update's outcome.
            container[key] = value;

            // Restricts the update to the row found at construction.
            wheres.AddWhere("and", "_id", "=", settingIndex);

            db.Update(tableName, "_id",
                 wheres,
                 (key, value)
            );
            db.Close();
        }
    }
}
