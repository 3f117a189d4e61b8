/*
 * Creates or updates a goods-arrangement entry from its index, name, type, ordering, page, width
 * and height, returning the response dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class SetGoodsArrayAPI
    {
        static readonly string api = "SetGoodsArray";

        public static Dictionary<string, string> Request(string hmaIdx = "", string hmaNM = "", string hmaType = "", string hmaOrdering = "", string hmaPage = "", string hmaWidth = "", string hmaHeight = "")
        {

            // All seven values are sent even when empty, so an empty hmaIdx goes out as an empty
            // string.
            return APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("hmaIdx", hmaIdx), ("hmaNM", hmaNM), ("hmaType", hmaType), ("hmaOrdering", hmaOrdering), ("hmaPage", hmaPage), ("hmaWidth", hmaWidth), ("hmaHeight", hmaHeight));

        }
    }
}
