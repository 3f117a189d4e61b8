/*
 * Lists goods-arrangement entries, filtered by any of seven hma fields, as a DataTable; every
 * filter defaults to an empty string and is always sent.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetGoodsArrayListAPI
    {
        static readonly string api = "GetGoodsArrayList";

        public static DataTable Request(string hmaIdx = "", string hmaParent = "", string hmaCate = "", string hmaType = "", string hmaNM = "", string hmaGoodsIdx = "", string hmaParentNM = "")
        {

            // The keys match the parameter names one to one, in signature order, after the token
            // and seller code.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("hmaIdx", hmaIdx), ("hmaParent", hmaParent), ("hmaCate", hmaCate), ("hmaType", hmaType), ("hmaNM", hmaNM), ("hmaGoodsIdx", hmaGoodsIdx), ("hmaParentNM", hmaParentNM));

        }
    }
}
