/*
 * Registers one produced goods item by sending fields from a product container and the parent
 * input index from an input container, returning the response dictionary.
 */
using System.Collections.Generic;
using MELBELIO.DataContainer;
using MELBELIO.Library.RESTAPI;

namespace MELBELIO.RESTAPI
{
    public class MakeGoodsProductAPI
    {
        static readonly string api = "MakeGoodsProduct";

        public static Dictionary<string, string> Request(ProductContainer productContainer, InputContainer inputContainer)
        {
            // Both containers must be non-null, or reading their properties throws before any
            // request goes out.
            return APIBuilder.RequestDict(api,
                ("token", User.USER_TOKEN),
                ("SellerCD", User.SellerCD),
                ("prbInputIdx", inputContainer.투입부모인덱스),
                ("prbProduceDT", productContainer.생산일),
                ("prbLimitDT", productContainer.원료육유통기한),
                ("prbGoodsIdx", productContainer.품목인덱스),
                ("prbEA", "1"),
                ("prbWeight", productContainer.판매중량),
                ("prbOrgWeight",productContainer.ORG_WEIGHT),
                ("prbCost", productContainer.단가),
                ("prbTax","0"),
                ("prbPrice", productContainer.단가),
                ("prbAmount", productContainer.판매가),
                ("prbStandard", productContainer.용도)
                );
        }
    }
}
