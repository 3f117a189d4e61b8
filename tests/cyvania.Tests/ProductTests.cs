/*
 * Drives production end to end through the REST request classes: NewInput receives a 10 kg cut and
 * inputs it, Make registers products off that input, and the tests read back remaining weight,
 * stock state, boxes and printed label fields. Each input gets a fresh barcode and its own cattle
 * number, so every test finds only its own rows. Settings that change production are read first
 * and written back in finally. Label tests make a header, add field rows under it through
 * hmllParent, and delete it at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MELBELIO.DataContainer;
using MELBELIO.RESTAPI;
using MELBELIO.Scripts.Common;
using Xunit;

namespace cyvania.Tests
{
    /// <summary>
    /// Producing, boxing and label printing data as MeatLabel and CommonFunc call them, and the
    /// label settings' save and delete.
    /// </summary>
    [Collection("station")]
    public class ProductTests
    {
        /// <summary>
        /// Dates go out as yyyy-MM-dd, the form used both for the production date and for the
        /// product list's date range.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        [Fact]
        public void ProductTakesWeightFromItsInputAndDeletingGivesItBack()
        {
            StationFixture.SignIn();
            string imiIdx = NewInput("002199990001");
            var made = Make(imiIdx, "2500");
            Assert.Equal("REGIST-COMPLETE", made["msg"]);
            // The product is found among today's products by the index that its registration
            // answered.
            DataRow product = Products("한우 등심").Single(p => (string)p["prbIdx"] == made["idx"]);
            Assert.Equal((imiIdx, "002199990001", "0", "2.5"), ((string)product["prbInputIdx"], (string)product["prbCattleNO"], (string)product["prbBoxIdx"], (string)product["prbOrgWeightK"]));
            // 10 kg less the 2500 g product leaves 7.5 kg on the input.
            Assert.Equal("7.5", Remaining(imiIdx));

            // 7501 g is 1 g more than the 7.5 kg left, so under the seeded settings the product is
            // refused.
            Assert.Equal("OVER-WEIGHT", Make(imiIdx, "7501")["msg"]);
            var deleted = DeleteProductListAPI.Request(made["idx"]);
            // The answer counts deleted and failed rows; the 2.5 kg goes back to the input, and
            // deleting the same row again counts one failure.
            Assert.Equal(("1", "0"), (deleted["sucCnt"], deleted["errCnt"]));
            Assert.Equal("10", Remaining(imiIdx));
            deleted = DeleteProductListAPI.Request(made["idx"]);
            Assert.Equal(("0", "1"), (deleted["sucCnt"], deleted["errCnt"]));
        }

        [Fact]
        public void OverWeightAndAutoRunoutSettingsChangeWhatProductionDoes()
        {
            StationFixture.SignIn();
            var names = new List<string> { "OverWeightProduce", "UseAutoRunout" };
            // The current values are kept so finally can restore them whatever the assertions do.
            List<string> found = names.Select(GetSetupStringAPI.Request).ToList();
            SetSetupStringAPI.Request(new List<string> { "Y", "Y" }, names);
            try
            {
                string imiIdx = NewInput("002199990005");
                string State() => (string)StockTests.Primary(GetMaterialInputListAPI.Request("", "", imiIdx, "").Single())["sgsStateNM"];
                // 6000 g off 10 kg leaves 4 kg, and the stock row stays 투입.
                Assert.Equal("REGIST-COMPLETE", Make(imiIdx, "6000")["msg"]);
                Assert.Equal("투입", State());
                // 1 kg more than is left: registered, and the input is used up.
                Assert.Equal("REGIST-COMPLETE", Make(imiIdx, "5000")["msg"]);
                Assert.Equal("소진", State());
            }
            finally
            {
                SetSetupStringAPI.Request(found, names);
            }
        }

        [Fact]
        public void ItemLabelIsBuiltFromTheProductsPrintData()
        {
            StationFixture.SignIn();
            var product = new ProductContainer { 생산라벨인덱스 = Make(NewInput("002199990002"), "1250")["idx"] };
            // 발행 with the product's index builds each field row from that product's data.
            List<object[]> rows = new CommonFunc().GetLabelData(Label("상품 라벨"), "발행", product);
            // Each row: [0] the field kind, [2] the text printed.
            Assert.Equal(new[] { "사용자정의|정육 전문점", "데이터연동|한우 등심", "데이터연동|1.25", "복수데이터연동|호주 / 1++", "바코드|002199990002", "QR코드|002199990002" },
                rows.Select(x => x[0] + "|" + x[2]));
        }

        [Fact]
        public void BoxOfTwoProductsCarriesItsValuesToTheBoxLabel()
        {
            StationFixture.SignIn();
            string imiIdx = NewInput("002199990003");
            var idxList = new List<string> { Make(imiIdx, "1200")["idx"], Make(imiIdx, "1300")["idx"] };
            // Products of 1200 g and 1300 g make a box of count 2 and 2500 g; both then carry a
            // box index other than 0.
            Assert.NotNull(MakeBoxAPI.Request("2", "2500", idxList));
            Assert.Equal(2, Products("").Count(p => idxList.Contains((string)p["prbIdx"]) && (string)p["prbBoxIdx"] != "0"));
            // A product already in a box cannot be boxed again, and the request answers null.
            Assert.Null(MakeBoxAPI.Request("1", "1200", idxList.Take(1).ToList()));

            List<object[]> rows = new CommonFunc().GetLabelBoxData(Label("박스 라벨"), idxList[1]);
            // The box label is found from a product inside the box and prints the first goods with
            // 외 1개 for the one other product, 2.5 kg and the count 2.
            Assert.Equal(new object[] { "한우 등심 외 1개", "2.5", "2" }, rows.Select(x => x[2]));
        }

        [Fact]
        public void LabelIsKeptListedAndDeleted()
        {
            StationFixture.SignIn();
            // A header as LabelSettingModal saves it, then a field row under it.
            SetLabelInfo.Request("", "시험 라벨", hmllType: "라벨", hmllCate: "Y");
            // Headers are listed under parent 0 and found here by title; the field below is tied
            // to this idx.
            string idx = (string)Headers().Single(l => (string)l["hmllTitle"] == "시험 라벨")["hmllIdx"];
            SetLabelInfo.Request(hmllFiledType: "데이터연동", hmllVal: "이력번호", hmllValue: "1", hmllColor: "#FF0000", hmllParent: idx);
            DataRow field = GetLabelListAPI.Request("", idx, "", "").Rows.Cast<DataRow>().Single();
            // The field reads back its value under hmllValueNM and its colour under hmlColor.
            Assert.Equal(("데이터연동", "이력번호", "#FF0000"), ((string)field["hmllFiledType"], (string)field["hmllValueNM"], (string)field["hmlColor"]));

            // Saving with the existing idx renames the header in place.
            SetLabelInfo.Request(idx, "시험 라벨 2", hmllType: "라벨", hmllCate: "Y");
            Assert.Equal("시험 라벨 2", Headers().Single(l => (string)l["hmllIdx"] == idx)["hmllTitle"]);
            // Deleting the header also removes its field rows.
            DeleteLabelInfo.Request(idx);
            Assert.DoesNotContain(Headers(), l => (string)l["hmllIdx"] == idx);
            Assert.Empty(GetLabelListAPI.Request("", idx, "", "").Rows);
        }

        [Fact]
        public void CombinedFieldAddedOnTheLabelTabPrintsItsJoinedValues()
        {
            StationFixture.SignIn();
            SetLabelInfo.Request("", "복수 라벨", hmllType: "라벨", hmllCate: "Y");
            string idx = (string)Headers().Single(l => (string)l["hmllTitle"] == "복수 라벨")["hmllIdx"];
            // As SettingLabelPage.AddFieldButton_Click saves the template LabelSearch returns.
            DataRow row = GetMasterLabelListAPI.Request("복수데이터연동", "0").Rows[0];
            SetLabelInfo.Request(hmllIdx: "", hmllTitle: row["dblTitle"].ToString(), hmllSample: row["dblSample"].ToString(),
                hmllXpos: "0", hmllYpos: "0", hmllFiledType: row["dblFiledType"].ToString(), hmllVal: row["dblValueNM"].ToString(),
                hmllSplit: row["dblSplit"].ToString(), hmllCate: "N", hmllValue: row["dblValue"].ToString(), hmllParent: idx);

            var product = new ProductContainer { 생산라벨인덱스 = Make(NewInput("002199990004"), "1000")["idx"] };
            object[] printed = new CommonFunc().GetLabelData(GetLabelListAPI.Request("", idx, "", ""), "발행", product).Single();
            // The single field prints the origin and grade given to NewInput, joined into one
            // text.
            Assert.Equal("호주 / 1++", printed[2]);
            DeleteLabelInfo.Request(idx);
        }

        /// <summary>
        /// Receives a 10 kg cut under a fresh barcode and inputs it, as MeatImport and MeatLabel's
        /// rescan do; answers the input's imiIdx.
        /// </summary>
        static string NewInput(string cattleNo)
        {
            // A new GUID per call makes each barcode unique, so the stock check below finds this
            // receipt's stock.
            string barCD = "PT" + Guid.NewGuid().ToString("N");
            string sgsIdx = SetImportListAPI.Request("1", Today, "1", cattleNo, "0", "10000", "40000", "400000", "2026-12-31", "호주", "1++", "호주", "거세", "", "", barCD)["idx"];
            // 단일 makes one input for the one stock row.
            SetMaterialInputAPI.Request(new List<string> { sgsIdx }, "단일");
            // The check answers the stock's input in data[0], and its imiIdx names the input in
            // every later call.
            return CheckStockAvailableAPI.Request(barCD).data[0]["imiIdx"].ToString();
        }

        /// <summary>One product of the given grams off an input, as PreviewPrintData registers it.</summary>
        static Dictionary<string, string> Make(string imiIdx, string grams) => MakeGoodsProductAPI.Request(
            new ProductContainer { 생산일 = Today, 원료육유통기한 = "2026-12-24", 품목인덱스 = "1", 판매중량 = grams, ORG_WEIGHT = grams, 단가 = "4000", 판매가 = "8000", 용도 = "구이" },
            new InputContainer { 투입부모인덱스 = imiIdx });

        /// <summary>
        /// imiLestWeightK is the input's remaining weight in kg, as text.
        /// </summary>
        static string Remaining(string imiIdx) => GetMaterialInputListAPI.Request("", "", imiIdx, "").Single()["imiLestWeightK"].ToString();

        /// <summary>
        /// Only products made today are listed, narrowed by the search text; an empty search lists
        /// all of them.
        /// </summary>
        static IEnumerable<DataRow> Products(string search) => GetProductListAPI.Request(Today, Today, search, "").Rows.Cast<DataRow>();

        /// <summary>
        /// Label headers are the label rows under parent 0.
        /// </summary>
        static IEnumerable<DataRow> Headers() => GetLabelListAPI.Request("", "0", "", "").Rows.Cast<DataRow>();

        /// <summary>The field rows of the label with this title, as the print path asks for them.</summary>
        static DataTable Label(string title) => GetLabelListAPI.Request("", (string)Headers().Single(l => (string)l["hmllTitle"] == title)["hmllIdx"], "", "");
    }
}
