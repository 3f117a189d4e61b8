/*
 * Fetches print data for one product index under a given mode and returns the response dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class GetLabelPrintDataAPI
    {
        static readonly string api = "GetLabelPrintData";

        public static Dictionary<string, string> Request(string mode = "", string prbIdx = "")
        {
            // Both mode and prbIdx default to empty strings and are always sent.
            return MELBELIO.Library.RESTAPI.APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("mode", mode), ("prbIdx", prbIdx));
        }
    }
}
