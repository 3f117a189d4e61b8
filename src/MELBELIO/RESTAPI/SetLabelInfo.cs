/*
 * Saves one label element's layout, barcode, QR, font, colour, image and value settings and
 * returns the response as a DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class SetLabelInfo
    {
        static readonly string api = "SetLabelCSInfo";

        /// <summary>
        /// All 25 parameters default to empty strings; hmlllSplit, with three l's, and hmllSplit
        /// are separate parameters.
        /// </summary>
        public static DataTable Request(string hmllIdx = "", string hmllTitle = "", string hmllSample = "", string hmllBarWidth = "", string hmllBarHeight = "", string hmllXpos = "", string hmllYpos = "", string hmllFontSize = "", string hmllFontWeight = "", string hmllFiledType = "", string hmllVal = "", string hmllBarType = "", string hmllBarTextUse = "", string hmllQRsize = "", string hmllImagePath = "", string hmllColor = "", string hmlllSplit = "", string hmllAngle = "", string hmllFont = "", string hmllSplit = "", string hmllType = "", string hmllCate = "", string hmllItemCode = "", string hmllValue = "", string  hmllParent = "")
        {

            // hmllIdx is sent as RowIdx, matching DeleteLabelInfo, and both hmlllSplit and
            // hmllSplit are sent under their own keys, so neither overwrites the other.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("RowIdx", hmllIdx), ("hmllTitle", hmllTitle), ("hmllSample", hmllSample), ("hmllBarWidth", hmllBarWidth), ("hmllBarHeight", hmllBarHeight), ("hmllXpos", hmllXpos), ("hmllYpos", hmllYpos), ("hmllFontSize", hmllFontSize), ("hmllFontWeight", hmllFontWeight), ("hmllFiledType", hmllFiledType), ("hmllVal", hmllVal), ("hmllBarType", hmllBarType), ("hmllBarTextUse", hmllBarTextUse), ("hmllQRsize", hmllQRsize), ("hmllImagePath", hmllImagePath), ("hmllColor", hmllColor), ("hmlllSplit", hmlllSplit), ("hmllAngle", hmllAngle), ("hmllFont", hmllFont), ("hmllSplit", hmllSplit), ("hmllType", hmllType), ("hmllCate", hmllCate), ("hmllItemCode", hmllItemCode), ("hmllValue", hmllValue), ("hmllParent", hmllParent));
        }

    }
}
