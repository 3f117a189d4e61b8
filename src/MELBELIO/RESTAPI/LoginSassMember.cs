using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class LoginSassMember
    {
        static readonly string api = "LoginSassMember";

        /// <summary>
        /// Logs in by member email with the fixed solution "IXSAVEX". ForceLogin is sent exactly as
        /// given.
        /// </summary>
        public static Dictionary<string, string> RequestLogin(string id, string ForceLogin)
        {
            var dict = APIBuilder.RequestDict(api,
                ("SECUserEmail", id),
                ("hsmSolution", "IXSAVEX"),
                ("ForceLogin", ForceLogin)
                );
            return dict;
        }
    }
}
