/*
 * Bundles an order with its consumption logic and a reprint notice for printing, and can
 * deep-clone all three.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.BusinessLogicCommon;

public class PrintOrderModel
{
    /// <summary>
    /// 订单数据
    /// </summary>
    public OrderModel OrderModel { get; set; }

    /// <summary>
    /// 订单数据
    /// </summary>
    public ConsumptionLogic Logic { get; set; }

    /// <summary>
    /// 补打说明
    /// </summary>
    public string NoticeMsg { get; set; }

    /// <summary>
    /// 深克隆
    /// </summary>
    /// <returns></returns>
    public PrintOrderModel DeepClone()
    {
        // Both objects go through ObjectCopyUtil.DeepClone, which returns null for a null or
        // failed copy instead of throwing; the notice string is shared because strings are
        // immutable.
        return new PrintOrderModel
        {
            OrderModel = this.OrderModel.DeepClone(),
            Logic = this.Logic.DeepClone(),
            NoticeMsg = this.NoticeMsg,
        };
    }
}
