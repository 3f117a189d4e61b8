/*
 * Sets the location of a goods item within an arrangement entry and returns the response
 * dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class SetGoodsLoactionAPI
    {
        static readonly string api = "SetGoodsLoaction";

        public static Dictionary<string, string> Request(string hmaIdx = "", string dagIdx = "", string hmaLocation = "")
        {

            // hmaIdx picks the arrangement entry, dagIdx the goods item, and hmaLocation the
            // place; all default to empty strings.
            return APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("hmaIdx", hmaIdx), ("dagIdx", dagIdx), ("hmaLocation", hmaLocation));

        }
    }
}
