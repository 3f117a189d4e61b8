/*
 * Fetches keypad entries for one seller goods code as a DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetGoodsKeypadAPI : APIBuilder
    {
        static readonly string api = "GetGoodsKeypad";

        public static DataTable Request(string SellerGoodsCD = "")
        {

            // The class inherits APIBuilder but still calls RequestDataTable through the class
            // name.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("SellerGoodsCD", SellerGoodsCD));
        }
    }
}
