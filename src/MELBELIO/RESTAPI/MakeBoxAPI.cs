/*
 * Creates a box from a count, a weight and a list of item indexes, stamped with today's local
 * date, and returns the response dictionary.
 */
using MELBELIO;
using MELBELIO.Library;
using MELBELIO.Library.RESTAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MELBELIO.RESTAPI
{
    public class MakeBoxAPI : APIBuilder
    {
        static readonly string api = "MakeBox";

        public static Dictionary<string, string> Request(string count, string weight, List<string> idxList)
        {
            var parameter = new List<(string, string)>();
            parameter.Add(("token", User.USER_TOKEN));
            parameter.Add(("SellerCD", User.SellerCD));
            // The date comes from DateTime.Today in yyyy-MM-dd form, so a box made just after
            // midnight takes the new day.
            parameter.Add(("date", DateTime.Today.ToString("yyyy-MM-dd")));
            parameter.Add(("count", count));
            parameter.Add(("weight", weight));

            // Each index becomes its own bracketed key; for the list ["5", "9"] the keys are
            // idxList[0]=5 and idxList[1]=9, and an empty list adds none.
            for (int i = 0; i < idxList.Count; i++)
            {
                parameter.Add(($"idxList[{i}]", idxList[i]));
            }

            // RequestDict is reached through the inherited APIBuilder.
            return RequestDict(api, parameter.ToArray());
        }
    }
}
