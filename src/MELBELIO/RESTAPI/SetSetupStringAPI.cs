/*
 * Saves several setup values at once by pairing each value with the name at the same position,
 * returning the response dictionary.
 */
using MELBELIO.Library.RESTAPI;
using System.Collections.Generic;
using System.Linq;

namespace MELBELIO.RESTAPI
{
    public class SetSetupStringAPI
    {
        static readonly string api = "SetSetupString";

        public static Dictionary<string, string> Request(List<string> value, List<string> name)
        {
            var parameter = new List<(string, string)>();

            // SellerCD is added before token here, the reverse of the other requests.
            parameter.Add(("SellerCD", User.SellerCD));
            parameter.Add(("token", User.USER_TOKEN));

            // name must hold at least as many items as value, or name[i] throws
            // ArgumentOutOfRangeException; extra names are ignored.
            for (int i = 0; i < value.Count; i++)
            {
                // For value ["A", "B"] and name ["x", "y"], the keys are value[0]=A, name[0]=x,
                // value[1]=B and name[1]=y.
                parameter.Add(($"value[{i}]", value[i]));
                parameter.Add(($"name[{i}]", name[i]));
            }

            return APIBuilder.RequestDict(api, parameter.ToArray());
        }

    }
}
