/*
 * Looks up an entry by code and returns the response dictionary.
 */
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class GetHmaCD
    {
        static readonly string api = "GetHmaCD";

        public static Dictionary<string, string> Request(string ImageCode = "")
        {

            // The ImageCode argument is sent under the key hmaCD.
            return MELBELIO.Library.RESTAPI.APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("hmaCD", ImageCode));

        }
    }
}
