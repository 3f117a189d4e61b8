/*
 * Lists master labels for a type and category as a DataTable, with both filters empty by default.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetMasterLabelListAPI
    {
        static readonly string api = "GetMasterLabelList";
        public static DataTable Request(string type = "", string category = "")
        {

            // type and category are sent after the token and seller code.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("type", type), ("category", category));

        }

    }
}
