/*
 * Fetches the code list for one mode, with the session token and seller code, as a DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    class GetCodeListAPI
    {
        static readonly string api = "GetCodeList";

        public static DataTable Request(string mode = "")
        {

            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("mode", mode));
        }
    }
}
