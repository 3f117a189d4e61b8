/*
 * Searches companies by name and num and returns the matching rows as a DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetCompanyAPI
    {
        static readonly string api = "GetCompany";

        public static DataTable Request(string name, string num)
        {

            // Both values are passed through unchanged, so null arguments reach the builder as
            // null.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("name", name), ("num", num));
        }
    }
}
