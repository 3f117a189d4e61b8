/*
 * Lists input targets for a date range, a free-text search and type, kind and frozen filters,
 * returning a DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetInputTargetListAPI
    {
        static readonly string api = "GetInputTargetList";

        public static DataTable Request(string FromDT = "", string ToDT = "", string totalSearch = "", string Type = "", string kind="", string frozen="")
        {

            // All six filters are sent even when empty; FromDT and ToDT go out exactly as given.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("FromDT", FromDT), ("ToDT", ToDT), ("totalSearch", totalSearch), ("Type", Type), ("kind", kind), ("frozen", frozen));
        }
    }
}
