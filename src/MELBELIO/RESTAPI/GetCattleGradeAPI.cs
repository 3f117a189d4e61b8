/*
 * Fetches cattle grades filtered by kind and origin and returns them as a DataTable; both filters
 * go out as empty strings by default.
 */
using MELBELIO;
using MELBELIO.Library.RESTAPI;
using System.Data;
using System.Web;

namespace MELBELIO.RESTAPI
{
    class GetCattleGradeAPI
    {
        static readonly string api = "GetCattleGrade";
        public static DataTable Request(string kind = "", string origin = "")
        {

            // Both filters are always sent, even when empty.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("kind", kind), ("origin", origin));
        }
    }
}
