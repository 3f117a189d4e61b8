/*
 * Looks up the key for a code value within a mode, the reverse of GetCodeKeyToValAPI, returning
 * msg or null on a null response.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    class GetCodeValToKeyAPI
    {
        static readonly string api = "GetCodeValToKey";

        public static string Request(string mode = "", string value = "")
        {

            Dictionary<string, string> dict = APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("mode", mode), ("value", value));

            if (dict == null)
                return null;

            // Throws KeyNotFoundException if the response has no msg key.
            return dict["msg"];
        }
    }
}
