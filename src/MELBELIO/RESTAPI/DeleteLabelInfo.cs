/*
 * Deletes a label entry through the DeleteLabelCSInfo endpoint and returns the response as a
 * DataTable.
 */
using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class DeleteLabelInfo
    {
        static readonly string api = "DeleteLabelCSInfo";

        public static DataTable Request(string hmllIdx = "")
        {

            // hmllIdx is sent under the key RowIdx, as SetLabelInfo also does.
            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("RowIdx", hmllIdx));
        }

    }
}
