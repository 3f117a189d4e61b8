/*
 * Searches materials by date range, number, category, barcode, part name and state, returning a
 * DataTable; run-out items are included by default.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetMateiralSearchListAPI
    {
        static readonly string api = "GetMateiralSearchList";

        /// <summary>
        /// isContainRunOut defaults to Y, and every other filter defaults to an empty string.
        /// </summary>
        public static DataTable Request(string FromDT = "", string ToDT = "", string pmiNo = "", string pmiCate = "", string pmiBarCD = "", string pmiPartNM = "", string pmiState = "", string isContainRunOut = "Y",string SearchALL="", string GroupMode="")
        {
            // GroupMode is sent first under the key Mode, ahead of the date range.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("Mode", GroupMode), ("FromDT", FromDT), ("ToDT", ToDT), ("pmiNo", pmiNo), ("pmiCate", pmiCate), ("pmiBarCD", pmiBarCD), ("pmiPartNM", pmiPartNM), ("pmiState", pmiState), ("isContainRunOut", isContainRunOut), ("SearchALL", SearchALL));
        }
    }
}
