/*
 * Checks stock for one barcode and returns the server's result, reason and sgsIdx strings plus its
 * data rows; any exception on the way yields four nulls.
 */
using MELBELIO.Library.RESTAPI;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace MELBELIO.RESTAPI
{
    public class CheckStockAvailableAPI
    {
        static readonly string api = "CheckStockAvailable";

        public static (string result, string reason, string sgsIdx, List<Dictionary<string, object>> data) Request(string barCD)
        {
            try
            {
                var dict = APIBuilder.RequestDictObject(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("barCD", barCD));

                var result = dict["result"].ToString();
                var reason = dict["reason"].ToString();
                var sgsIdx = dict["sgsIdx"].ToString();
                // The data value is converted with ToString and parsed as a JSON array of objects,
                // so anything else ends in the catch below.
                var data = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(dict["data"].ToString());

                return (result, reason, sgsIdx, data);
            }
            catch
            {
                // A null response, a missing key or unparsable data all land here; callers must
                // test result for null.
                return (null, null, null, null);
            }

        }
    }
}
