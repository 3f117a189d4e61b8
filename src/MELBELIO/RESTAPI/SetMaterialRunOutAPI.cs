/*
 * Marks one material input as run out by its imiIdx and returns the response dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    class SetMaterialRunOutAPI
    {
        static readonly string api = "SetMaterialRunOut";

        public static Dictionary<string, string> Request(string imiIdx = "")
        {
            // date is always sent as an empty string.
            return APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("imiIdx", imiIdx), ("date", ""));
        }
    }
}
