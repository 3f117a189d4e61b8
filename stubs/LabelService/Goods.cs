// Stand-in for the label-service backend: the goods list and the keypad layout ("hma" rows:
// categories with hmaCate "Y", and goods buttons whose hmaParent is their category's hmaIdx).
namespace LabelService
{
    public static class Goods
    {
        /// <summary>The keypad type names SetGoodsArray sends, and the hmaType codes lists filter by.</summary>
        static readonly Dictionary<string, string> typeCodes = new Dictionary<string, string> { ["정육"] = "1", ["POS"] = "2", ["KIOSK"] = "3" };

        /// <summary>
        /// GetGoodsList answers the store's goods and the shared ones (SellerCD 65535); GetGoodsKeypad
        /// the goods of SellerGoodsCD, or all for 65535. GetHmaCD finds a keypad row by its hmaCD
        /// ("HMA" + hmaIdx); null when there is none.
        /// </summary>
        public static void Register(Dictionary<string, Handler> handlers)
        {
            handlers["GetGoodsList"] = new Handler(true, r => r.Store.Table("goods")
                .Where(g => (g.Get("SellerCD") == r.SellerCD || g.Get("SellerCD") == "65535") && g.Get("dagNM").Contains(r["dagNM"])
                    && (r["dagCD"] == "" || g.Get("dagCD") == r["dagCD"]) && (r["dagIdx"] == "" || g.Get("dagIdx") == r["dagIdx"])).ToList());
            handlers["GetGoodsKeypad"] = new Handler(true, r => r.Store.Table("goods")
                .Where(g => r["SellerGoodsCD"] == "65535" || g.Get("SellerCD") == r["SellerGoodsCD"]).ToList());
            handlers["GetGoodsArrayList"] = new Handler(true, ArrayList);
            handlers["SetGoodsArray"] = new Handler(true, SetArray);
            handlers["DelGoodsArray"] = new Handler(true, DelArray);
            handlers["SetGoodsLoaction"] = new Handler(true, SetLocation);
            handlers["GetHmaCD"] = new Handler(true, r => Keypads(r).FirstOrDefault(k => k.Get("hmaCD") == r["hmaCD"]));
        }

        /// <summary>The keypad rows of the caller's SellerCD.</summary>
        static IEnumerable<Row> Keypads(Req r) => Stock.Mine(r, "keypads");

        /// <summary>The caller's category of the given hmaIdx, or null.</summary>
        static Row Category(Req r, string hmaIdx) => Keypads(r).FirstOrDefault(k => k.Get("hmaCate") == "Y" && k.Get("hmaIdx") == hmaIdx);

        /// <summary>Keypad rows matching every non-empty filter; hmaParentNM is the parent category's name.</summary>
        static object ArrayList(Req r)
        {
            string[] columns = { "hmaIdx", "hmaParent", "hmaCate", "hmaType", "hmaNM", "hmaGoodsIdx" };
            return Keypads(r)
                .Where(k => columns.All(c => r[c] == "" || k.Get(c) == r[c]))
                .Where(k => r["hmaParentNM"] == "" || Category(r, k.Get("hmaParent"))?.Get("hmaNM") == r["hmaParentNM"])
                .ToList();
        }

        /// <summary>
        /// Creates (empty hmaIdx) or updates a category; the type name becomes the hmaType code and
        /// is kept as hmaTypeValue. null for an unknown type or category.
        /// </summary>
        static object SetArray(Req r)
        {
            if (!typeCodes.TryGetValue(r["hmaType"], out string code))
            {
                return null;
            }
            Row category = Category(r, r["hmaIdx"]);
            if (category == null && r["hmaIdx"] != "")
            {
                return null;
            }
            if (category == null)
            {
                string idx = r.Store.NextIdx("keypads", "hmaIdx");
                category = new Row { ["hmaIdx"] = idx, ["hmaCD"] = "HMA" + idx, ["hmaParent"] = "0", ["hmaCate"] = "Y", ["hmaGoodsIdx"] = "0", ["SellerCD"] = r.SellerCD };
                r.Store.Table("keypads").Add(category);
            }
            category["hmaNM"] = r["hmaNM"];
            category["hmaType"] = code;
            category["hmaTypeValue"] = r["hmaType"];
            category["hmaLocation"] = r["hmaOrdering"];
            category["hmaPage"] = r["hmaPage"];
            category["hmaWidth"] = r["hmaWidth"];
            category["hmaHeight"] = r["hmaHeight"];
            return category;
        }

        /// <summary>Deletes a category with its buttons, or one button; null when there is no such row.</summary>
        static object DelArray(Req r)
        {
            Row row = Keypads(r).FirstOrDefault(k => k.Get("hmaIdx") == r["hmaIdx"]);
            if (row == null)
            {
                return null;
            }
            r.Store.Table("keypads").RemoveAll(k => k == row || (k.Get("SellerCD") == r.SellerCD && k.Get("hmaParent") == r["hmaIdx"]));
            return new Row { ["msg"] = "SUC" };
        }

        /// <summary>
        /// Places a goods item in a category at a slot counted across pages from 1, stored as the
        /// 0-based page and the 1-based place in it. DUP when the item is already in the category or
        /// the slot is taken; FAIL for an unknown category, goods item or slot.
        /// </summary>
        static object SetLocation(Req r)
        {
            Row category = Category(r, r["hmaIdx"]);
            Row goods = r.Store.Table("goods").FirstOrDefault(g => g.Get("dagIdx") == r["dagIdx"]);
            int perPage = category == null ? 0 : int.Parse(category.Get("hmaWidth")) * int.Parse(category.Get("hmaHeight"));
            if (goods == null || perPage < 1 || !int.TryParse(r["hmaLocation"], out int slot) || slot < 1)
            {
                return new Row { ["msg"] = "FAIL" };
            }
            string page = ((slot - 1) / perPage).ToString(), place = ((slot - 1) % perPage + 1).ToString();
            List<Row> buttons = Keypads(r).Where(k => k.Get("hmaParent") == r["hmaIdx"]).ToList();
            if (buttons.Any(b => b.Get("hmaGoodsIdx") == r["dagIdx"] || (b.Get("hmaPage") == page && b.Get("hmaLocation") == place)))
            {
                return new Row { ["msg"] = "DUP" };
            }
            string idx = r.Store.NextIdx("keypads", "hmaIdx");
            r.Store.Table("keypads").Add(new Row
            {
                ["hmaIdx"] = idx, ["hmaCD"] = "HMA" + idx, ["hmaNM"] = goods.Get("dagNM"), ["hmaParent"] = r["hmaIdx"], ["hmaCate"] = "N",
                ["hmaType"] = category.Get("hmaType"), ["hmaGoodsIdx"] = r["dagIdx"], ["hmaPage"] = page, ["hmaLocation"] = place, ["SellerCD"] = r.SellerCD,
            });
            return new Row { ["msg"] = "SUC" };
        }
    }
}
