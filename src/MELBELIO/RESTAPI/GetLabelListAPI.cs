/*
 * Lists labels, filtered by index, parent, title and value, as a DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetLabelListAPI
    {
        static readonly string api = "GetLabelList";

        public static DataTable Request(string hmllIdx = "",string hmllParent = "", string hmllTitle = "", string hmllValue="")
        {

            // hmllProcess is fixed to PRO, so callers cannot ask for any other process value.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("hmllIdx", hmllIdx), ("hmllParent", hmllParent), ("hmllTitle", hmllTitle), ("hmllValue", hmllValue), ("hmllProcess", "PRO"));
        }
    }
}
