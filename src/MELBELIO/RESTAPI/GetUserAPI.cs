using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;
using System.Net.Http;

namespace MELBELIO.RESTAPI
{
    public class GetUserAPI
    {
        static readonly string api = "LoginAuth";

        /// <summary>
        /// Logs in with email and password under "IXSAVEX" through the no-check request path.
        /// </summary>
        public static Dictionary<string, string> RequestLogin(string id, string pw, string ForceLogin)
        {
            Dictionary<string, string> dict = APIBuilder.RequestDictNoCheck(api,
                ("SECEmail", id),
                ("SECPassword", pw),
                ("ForceLogin", ForceLogin),
                ("hsmSolution", "IXSAVEX")
                );
            return dict;
        }
    }
}
