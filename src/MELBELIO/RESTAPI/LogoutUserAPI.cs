using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;

namespace MELBELIO.RESTAPI
{
    public class LogoutUserAPI
    {
        static readonly string api = "MemberLogout";

        /// <summary>
        /// Logs out the given user and token under solution "IXSAVEX" with device type "cs".
        /// </summary>
        public static Dictionary<string, string> RequestLogout(string id, string token)
        {
            var dict = APIBuilder.RequestDict(api,
                ("UserID", id),
                ("SolutionType", "IXSAVEX"),
                ("DeviceType", "cs"),
                ("TokenID", token)
                );
            return dict;
        }
    }
}
