// Stand-in for the label-service backend: code lists, cattle grades and registry, companies and
// setup strings, all answered from the seeded tables.
namespace LabelService
{
    public static class Codes
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
            handlers["GetCodeList"] = new Handler(true, r => ModeCodes(r).ToList());
            handlers["GetCodeKeyToVal"] = new Handler(true, r => new Row { ["msg"] = ModeCodes(r).FirstOrDefault(c => c.Get("adcKey") == r["key"])?.Get("adcVal") ?? "" });
            handlers["GetCodeValToKey"] = new Handler(true, r => new Row { ["msg"] = ModeCodes(r).FirstOrDefault(c => c.Get("adcVal") == r["value"])?.Get("adcKey") ?? "" });
            handlers["GetCattleGrade"] = new Handler(true, r => r.Store.Table("cattleGrades")
                .Where(g => Matches(g.Get("kind"), r["kind"]) && Matches(g.Get("origin"), r["origin"])).ToList());
            handlers["GetCommonCattleInfo"] = new Handler(true, CattleInfo);
            handlers["GetCompany"] = new Handler(true, r => r.Store.Table("companies")
                .Where(c => c.Get("hmcNM").Contains(r["name"]) && c.Get("hmcCorpNUM").Contains(r["num"])).ToList());
            handlers["GetSetupString"] = new Handler(true, GetSetup);
            handlers["SetSetupString"] = new Handler(true, SetSetup);
        }

        /// <summary>The code rows {mode, adcKey, adcVal} of the requested mode; none for an unknown mode.</summary>
        static IEnumerable<Row> ModeCodes(Req r) => r.Store.Table("codes").Where(c => c.Get("mode") == r["mode"]);

        /// <summary>An empty filter matches every value.</summary>
        static bool Matches(string value, string filter) => filter == "" || value == filter;

        /// <summary>The registry entry of the trimmed CattleNO with isValid VALID, otherwise isValid NOTFOUND.</summary>
        static object CattleInfo(Req r)
        {
            Row cattle = r.Store.Table("cattle").FirstOrDefault(c => c.Get("CattleNO") == r["CattleNO"].Trim());
            return cattle == null ? new Row { ["isValid"] = "NOTFOUND" } : new Row(cattle) { ["isValid"] = "VALID" };
        }

        /// <summary>{hmsVal_1} of the named setup of the caller's SellerCD; {} when it was never set.</summary>
        static object GetSetup(Req r)
        {
            Row setup = Stock.Find(r, "setups", "name", r["SetupNM"]);
            return setup == null ? new Row() : new Row { ["hmsVal_1"] = setup.Get("hmsVal_1") };
        }

        /// <summary>Keeps value[i] under name[i] for the caller's SellerCD.</summary>
        static object SetSetup(Req r)
        {
            List<string> names = r.List("name"), values = r.List("value");
            List<Row> setups = r.Store.Table("setups");
            for (int i = 0; i < Math.Min(names.Count, values.Count); i++)
            {
                Row setup = Stock.Find(r, "setups", "name", names[i]);
                if (setup == null)
                {
                    setups.Add(setup = new Row { ["SellerCD"] = r.SellerCD, ["name"] = names[i] });
                }
                setup["hmsVal_1"] = values[i];
            }
            return new Row { ["msg"] = "REGIST-COMPLETE" };
        }
    }
}
