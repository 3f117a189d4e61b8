/*
 * Looks up the value for a code key within a mode and returns the response's msg entry, or null
 * when the response dictionary is null.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    class GetCodeKeyToValAPI
    {
        static readonly string api = "GetCodeKeyToVal";

        public static string Request(string mode = "", string key = "")
        {

            Dictionary<string, string> dict = APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("mode", mode), ("key", key));

            if (dict == null)
                return null;

            // Throws KeyNotFoundException if the response has no msg key.
            return dict["msg"];
        }
    }
}
