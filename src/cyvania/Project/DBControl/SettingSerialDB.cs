using System.Data;
using MELBELIO.Library.Database;

namespace cyvania.Project.DBControl {
    /// <summary>
    /// Each instance method, like the constructor, opens its own connection to database.db and
    /// closes it before it returns.
    /// </summary>
    public class SettingSerialDB {
        public const string TABLE_NAME = "setting_serial";

        public const string TYPE = "type";
        public const string PORT = "port";
        public const string RATE = "rate";
        public const string BIT = "bit";
        public const string PARITY = "parity";
        public const string STOP_BIT = "stop_bit";
        public const string ADD_DATA = "add_data";

        /// <summary>
        /// With false the constructor does nothing, so the table must already exist before any
        /// other method is called.
        /// </summary>
        public SettingSerialDB(bool isSetup = false) {
            // isSetup이 true 경우 테이블 생성 로직을 수행합니다.
            if (isSetup) {
                var sqLite = new SQLite("database.db");
                sqLite.CreateTable(TABLE_NAME, "");
                sqLite.AddColumn(TABLE_NAME, TYPE, SQLite.DataType.TEXT, 0);
                sqLite.AddColumn(TABLE_NAME, PORT, SQLite.DataType.TEXT, 0);
                sqLite.AddColumn(TABLE_NAME, RATE, SQLite.DataType.TEXT, 0);
                sqLite.AddColumn(TABLE_NAME, BIT, SQLite.DataType.TEXT, 0);
                sqLite.AddColumn(TABLE_NAME, PARITY, SQLite.DataType.TEXT, 0);
                sqLite.AddColumn(TABLE_NAME, STOP_BIT, SQLite.DataType.TEXT, 0);
                sqLite.AddColumn(TABLE_NAME, ADD_DATA, SQLite.DataType.TEXT, 0);
                sqLite.Close();
            }
        }

        /// <summary>
        /// 입력 데이터에 해당하는 데이터 중 다른 인덱스의 데이터 반환
        /// </summary>
        public DataTable GetItem(string idx, string type) {
            var sqLite = new SQLite("database.db");
            var clause = new Clause();
            clause.AddWhere("and", TYPE, "=", type);
            clause.AddWhere("and", "_id", "<>", idx);
            // This result is never used. The same query runs again for the table returned.
            var items = sqLite.Select(TABLE_NAME, clause);
            
            var result = sqLite.Select(TABLE_NAME, clause);
            sqLite.Close();
            return result;
        }

        /// <summary>
        /// 데이터 삽입 처리
        /// </summary>
        public void InsertItem(string type, string add_data, string port, string rate, string bit, string parity, string stop_bit) { 
            var sqLite = new SQLite("database.db");
            // The parameter order differs from the column order: type, add_data, port, and so on.
            // Callers must follow the signature.
            sqLite.Insert(TABLE_NAME, (TYPE, type), (PORT, port), (RATE, rate), (BIT, bit), (PARITY, parity), (STOP_BIT, stop_bit), (ADD_DATA, add_data));
            sqLite.Close();
        }

        /// <summary>
        /// 데이터 갱신 처리
        /// </summary>
        public void UpdateItem(string idx, string type, string add_data, string port, string rate, string bit, string parity, string stop_bit) { 
            var sqLite = new SQLite("database.db");
            var clause = new Clause();
            clause.AddWhere("and", "_id", "=", idx);
            sqLite.Update2(TABLE_NAME, clause, (TYPE, type), (PORT, port), (RATE, rate), (BIT, bit), (PARITY, parity), (STOP_BIT, stop_bit), (ADD_DATA, add_data));
            sqLite.Close();
        }

        /// <summary>
        /// 인덱스에 해당하는 데이터를 제거합니다.
        /// </summary>
        /// <param name="idx"></param>
        public void DeleteItem(string idx) {
            var sqLite = new SQLite("database.db");
            var clause = new Clause();
            clause.AddWhere("and", "_id", "=", idx);
            sqLite.Delete(TABLE_NAME, clause);
            sqLite.Close();
        }

        /// <summary>
        /// 데이터 테이블을 포트 기준 오름차순으로 선택하여 반환합니다.
        /// </summary>
        public DataTable GetItems() {
            var sqLite = new SQLite("database.db");
            var clause = new Clause();
            // Port is stored as TEXT, so this sorts by string order. For example, "COM10" comes
            // before "COM2".
            clause.SetOrder(PORT, Clause.OrderType.ASC);
            var items = sqLite.Select(TABLE_NAME, clause);
            sqLite.Close();
            return items;
        }
    }
}
