/*
 * Lists products for a date range, search text and product index as a DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetProductListAPI
    {
        static readonly string api = "GetProductList";

        public static DataTable Request(string FromDT = "", string ToDT = "", string totalSearch = "", string prbIdx ="")
        {
            // With every argument left at its default, only the token and seller code carry
            // values.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("FromDT", FromDT), ("ToDT", ToDT), ("totalSearch", totalSearch), ("prbIdx", prbIdx));
        }
    }
}
