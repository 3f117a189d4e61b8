// Stand-in for the label-service backend: the Stock calls. Arrivals make stock rows ("stock",
// keyed by sgsIdx, weights sent in grams and kept in kg); a material input ("inputs", keyed by
// imiIdx) takes stock rows out of the available list and carries the remaining weight that
// production lowers. Stock state: 재고 (available), 투입 (input), 소진 (run out).
using System.Globalization;

namespace LabelService
{
    public static class Stock
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
            handlers["SetImportList"] = new Handler(true, Import);
            handlers["CheckStockAvailable"] = new Handler(true, Check);
            // Type: "" or "전체" lists every stock type, "입고" only stock from arrivals.
            handlers["GetInputTargetList"] = new Handler(true, r => Mine(r, "stock").Where(s => s.Get("sgsInputIdx") == ""
                && Within(r, s.Get("sgsStoreDT"))
                && (r["Type"] == "" || r["Type"] == "전체" || s.Get("sgsTypeNM") == r["Type"])
                && Is(r, r["kind"], s.Get("sgsKindNM")) && Is(r, r["frozen"], s.Get("sgsFrozenNM"))
                && Has(r["totalSearch"], s, "sgsGoodsNM", "sgsCattleNO", "sgsBarCD", "sgsImportAgencyNM")).ToList());
            handlers["SetMaterialInput"] = new Handler(true, Input);
            handlers["GetMaterialInputList"] = new Handler(true, r => Mine(r, "inputs").Where(i => (r["imiIdx"] == "" || i.Get("imiIdx") == r["imiIdx"])
                && Within(r, i.Get("imiDT")) && Of(r, i.Get("imiIdx")).Get("sgsGoodsNM").Contains(r["goodsNM"])).Select(i => InputRow(r, i)).ToList());
            handlers["SetMaterialRunOut"] = new Handler(true, RunOut);
            // Mode (grouping) is not applied; pmiCate is the species.
            handlers["GetMateiralSearchList"] = new Handler(true, r => Mine(r, "stock").Where(s => Within(r, s.Get("sgsStoreDT"))
                && s.Get("sgsCattleNO").Contains(r["pmiNo"]) && Is(r, r["pmiCate"], s.Get("sgsKindNM"))
                && s.Get("sgsBarCD").Contains(r["pmiBarCD"]) && s.Get("sgsGoodsNM").Contains(r["pmiPartNM"])
                && (r["pmiState"] == "" || s.Get("sgsStateNM") == r["pmiState"])
                && (r["isContainRunOut"] == "Y" || s.Get("sgsStateNM") != "소진")
                && Has(r["SearchALL"], s, "sgsGoodsNM", "sgsCattleNO", "sgsBarCD", "sgsImportAgencyNM")).ToList());
        }

        /// <summary>One arrival (rows[0]) becomes a stock row; idx is its sgsIdx.</summary>
        static object Import(Req r)
        {
            string In(string field) => r["rows[0][" + field + "]"];
            Row goods = r.Store.Table("goods").FirstOrDefault(g => g.Get("dagIdx") == In("irmGoodsIdx"));
            if (goods == null)
            {
                return new Row { ["msg"] = "NO-GOODS" };
            }
            Row company = r.Store.Table("companies").FirstOrDefault(c => c.Get("hmcIdx") == r["irmAgencyIdx"]) ?? new Row();
            string idx = r.Store.NextIdx("stock", "sgsIdx");
            r.Store.Table("stock").Add(new Row
            {
                ["sgsIdx"] = idx,
                ["SellerCD"] = r.SellerCD,
                ["sgsTypeNM"] = "입고",
                ["sgsStateNM"] = "재고",
                ["sgsInputIdx"] = "",
                ["sgsGoodsIdx"] = goods.Get("dagIdx"),
                ["sgsGoodsNM"] = goods.Get("dagNM"),
                ["sgsKind"] = r.Store.Table("codes").FirstOrDefault(c => c.Get("adcKey") == goods.Get("dagKindNM"))?.Get("adcVal") ?? "",
                ["sgsKindNM"] = goods.Get("dagKindNM"),
                ["sgsFrozenNM"] = goods.Get("dagFrozenNM"),
                ["sgsImportAgencyNM"] = company.Get("hmcNM"),
                ["sgsCattleNO"] = In("irmNo").Trim(),
                ["sgsOriginNM"] = In("irmOrigin"),
                ["sgsGradeNM"] = In("irmGrade"),
                ["sgsGenderNM"] = In("irmGender"),
                ["sgsStoreDT"] = r["irmStoreDT"],
                ["sgsLimitDT"] = In("irmLimitDT") == "" ? "0001-01-01" : In("irmLimitDT"),
                ["sgsEA"] = In("irmEA"),
                ["sgsWeightK"] = Text(Kg(In("irmWeight"))),
                ["sgsLestWeightK"] = Text(Kg(In("irmImportWeight"))),
                ["sgsCost"] = In("irmCost"),
                ["sgsPrice"] = In("irmPrice"),
                ["sgsBarCD"] = In("irmBarCD").Trim(),
            });
            return new Row { ["msg"] = "REGIST-COMPLETE", ["idx"] = idx };
        }

        /// <summary>
        /// false/STOCK-OUT: no stock for the barcode; false/INPUT-OUT: stock not yet input (its
        /// sgsIdx given); true: the input in data.
        /// </summary>
        static object Check(Req r)
        {
            string barCD = r["barCD"].Trim();
            Row stock = barCD == "" ? null : Mine(r, "stock").LastOrDefault(s => s.Get("sgsBarCD") == barCD);
            Row input = stock == null ? null : Find(r, "inputs", "imiIdx", stock.Get("sgsInputIdx"));
            return new Dictionary<string, object>
            {
                ["result"] = input == null ? "false" : "true",
                ["reason"] = stock == null ? "STOCK-OUT" : input == null ? "INPUT-OUT" : "",
                ["sgsIdx"] = stock?.Get("sgsIdx") ?? "",
                ["data"] = input == null ? new List<object>() : new List<object> { InputRow(r, input) },
            };
        }

        /// <summary>단일: one input per stock row; 묶음: one input over all of them.</summary>
        static object Input(Req r)
        {
            List<Row> stock = r.List("rows", "sgsIdx").Select(i => Find(r, "stock", "sgsIdx", i)).ToList();
            if (stock.Count == 0 || stock.Any(s => s == null || s.Get("sgsInputIdx") != ""))
            {
                return new Row { ["msg"] = "INPUT-FAIL" };
            }
            foreach (var group in stock.GroupBy(s => r["imiType"] == "묶음" ? "" : s.Get("sgsIdx")))
            {
                string idx = r.Store.NextIdx("inputs", "imiIdx");
                string kg = Text(group.Sum(s => Num(s.Get("sgsLestWeightK"))));
                r.Store.Table("inputs").Add(new Row
                {
                    ["imiIdx"] = idx,
                    ["SellerCD"] = r.SellerCD,
                    ["imiCD"] = "IMI" + r["imiDT"].Replace("-", "") + "-" + idx,
                    ["imiDT"] = r["imiDT"],
                    ["imiTypeNM"] = r["imiType"],
                    ["imiWeightK"] = kg,
                    ["imiLestWeightK"] = kg,
                });
                foreach (Row s in group)
                {
                    s["sgsInputIdx"] = idx;
                    s["sgsStateNM"] = "투입";
                }
            }
            return new Row { ["msg"] = "REGIST-COMPLETE" };
        }

        static object RunOut(Req r)
        {
            if (Find(r, "inputs", "imiIdx", r["imiIdx"]) == null)
            {
                return new Row { ["msg"] = "NO-INPUT" };
            }
            RunOut(r, r["imiIdx"]);
            return new Row { ["msg"] = "REGIST-COMPLETE" };
        }

        /// <summary>The input's stock rows turn 소진.</summary>
        internal static void RunOut(Req r, string imiIdx)
        {
            foreach (Row s in Mine(r, "stock").Where(s => s.Get("sgsInputIdx") == imiIdx))
            {
                s["sgsStateNM"] = "소진";
            }
        }

        /// <summary>An input with its (first) stock row nested under "primary".</summary>
        static Dictionary<string, object> InputRow(Req r, Row input)
        {
            Row stock = Of(r, input.Get("imiIdx"));
            var row = input.ToDictionary(c => c.Key, c => (object)c.Value);
            row["primary"] = new[] { "sgsCattleNO", "sgsGoodsNM", "sgsKindNM", "sgsOriginNM", "sgsGradeNM", "sgsGenderNM", "sgsImportAgencyNM", "sgsLimitDT", "sgsFrozenNM", "sgsStateNM" }
                .ToDictionary(c => c, stock.Get);
            return row;
        }

        /// <summary>The rows of a table that belong to the caller's SellerCD.</summary>
        internal static IEnumerable<Row> Mine(Req r, string table) => r.Store.Table(table).Where(x => x.Get("SellerCD") == r.SellerCD);

        /// <summary>The caller's row whose column equals value, or null.</summary>
        internal static Row Find(Req r, string table, string column, string value) => Mine(r, table).FirstOrDefault(x => x.Get(column) == value);

        /// <summary>The (first) stock row of an input; an empty row when there is none.</summary>
        internal static Row Of(Req r, string imiIdx) => Find(r, "stock", "sgsInputIdx", imiIdx) ?? new Row();

        /// <summary>FromDT/ToDT (yyyy-MM-dd) hold the date; "" means no bound.</summary>
        internal static bool Within(Req r, string date) =>
            (r["FromDT"] == "" || string.CompareOrdinal(date, r["FromDT"]) >= 0) && (r["ToDT"] == "" || string.CompareOrdinal(date, r["ToDT"]) <= 0);

        /// <summary>Free text found in one of the columns; "" finds all.</summary>
        internal static bool Has(string text, Row row, params string[] columns) => text == "" || columns.Any(c => row.Get(c).Contains(text));

        /// <summary>A code filter (adcVal of the code list, or the name itself) against a name; "" passes all.</summary>
        static bool Is(Req r, string value, string name) =>
            value == "" || value == name || r.Store.Table("codes").Any(c => c.Get("adcVal") == value && c.Get("adcKey") == name);

        internal static decimal Num(string text) => decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal n) ? n : 0;

        /// <summary>Grams as sent by the program, in kg.</summary>
        internal static decimal Kg(string grams) => Num(grams) / 1000;

        internal static string Text(decimal n) => n.ToString("0.###", CultureInfo.InvariantCulture);
    }
}
