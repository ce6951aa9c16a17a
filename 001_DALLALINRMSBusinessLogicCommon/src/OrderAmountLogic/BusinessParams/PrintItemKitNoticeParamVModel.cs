/*
 * Item-level kitchen notice: it inherits every order-level notice field and adds the list of items
 * to print.
 */
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class PrintItemKitNoticeParamVModel : PrintOrderKitNoticeParamVModel
    {
        public List<ShowOrderItemVModel> Items { get; set; }
    }
}
