using MELBELIO.Library.RESTAPI;
using System.Data;

namespace MELBELIO.RESTAPI
{
    public class GetGoodsListAPI : APIBuilder
    {
        static readonly string api = "GetGoodsList";

        /// <summary>
        /// dagIdx, dagNM and dagCD reach the request; dagParent and dagCate are not sent.
        /// </summary>
        public static DataTable Request(string dagIdx = "", string dagParent = "", string dagCate = "", string dagNM = "", string dagCD = "")
        {
            

            return APIBuilder.RequestDataTable(api, ("token", User.USER_TOKEN), ("SellerCD", User.SellerCD), ("dagIdx", dagIdx), ("dagNM", dagNM), ("dagCD", dagCD));


            }

       
    }
}
