/*
 * Lists material inputs for a date range, index and goods name, returning parsed JSON rows rather
 * than a DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class GetMaterialInputListAPI
    {
        static readonly string api = "GetMaterialInputList";

        public static List<Dictionary<string, object>> Request(string fromDT = "", string toDT = "", string imiIdx ="", string goodsNM = "")
        {
            // fromDT and toDT are sent under the capitalised keys FromDT and ToDT.
            return APIBuilder.RequestJsonObject(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("FromDT", fromDT), ("ToDT", toDT), ("imiIdx", imiIdx), ("goodsNM", goodsNM));
        }

    }
}
