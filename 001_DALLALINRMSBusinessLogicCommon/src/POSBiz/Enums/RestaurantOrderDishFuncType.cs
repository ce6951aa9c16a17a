using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums
{
    /// <summary>
    /// 点菜对菜品操作的权限类型
    /// </summary>
    public enum RestaurantOrderDishFuncType
    {
        /// <summary>
        /// Members after None are numbered implicitly: SystemLog=1 through BatchUrgeDish=8.
        /// CrossDish is pinned to 11, leaving 9 and 10 unused. Every member after CrossDish
        /// continues from 11 (MoveDish=12, ReturnDish=13, and so on). Inserting or reordering any
        /// unpinned member therefore shifts the numbers of all members after it, which changes the
        /// meaning of any value already saved or sent as an integer. Append new members at the end
        /// instead. IsUrgent is documented as 催菜 but described as "加急", so it is separate from
        /// UrgeDish. The remarks on the last four members repeat one text that does not describe
        /// them. The same operations use different numbers in SnackOrderDishFuncType and
        /// DishOperationType, so never cast between these enums.
        /// </summary>
        None = 0,
        /// <summary>
        /// 操作日志查看
        /// </summary>
        [Description("操作日志")]
        SystemLog,

        /// <summary>
        /// 删除
        /// </summary>
        [Description("删除")]
        Delete,
        /// <summary>
        /// 点菜时选做法和加料
        /// </summary>
        [Description("做法/加料")]
        Cooking_Feeding,
        /// <summary>
        /// 编辑菜品规格
        /// </summary>
        [Description("规格")]
        Spec,

        /// <summary>
        /// 起菜
        /// </summary>
        [Description("起菜")]
        StartCooking,
        /// <summary>
        /// 批量起菜
        /// </summary>
        [Description("批量起菜")]
        BatchStartCooking,
        /// <summary>
        /// 催菜
        /// </summary>
        [Description("催菜")]
        UrgeDish,
        /// <summary>
        /// 批量催菜
        /// </summary>
        [Description("批量催菜")]
        BatchUrgeDish,
        /// <summary>
        /// 划菜
        /// </summary>
        [Description("划菜")]
        CrossDish = 11,
        /// <summary>
        /// 移菜（目标菜和数量全部移除到空购物车）
        /// <remarks>转菜</remarks> 
        /// </summary>
        [Description("移菜")]
        MoveDish,
        /// <summary>
        /// 退菜
        /// </summary>
        [Description("退菜")]
        ReturnDish,
        /// <summary>
        /// 单品备注
        /// </summary>
        [Description("单品备注")]
        ItemRemarks,
        /// <summary>
        /// 改价
        /// </summary>
        [Description("改价")]
        EditPrice,
        /// <summary>
        /// 等叫
        /// </summary>
        [Description("等叫")]
        WaitCall,
        /// <summary>
        /// 批量等叫
        /// </summary>
        [Description("批量等叫")]
        BatchWaitCall,
        /// <summary>
        /// 打包
        /// </summary>
        [Description("打包")]
        Pack,
        /// <summary>
        /// 打折(单品)
        /// </summary>
        [Description("单品打折")]
        ItemDiscount,
        /// <summary>
        /// 赠送(赠菜)
        /// </summary>
        [Description("赠送")]
        Give,
        /// <summary>
        /// 押金
        /// </summary>
        [Description("押金")]
        PrepareAmount,
        /// <summary>
        /// 打印押金单
        /// </summary>
        [Description("打印押金单")]
        PrintPrepareAmountBill,
        /// <summary>
        /// 作废
        /// </summary>
        [Description("作废")]
        Repeal,
        /// <summary>
        /// 只能选择锁过的台
        /// </summary>
        [Description("锁台")]
        LocalTable,

        #region 菜品多重
        /// <summary>
        /// 拆菜
        /// </summary>
        [Description("拆菜")]
        DismantleDish,
        /// <summary>
        /// 拼菜
        /// </summary>
        [Description("拼菜")]
        SpliceDish,
        /// <summary>        
        /// 一品多吃设置
        /// </summary>
        [Description("一品多吃设置")]
        DishMultiMap,

        /// <summary>
        /// 复制菜品
        /// </summary>
        [Description("复制菜品")]
        CopyDish,
        # endregion 菜品多重

        /// <summary>
        /// 整单备注
        /// </summary>
        [Description("整单备注")]
        OrderRemark,
        /// <summary>
        /// 未下单预打
        /// </summary>
        [Description("未下单预打")]
        PrintPreOrder,
        /// <summary>
        /// 服务费
        /// </summary>
        [Description("服务费")]
        ServiceFee,
        /// <summary>
        /// 拼桌
        /// </summary>
        [Description("拼桌")]
        SpliceTable,
        /// <summary>
        /// 收订金
        /// </summary>
        [Description("收订金")]
        CollectDeposit,
        /// <summary>
        /// 一品多吃
        /// </summary>
        /// <remarks>点菜对菜品操作做法/加料</remarks>
        [Description("一品多吃")]
        OrderMutilDish,
        /// <summary>
        /// 再点此菜
        /// </summary>
        /// <remarks>点菜对菜品操作做法/加料</remarks>
        [Description("再点此菜")]
        AddSameDish,
        /// <summary>
        /// 催菜
        /// </summary>
        /// <remarks>点菜对菜品操作做法/加料</remarks>
        [Description("加急")]
        IsUrgent,
        /// <summary>
        /// 部分下单
        /// </summary>
        /// <remarks>点菜对菜品操作做法/加料</remarks>
        [Description("部分下单")]
        PartOrderDish,
    }
}
