// Stand-in for the label-service backend: the Labels calls. Label headers and their field rows
// share one table ("labels"): a header has hmllParent "0", a field row its header's hmllIdx.
// Field templates ("masterLabels") are seeded only.
namespace LabelService
{
    public static class Labels
    {
        /// <summary>Every column of a label row as GetLabelList answers it; the colour is hmlColor.</summary>
        static readonly string[] Columns = { "hmllIdx", "hmllParent", "hmllTitle", "hmllType", "hmllCate", "hmllItemCode", "hmllFiledType", "hmllValue", "hmllValueNM", "hmllSample", "hmllSplit",
            "hmllXpos", "hmllYpos", "hmllBarWidth", "hmllBarHeight", "hmllFont", "hmllFontSize", "hmllFontWeight", "hmllBarType", "hmllBarTextUse", "hmllQRsize", "hmllImagePath", "hmllAngle", "hmlColor" };

        public static void Register(Dictionary<string, Handler> handlers)
        {
            handlers["GetLabelList"] = new Handler(true, r => Stock.Mine(r, "labels")
                .Where(l => l.Get("hmllParent") == r["hmllParent"] && (r["hmllIdx"] == "" || l.Get("hmllIdx") == r["hmllIdx"]))
                .Select(l => new Row(Columns.ToDictionary(c => c, l.Get))).ToList());
            handlers["SetLabelCSInfo"] = new Handler(true, Save);
            handlers["DeleteLabelCSInfo"] = new Handler(true, r =>
            {
                r.Store.Table("labels").RemoveAll(l => l.Get("SellerCD") == r.SellerCD && (l.Get("hmllIdx") == r["RowIdx"] || l.Get("hmllParent") == r["RowIdx"]));
                return new List<Row>();
            });
            // Every template carries dblSplit, the separator a combined field's name is joined with ("" for the others).
            handlers["GetMasterLabelList"] = new Handler(true, r => r.Store.Table("masterLabels").Where(m => m.Get("dblFiledType") == r["type"] && m.Get("dblCategory") == r["category"])
                .Select(m => new Row(m) { ["dblSplit"] = m.Get("dblSplit") }).ToList());
        }

        /// <summary>
        /// Creates a label row, or updates the one RowIdx names. hmllParent "" makes a header; the
        /// field name(s) come in hmllVal and are kept as hmllValueNM; hmllColor is kept as hmlColor.
        /// </summary>
        static object Save(Req r)
        {
            Row label = Stock.Find(r, "labels", "hmllIdx", r["RowIdx"]);
            if (label == null)
            {
                label = new Row { ["hmllIdx"] = r.Store.NextIdx("labels", "hmllIdx"), ["SellerCD"] = r.SellerCD };
                r.Store.Table("labels").Add(label);
            }
            foreach (string column in Columns.Skip(1))
            {
                label[column] = r[column];
            }
            label["hmllParent"] = r["hmllParent"] == "" ? "0" : r["hmllParent"];
            label["hmllValueNM"] = r["hmllVal"];
            label["hmllSplit"] = r["hmllSplit"] == "" ? r["hmlllSplit"] : r["hmllSplit"];
            label["hmlColor"] = r["hmllColor"];
            return new List<Row> { label };
        }
    }
}
