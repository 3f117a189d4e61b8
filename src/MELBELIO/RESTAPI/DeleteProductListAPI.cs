/*
 * Deletes products by sending the given prbIdx to DeleteProductList with the session token and
 * seller code, returning the response dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class DeleteProductListAPI
    {
        static readonly string api = "DeleteProductList";


        public static Dictionary<string, string> Request(string prbIdx = "")
        {
            // The key carries array brackets, yet only the one string passed in is sent under it.
            return MELBELIO.Library.RESTAPI.APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("prbIdxes[]", prbIdx));
        }
    }
}
