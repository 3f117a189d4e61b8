/*
 * Deletes a goods-arrangement entry by sending the given index as hmaIdx, with the session token
 * and seller code, and returns the response dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    class DelGoodsArrayAPI
    {
        static readonly string api = "DelGoodsArray";

        public static Dictionary<string, string> Request(string index = "")
        {

            // With the default, hmaIdx goes out as an empty string.
            return APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("hmaIdx", index));

        }
    }
}
