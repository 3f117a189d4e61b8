/*
 * Records material inputs for a list of stock indexes under one type, stamped with today's local
 * date, and returns the response dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MELBELIO.RESTAPI
{
    public class SetMaterialInputAPI
    {
        static readonly string api = "SetMaterialInput";

        public static Dictionary<string, string> Request(List<string> indexes, string imiType)
        {
            var parameter = new List<(string, string)>();
            parameter.Add(("token", User.USER_TOKEN));
            parameter.Add(("SellerCD", User.SellerCD));

            parameter.Add(("imiType", imiType));
            // imiDT uses DateTime.Today in yyyy-MM-dd form.
            parameter.Add(("imiDT", DateTime.Today.ToString("yyyy-MM-dd")));

            // Each index becomes its own row; for ["12", "15"] the keys are rows[0][sgsIdx]=12 and
            // rows[1][sgsIdx]=15, and an empty list sends no rows.
            for (int i = 0; i < indexes.Count; i++)
            {
                parameter.Add(($"rows[{i}][sgsIdx]", indexes[i]));
            }

            return APIBuilder.RequestDict(api, parameter.ToArray());
        }
    }
}
