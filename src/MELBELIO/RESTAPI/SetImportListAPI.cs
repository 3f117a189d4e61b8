/*
 * Records one import as a single row, with the store date and agency at the top level and the
 * goods fields under rows[0], returning the response dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;
using System.Linq;

namespace MELBELIO.RESTAPI
{
    public class SetImportListAPI
    {
        static readonly string api = "SetImportList";

        public static Dictionary<string, string> Request(string irmAgencyIdx = "", string irmStoreDT = "", string irmGoodsIdx = "", string irmNo = "", string irmWeight = "", string irmImportWeight = "", string irmCost = "", string irmPrice = "", string irmLimitDT = "", string irmKind = "", string irmGrade = "", string irmOrigin = "", string irmGender = "", string irmTax = "", string irmAmount = "", string barCD = "")
        {
            var parameter = new List<(string, string)>();

            parameter.Add(("token", User.USER_TOKEN));
            parameter.Add(("SellerCD", User.SellerCD));
            // useGoods is fixed to noUse for every import.
            parameter.Add(("useGoods", "noUse"));

            // Only the store date and agency index are sent outside the row array, and in that
            // order, not the order of the signature.
            parameter.Add(("irmStoreDT", irmStoreDT));
            parameter.Add(("irmAgencyIdx", irmAgencyIdx));
            // Every row key uses index 0, so one call sends exactly one row; for example irmWeight
            // "12.5" goes out as rows[0][irmWeight]=12.5.
            parameter.Add(($"rows[0][irmGoodsIdx]", irmGoodsIdx));
            // The row quantity is fixed to one.
            parameter.Add(($"rows[0][irmEA]", "1"));
            parameter.Add(($"rows[0][irmNo]", irmNo));
            parameter.Add(($"rows[0][irmWeight]", irmWeight));
            parameter.Add(($"rows[0][irmImportWeight]", irmImportWeight));
            parameter.Add(($"rows[0][irmCost]", irmCost));
            parameter.Add(($"rows[0][irmPrice]", irmPrice));
            parameter.Add(($"rows[0][irmLimitDT]", irmLimitDT));
            parameter.Add(($"rows[0][irmKind]", irmKind));
            parameter.Add(($"rows[0][irmGrade]", irmGrade));
            parameter.Add(($"rows[0][irmOrigin]", irmOrigin));
            parameter.Add(($"rows[0][irmGender]", irmGender));
            parameter.Add(($"rows[0][irmTax]", irmTax));
            parameter.Add(($"rows[0][irmAmount]", irmAmount));
            // The barCD argument goes into the row as irmBarCD.
            parameter.Add(($"rows[0][irmBarCD]", barCD));

            return APIBuilder.RequestDict(api, parameter.ToArray());
        }
    }
}
