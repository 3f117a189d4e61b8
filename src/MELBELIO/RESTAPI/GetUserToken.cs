/*
 * Exchanges a token ID for user data and returns the response dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class GetUserToken
    {
        static readonly string api = "GetUserTokenID";

        public static Dictionary<string, string> RequestLogin(string TokenID)
        {
            // No session token or seller code is sent here, only the TokenID.
            var dict = APIBuilder.RequestDict(api, (("TokenID", TokenID)));
            return dict;
        }
    }
}
