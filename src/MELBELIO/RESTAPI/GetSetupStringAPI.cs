/*
 * Reads one setup value by name and returns the response's hmsVal_1 entry as a string.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class GetSetupStringAPI
    {
        static readonly string api = "GetSetupString";

        public static string Request(string setup)
        {
            Dictionary<string, string> dict = APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("SetupNM", setup));

            // TryGetValue lets a null response or a missing key fall back to an empty string
            // instead of throwing, unlike the code lookups.
            if (dict != null && dict.TryGetValue("hmsVal_1", out string result))
                return result;
            else
                return "";
        }
    }
}
