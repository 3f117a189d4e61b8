/*
 * Fetches shared information for one cattle number and returns the response dictionary.
 */
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class GetCommonCattleInfoAPI
    {
        static readonly string api = "GetCommonCattleInfo";
        
        public static Dictionary<string, string> Request(string cattleNo)
        {
            // useCattle is fixed to noUse, and cattleNo goes out under the key CattleNO.
            return MELBELIO.Library.RESTAPI.APIBuilder.RequestDict(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("useCattle", "noUse"), ("CattleNO", cattleNo));
        }
    }
}
