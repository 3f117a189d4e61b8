/*
 * Fetches version rows for one module as a DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetVersionAPI
    {
        static readonly string api = "GetVersion";

        public static DataTable Request(string dsvModule)
        {
            // Only dsvModule is sent; no session token or seller code is sent.
            DataTable table = APIBuilder.RequestDataTable(api,(("dsvModule",dsvModule)));
            return table;
        }
    }
}
