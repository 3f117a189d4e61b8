/*
 * Exercises the station's local SQLite settings and log classes, the text and JSON converters and
 * the Encryptor. Values are read back through fresh instances, so what passes has been stored in
 * the database and not just held in an object. LeftOpen hooks the process-wide
 * SQLiteConnection.Changed event to count connections an action opens and leaves open. The tests
 * share one local database, so each clears its rows first or finds its own rows by id or text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Security.Cryptography;
using cyvania.Project.DBControl;
using MELBELIO;
using MELBELIO.Library.Database;
using Newtonsoft.Json.Linq;
using TORMENIX.Database.DBControl;
using Xunit;

namespace cyvania.Tests
{
    /// <summary>The station's local SQLite classes and the converters they rest on.</summary>
    [Collection("station")]
    public class LocalDbTests
    {
        /// <summary>How many of the connections that the action opens are still open after it.</summary>
        static int LeftOpen(Action action)
        {
            // Connections are tracked by identity: Opened adds the sender and Closed removes it,
            // so whatever remains was opened and never closed.
            var open = new HashSet<object>();
            SQLiteConnectionEventHandler track = (sender, e) =>
            {
                if (e.EventType == SQLiteConnectionEventType.Opened) open.Add(sender);
                if (e.EventType == SQLiteConnectionEventType.Closed) open.Remove(sender);
            };
            SQLiteConnection.Changed += track;
            // The handler comes off in finally, even when the action throws, so connections of
            // later tests are not counted.
            try { action(); } finally { SQLiteConnection.Changed -= track; }
            return open.Count;
        }

        [Fact]
        public void StationDefaultsAreKeptAndFallBackWhenUnsetOrEmpty()
        {
            Assert.Equal("판매중량자동", new DefaultSettingDB().SaleWeightMode);
            // Each write goes through a new instance and the reread is another one, so the values
            // must come from the database.
            new DefaultSettingDB().WeightUnit = "g";
            new DefaultSettingDB().ProductEA = "";
            var reread = new DefaultSettingDB();
            Assert.Equal("g", reread.WeightUnit);
            // ProductEA was saved as empty and reads back as 1: an empty value falls back to its
            // default.
            Assert.Equal("1", reread.ProductEA);
            Assert.Equal(0, LeftOpen(() => reread.MinWight.ToString()));
        }

        [Fact]
        public void RememberedLoginIsKeptAcrossInstances()
        {
            var login = new CSLogin();
            login.token_id = "token-id-1";
            login.token = "api-token-1";
            var reread = new CSLogin();
            Assert.Equal("token-id-1", reread.token_id);
            Assert.Equal("api-token-1", reread.token);
            Assert.Equal(0, LeftOpen(() => reread.token.ToString()));
        }

        static string[] PackWeights(SettingPackDB db) => db.GetItems().Rows.Cast<DataRow>()
            .Select(r => r[SettingPackDB.PACK_ORDER] + ":" + r[SettingPackDB.PACK_WEIGHT]).ToArray();

        static string PackId(SettingPackDB db, string weight) => db.GetItems().Rows.Cast<DataRow>()
            .First(r => r[SettingPackDB.PACK_WEIGHT].ToString() == weight)["_id"].ToString();

        [Fact]
        public void PackOrderStaysAGapFreeSequence()
        {
            var db = new SettingPackDB();
            // Every pack row is removed first so the order numbers start from an empty table.
            foreach (DataRow row in db.GetItems().Rows)
            {
                db.DeleteItem(row["_id"].ToString());
            }
            db.InsertItem("1", "A");
            db.InsertItem("2", "B");
            // Inserting at order 2 while it is taken pushes B to 3; order 9, past the end, lands
            // at 4.
            db.InsertItem("2", "C");
            db.InsertItem("9", "D");
            Assert.Equal(new[] { "1:A", "2:C", "3:B", "4:D" }, PackWeights(db));

            // Moving A from 1 to 3 closes its gap with C and B at 1 and 2; moving D from 4 to 1
            // pushes the others back one, and its weight is replaced in the same call.
            db.UpdateItem(PackId(db, "A"), "3", "A");
            Assert.Equal(new[] { "1:C", "2:B", "3:A", "4:D" }, PackWeights(db));
            db.UpdateItem(PackId(db, "D"), "1", "D2");
            Assert.Equal(new[] { "1:D2", "2:C", "3:B", "4:A" }, PackWeights(db));

            // Deleting C at order 2 moves B and A up to 2 and 3, leaving no gap.
            db.DeleteItem(PackId(db, "C"));
            Assert.Equal(new[] { "1:D2", "2:B", "3:A" }, PackWeights(db));

            // An order past the end is clamped to the last place, 3.
            db.UpdateItem(PackId(db, "D2"), "9", "D2");
            Assert.Equal(new[] { "1:B", "2:A", "3:D2" }, PackWeights(db));
        }

        [Fact]
        public void PrinterRowsAreUpdatedAndDeletedById()
        {
            var db = new SettingPrinterDB();
            // The apostrophe in the name checks that text with a quote is stored and matched
            // intact.
            db.InsertItem("1", "Zebra's", "USB", "3", "상품라벨", "상품");
            string id = db.GetItems().Rows.Cast<DataRow>().Last(r => r[SettingPrinterDB.PRINTER_NAME].ToString() == "Zebra's")["_id"].ToString();
            db.UpdateItem("2", id, "Zebra's 2", "USB", "4", "박스라벨", "박스");
            DataRow row = db.GetItems().Rows.Cast<DataRow>().Single(r => r["_id"].ToString() == id);
            Assert.Equal("Zebra's 2", row[SettingPrinterDB.PRINTER_NAME]);
            Assert.Equal("박스", row[SettingPrinterDB.PRINTER_TYPE]);
            db.DeleteItem(id);
            Assert.DoesNotContain(db.GetItems().Rows.Cast<DataRow>(), r => r["_id"].ToString() == id);
        }

        [Fact]
        public void SerialRowsAreSortedByPortAndGetItemLeavesOutTheGivenRow()
        {
            var db = new SettingSerialDB();
            db.InsertItem("저울", "", "COM3", "9600", "8", "None", "1");
            db.InsertItem("저울", "", "COM1", "9600", "8", "None", "1");
            string[] ports = db.GetItems().Rows.Cast<DataRow>().Select(r => r[SettingSerialDB.PORT].ToString()).ToArray();
            Assert.Equal(ports.OrderBy(p => p, StringComparer.Ordinal), ports);

            string id = db.GetItems().Rows.Cast<DataRow>().First(r => r[SettingSerialDB.PORT].ToString() == "COM3")["_id"].ToString();
            // GetItem answers the rows of the given kind except the one with the given id, so the
            // COM3 row is left out while the other 저울 row remains.
            Assert.DoesNotContain(db.GetItem(id, "저울").Rows.Cast<DataRow>(), r => r["_id"].ToString() == id);
            Assert.NotEmpty(db.GetItem(id, "저울").Rows);

            // The update changes the kind as well, so the row is afterwards found under 스캐너 rather
            // than 저울.
            db.UpdateItem(id, "스캐너", "", "COM5", "115200", "8", "None", "1");
            Assert.Equal("COM5", db.GetItem("0", "스캐너").Rows.Cast<DataRow>().Single(r => r["_id"].ToString() == id)[SettingSerialDB.PORT]);
            db.DeleteItem(id);
            Assert.DoesNotContain(db.GetItem("0", "스캐너").Rows.Cast<DataRow>(), r => r["_id"].ToString() == id);
        }

        [Fact]
        public void SystemLogIsFoundByMessageQueryAndDateAndCleared()
        {
            // Writing a log entry must close each connection it opens; the apostrophe in the
            // message checks quoted text.
            Assert.Equal(0, LeftOpen(() => Manager.Log("LocalDbTests", "일반", "scale it's ready", "SELECT 1")));
            Manager.ErrorLog("LocalDbTests", "오류", "printer offline", "PRINT");
            // The message filter matches part of the text, and query and date are separate named
            // filters.
            Assert.Single(SystemLogDB.GetItems("it's ready").Rows);
            DataRow error = SystemLogDB.GetItems(query: "PRINT").Rows.Cast<DataRow>().Single();
            Assert.Equal("오류", error[SystemLogDB.SL_KIND]);
            // Today's date must match exactly the two rows written above.
            Assert.Equal(2, SystemLogDB.GetItems(date: DateTime.Now.ToString("yyyy-MM-dd")).Rows.Count);
            Assert.Empty(SystemLogDB.GetItems(date: "2000-01-01").Rows);

            // DeleteItem without arguments clears the whole log.
            new SystemLogDB().DeleteItem();
            Assert.Empty(SystemLogDB.GetItems().Rows);
        }

        [Fact]
        public void AFailedReadThrowsWhileAReadOfNoRowsIsEmpty()
        {
            var db = new SQLite();
            Assert.Empty(db.SelectQuery("SELECT sl_kind FROM system_log WHERE sl_kind = '없음'").Rows);
            // A query on a table that does not exist throws, unlike a query that simply matches no
            // rows.
            Assert.ThrowsAny<SQLiteException>(() => db.SelectQuery("SELECT sl_kind FROM system_logs"));
            db.Close();
        }

        [Fact]
        public void ConvertersGiveMinusOneOnBadTextAndBuildTables()
        {
            // Text that is not a plain number, or is empty, converts to -1 rather than throwing;
            // valid text converts to its value.
            Assert.Equal(-1, "x1".ToInt());
            Assert.Equal(-1d, ((object)"1,5kg").ToDouble());
            Assert.Equal(-1m, "".ToDecimal());
            Assert.Equal(12, ((object)"12").ToInt());

            // The table's columns come from the objects' property names, in order.
            DataTable table = JArray.Parse("[{\"a\":\"1\",\"b\":\"x\"},{\"a\":\"2\",\"b\":\"y\"}]").ToDataTable();
            Assert.Equal(new[] { "a", "b" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            DataTable filtered = table.FilterTable("b = 'y'");
            Assert.Equal("2", filtered.Rows.Cast<DataRow>().Single()["a"]);
            // FilterTable answers a new table: the source still holds both rows.
            Assert.Equal(2, table.Rows.Count);
            // An empty object gives a table with no columns.
            Assert.Empty(new JObject().ToDataTable().Columns);
        }

        [Fact]
        public void EncryptorRoundTripsAndAnotherKeyFails()
        {
            var encryptor = new Encryptor("0123456789abcdef", "fedcba9876543210");
            string secret = encryptor.Encrypt("정육 라벨");
            Assert.Equal("정육 라벨", encryptor.Decrypt(secret));
            // Keeping the second argument but changing the first must make decryption fail with a
            // CryptographicException.
            Assert.ThrowsAny<CryptographicException>(() => new Encryptor("abcdef0123456789", "fedcba9876543210").Decrypt(secret));
        }
    }
}
