// Stand-in for the label-service backend: the Products calls. A product ("products", keyed by
// prbIdx) is made against a material input and takes its scale weight (prbOrgWeight, grams) off
// the input's remaining weight (kg); prbBoxIdx is "0" until MakeBox puts it in a box ("boxes").
namespace LabelService
{
    public static class Products
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
            handlers["MakeGoodsProduct"] = new Handler(true, Make);
            handlers["GetProductList"] = new Handler(true, r => Stock.Mine(r, "products")
                .Where(p => (r["prbIdx"] == "" || p.Get("prbIdx") == r["prbIdx"]) && Stock.Within(r, p.Get("prbProduceDT")))
                .Select(p => View(r, p)).Where(v => Stock.Has(r["totalSearch"], v, "prbGoodsNM", "prbFullNM", "prbCattleNO")).ToList());
            handlers["DeleteProductList"] = new Handler(true, Delete);
            handlers["MakeBox"] = new Handler(true, Box);
            handlers["GetLabelPrintData"] = new Handler(true, PrintData);
        }

        /// <summary>
        /// A product heavier than what is left of its input is refused unless the caller's
        /// OverWeightProduce is "Y"; one that uses the rest up runs the input out when UseAutoRunout is "Y".
        /// </summary>
        static object Make(Req r)
        {
            Row input = Stock.Find(r, "inputs", "imiIdx", r["prbInputIdx"]);
            if (input == null || !r.Store.Table("goods").Any(g => g.Get("dagIdx") == r["prbGoodsIdx"]))
            {
                return new Row { ["msg"] = "PRODUCE-FAIL" };
            }
            decimal left = Stock.Num(input.Get("imiLestWeightK")) - Stock.Kg(r["prbOrgWeight"]);
            if (left < 0 && !Enabled(r, "OverWeightProduce"))
            {
                return new Row { ["msg"] = "OVER-WEIGHT" };
            }
            input["imiLestWeightK"] = Stock.Text(left);
            if (left <= 0 && Enabled(r, "UseAutoRunout"))
            {
                Stock.RunOut(r, input.Get("imiIdx"));
            }
            var product = new Row { ["prbIdx"] = r.Store.NextIdx("products", "prbIdx"), ["SellerCD"] = r.SellerCD, ["prbBoxIdx"] = "0" };
            foreach (string field in new[] { "prbInputIdx", "prbProduceDT", "prbLimitDT", "prbGoodsIdx", "prbEA", "prbWeight", "prbOrgWeight", "prbCost", "prbTax", "prbPrice", "prbAmount", "prbStandard" })
            {
                product[field] = r[field];
            }
            r.Store.Table("products").Add(product);
            return new Row { ["msg"] = "REGIST-COMPLETE", ["idx"] = product["prbIdx"] };
        }

        /// <summary>Whether the caller's setup of this name (DefaultPage's Y/N) is "Y".</summary>
        static bool Enabled(Req r, string name) => Stock.Find(r, "setups", "name", name)?.Get("hmsVal_1") == "Y";

        /// <summary>Each product is deleted and its scale weight given back to its input.</summary>
        static object Delete(Req r)
        {
            int done = 0, failed = 0;
            foreach (string idx in r["prbIdxes[]"].Split(','))
            {
                Row product = Stock.Find(r, "products", "prbIdx", idx);
                if (product == null)
                {
                    failed++;
                    continue;
                }
                Row input = Stock.Find(r, "inputs", "imiIdx", product.Get("prbInputIdx"));
                if (input != null)
                {
                    input["imiLestWeightK"] = Stock.Text(Stock.Num(input.Get("imiLestWeightK")) + Stock.Kg(product.Get("prbOrgWeight")));
                }
                r.Store.Table("products").Remove(product);
                done++;
            }
            return new Row { ["sucCnt"] = done.ToString(), ["errCnt"] = failed.ToString() };
        }

        /// <summary>A new box over idxList; null when a product is unknown or already boxed.</summary>
        static object Box(Req r)
        {
            List<Row> items = r.List("idxList").Select(i => Stock.Find(r, "products", "prbIdx", i)).ToList();
            if (items.Count == 0 || items.Any(p => p == null || p.Get("prbBoxIdx") != "0"))
            {
                return null;
            }
            string idx = r.Store.NextIdx("boxes", "boxIdx");
            r.Store.Table("boxes").Add(new Row { ["boxIdx"] = idx, ["SellerCD"] = r.SellerCD, ["boxDT"] = r["date"] });
            items.ForEach(p => p["prbBoxIdx"] = idx);
            return new Row { ["msg"] = "REGIST-COMPLETE", ["idx"] = idx };
        }

        /// <summary>A product with its stock and goods columns, as GetProductList answers it.</summary>
        static Row View(Req r, Row product)
        {
            Row goods = r.Store.Table("goods").FirstOrDefault(g => g.Get("dagIdx") == product.Get("prbGoodsIdx")) ?? new Row();
            var view = new Row(Stock.Of(r, product.Get("prbInputIdx")));
            foreach (var column in product)
            {
                view[column.Key] = column.Value;
            }
            view["dagIdx"] = goods.Get("dagIdx");
            view["dagKindNM"] = goods.Get("dagKindNM");
            view["prbGoodsNM"] = goods.Get("dagNM");
            view["prbGeneralNM"] = goods.Get("dagGeneralNM");
            view["prbFrozenNM"] = goods.Get("dagFrozenNM");
            view["prbCattleNO"] = view.Get("sgsCattleNO");
            view["prbOriginNM"] = view.Get("sgsOriginNM");
            view["prbGradeNM"] = view.Get("sgsGradeNM");
            view["prbFullNM"] = string.Join("/", goods.Get("dagNM"), view.Get("sgsOriginNM"), goods.Get("dagKindNM"), goods.Get("dagFrozenNM"), view.Get("sgsGradeNM"));
            view["prbWeightK"] = Stock.Text(Stock.Kg(product.Get("prbWeight")));
            view["prbOrgWeightK"] = Stock.Text(Stock.Kg(product.Get("prbOrgWeight")));
            view["sgsProduceDT"] = product.Get("prbProduceDT");
            return view;
        }

        /// <summary>
        /// The product's values keyed by label field name; mode 박스 adds its box's values. {} for
        /// an unknown product, or an unboxed one in mode 박스.
        /// </summary>
        static object PrintData(Req r)
        {
            Row product = Stock.Find(r, "products", "prbIdx", r["prbIdx"]);
            Row box = product == null ? null : Stock.Find(r, "boxes", "boxIdx", product.Get("prbBoxIdx"));
            if (product == null || (r["mode"] == "박스" && box == null))
            {
                return new Row();
            }
            Row v = View(r, product);
            Row input = Stock.Find(r, "inputs", "imiIdx", product.Get("prbInputIdx")) ?? new Row();
            var data = new Row
            {
                ["품목명"] = v.Get("prbGoodsNM"),
                ["상품명"] = v.Get("prbGoodsNM"),
                ["제품명"] = v.Get("prbGoodsNM"),
                ["라벨표기명"] = v.Get("prbGoodsNM"),
                ["부위명"] = v.Get("sgsGoodsNM"),
                ["축종"] = v.Get("dagKindNM"),
                ["이력번호"] = v.Get("prbCattleNO"),
                ["이력번호바코드"] = v.Get("prbCattleNO"),
                ["QR코드"] = v.Get("prbCattleNO"),
                ["원산지"] = v.Get("prbOriginNM"),
                ["등급"] = v.Get("prbGradeNM"),
                ["성별"] = v.Get("sgsGenderNM"),
                ["보관방법"] = v.Get("prbFrozenNM"),
                ["보관"] = v.Get("prbFrozenNM"),
                ["제조일자"] = v.Get("prbProduceDT"),
                ["유통기한"] = v.Get("prbLimitDT"),
                ["유통일자"] = v.Get("prbLimitDT"),
                ["단가"] = v.Get("prbPrice"),
                ["판매가"] = v.Get("prbAmount"),
                ["중량"] = v.Get("prbWeightK"),
                ["중량단위"] = "kg",
                ["수량"] = v.Get("prbEA"),
                ["용도"] = v.Get("prbStandard"),
                ["생산번호"] = v.Get("prbIdx"),
                ["투입일"] = input.Get("imiDT"),
                ["유형"] = input.Get("imiTypeNM"),
            };
            if (r["mode"] == "박스")
            {
                List<Row> items = Stock.Mine(r, "products").Where(p => p.Get("prbBoxIdx") == box.Get("boxIdx")).Select(p => View(r, p)).ToList();
                data["박스중량"] = data["총중량"] = Stock.Text(items.Sum(p => Stock.Kg(p.Get("prbWeight"))));
                data["총수량"] = items.Count.ToString();
                data["박스생산일"] = box.Get("boxDT");
                data["박스제품명"] = items[0].Get("prbGoodsNM") + (items.Count > 1 ? " 외 " + (items.Count - 1) + "개" : "");
                for (int i = 0; i < items.Count && i < 10; i++)
                {
                    data["상품명" + (i + 1)] = items[i].Get("prbGoodsNM");
                    data["중량" + (i + 1)] = items[i].Get("prbWeightK");
                    if (i < 3)
                    {
                        data["박스이력번호" + (i + 1)] = items[i].Get("prbCattleNO");
                        data["박스생산일" + (i + 1)] = items[i].Get("prbProduceDT");
                    }
                }
            }
            return data;
        }
    }
}
