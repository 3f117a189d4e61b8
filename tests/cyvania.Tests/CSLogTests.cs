using System;
using System.Data;
using System.Linq;
using MELBELIO.Library.Database;
using MPS_PRO.Library.Constant;
using Xunit;

namespace cyvania.Tests
{
    [Collection("station")]
    public class CSLogTests
    {
        static string DaysAgo(int days) => DateTime.Now.AddDays(-days).ToString("yyyy-MM-dd HH:mm:ss");

        /// <summary>
        /// Each log table gets a row older than a month and one from three days ago; then a click
        /// and a start are written as the program writes them, and a stop row as the exit handler
        /// writes it. A new CSLog prunes the old rows, and each view lists the newest first.
        /// </summary>
        [Fact]
        public void ViewsListNewestFirstAfterTheConstructorPrunesMonthOldRows()
        {
            var log = new CSLog(true);
            var db = new SQLite();
            string old = DaysAgo(40), kept = DaysAgo(3);
            var logs = new (string table, string time, Func<DataView> view)[]
            {
                ("SystenON", "time", log.GetDBSystenON),
                ("SystemOFF", "time", log.GetDBSystemOFF),
                ("clickLog", "target_time", log.GetDBClickLogData),
            };
            foreach (var l in logs)
            {
                db.Truncate(l.table);
                db.Insert(l.table, (l.time, old), ("reg_date", old));
                db.Insert(l.table, (l.time, kept), ("reg_date", kept));
            }
            log.ClickLog("SaveButton", "MeatLabel");
            log.SaveSystemOnData();
            db.Insert("SystemOFF", ("time", DaysAgo(1)));

            new CSLog();

            foreach (var l in logs)
            {
                var times = l.view().Cast<DataRowView>().Select(r => r[l.time].ToString()).ToList();
                Assert.Equal(2, times.Count);
                Assert.Equal(kept, times[1]);
                Assert.True(string.CompareOrdinal(times[0], kept) > 0, l.table);
            }
            Assert.Equal("SaveButton", log.GetDBClickLogData()[0]["target_name"]);
        }
    }
}
