/*
 * Drives one arrival through the stock flow: registration, scanning, material input, and running
 * out. Each test signs in and builds a barcode from a fresh GUID, because all tests share one
 * database and must not collide. Later calls are keyed by the arrival's "idx" and the input's
 * "imiIdx". Primary reaches the stock values nested inside an input row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MELBELIO.RESTAPI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace cyvania.Tests
{
    /// <summary>
    /// Arrivals, the stock scan and material input, in the order MeatImport, MeatLabel's scanner
    /// and MeatMaterialStockDetail call them.
    /// </summary>
    [Collection("station")]
    public class StockTests
    {
        /// <summary>
        /// Set once when the type first loads. Every date is passed as a yyyy-MM-dd string.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        [Fact]
        public void ArrivalIsScannedInputAndRunOut()
        {
            StationFixture.SignIn();
            // The cattle number is "0021" plus the GUID's first 8 hex digits. For example, a GUID
            // starting "0a1b2c3d" gives "00210a1b2c3d".
            string barCD = "ST" + Guid.NewGuid().ToString("N"), cattleNo = "0021" + barCD.Substring(2, 8);
            var arrival = SetImportListAPI.Request("1", Today, "2", cattleNo, "12600", "12500", "30000", "375000", "2026-12-31", "국내산", "1+", "국내산", "암", "", "", barCD);
            Assert.Equal("REGIST-COMPLETE", arrival["msg"]);

            // The scanner's line end is part of what it sends.
            var scan = CheckStockAvailableAPI.Request(barCD + "\r\n");
            // An arrival not yet input scans as false with INPUT-OUT and points back at the
            // arrival's idx.
            Assert.Equal(("false", "INPUT-OUT", arrival["idx"]), (scan.result, scan.reason, scan.sgsIdx));
            // Single also asserts that exactly one target row has this cattle number.
            DataRow target = GetInputTargetListAPI.Request(Today, Today, cattleNo, "입고", "", "").Rows.Cast<DataRow>().Single();
            // The 12500 passed at arrival comes back as 12.5.
            Assert.Equal((arrival["idx"], "한우 안심", "12.5", "입고"), ((string)target["sgsIdx"], (string)target["sgsGoodsNM"], (string)target["sgsLestWeightK"], (string)target["sgsTypeNM"]));

            Assert.Equal("REGIST-COMPLETE", SetMaterialInputAPI.Request(new List<string> { arrival["idx"] }, "단일")["msg"]);
            // Once input, the arrival drops out of the target list even with no dates and the "전체"
            // filter.
            Assert.Empty(GetInputTargetListAPI.Request("", "", cattleNo, "전체", "", "").Rows);
            scan = CheckStockAvailableAPI.Request(barCD);
            Assert.Equal("true", scan.result);
            string imiIdx = scan.data[0]["imiIdx"].ToString();
            // The list runs from the input's own date to today, and the row is picked by imiIdx.
            var input = GetMaterialInputListAPI.Request(scan.data[0]["imiDT"].ToString(), Today, "", "").Single(i => i["imiIdx"].ToString() == imiIdx);
            // Nothing is used yet, so weight and remaining weight are equal. The cattle number
            // sits in the nested stock object.
            Assert.Equal(("12.5", "12.5", cattleNo), ((string)input["imiWeightK"], (string)input["imiLestWeightK"], (string)Primary(input)["sgsCattleNO"]));

            Assert.Equal("REGIST-COMPLETE", SetMaterialRunOutAPI.Request(imiIdx)["msg"]);
            Assert.Equal("소진", (string)Primary(GetMaterialInputListAPI.Request("", "", imiIdx, "").Single())["sgsStateNM"]);
        }

        [Fact]
        public void StockTabFirstQuery_WithItsNullFilters_AnswersTheArrivals()
        {
            StationFixture.SignIn();
            string barCD = "SN" + Guid.NewGuid().ToString("N");
            var arrival = SetImportListAPI.Request("1", Today, "2", "0021" + barCD.Substring(2, 8), "12600", "12500", "30000", "375000", "2026-12-31", "국내산", "1+", "국내산", "암", "", "", barCD);

            // MeatMaterialStockDetail's first load: search type and both combos are still unset.
            DataTable targets = GetInputTargetListAPI.Request(Today, Today, "", null, null, null);
            // Contains rather than Single is used because other tests' arrivals for today also
            // match the empty cattle filter.
            Assert.Contains(arrival["idx"], targets.Rows.Cast<DataRow>().Select(t => (string)t["sgsIdx"]));
        }

        [Fact]
        public void UnknownBarcodeIsStockOut()
        {
            StationFixture.SignIn();
            var scan = CheckStockAvailableAPI.Request("NO-SUCH-BARCODE\r\n");
            // An unknown barcode answers STOCK-OUT with an empty sgsIdx and no data.
            Assert.Equal(("false", "STOCK-OUT", ""), (scan.result, scan.reason, scan.sgsIdx));
            Assert.Empty(scan.data);
        }

        /// <summary>The nested stock values of an input row, which the screens flatten to primary_*.</summary>
        internal static JObject Primary(Dictionary<string, object> input) => input.Values.OfType<JObject>().Single();
    }
}
