using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 厨打打印推送类型
    /// </summary>
    public enum KitPrintType
    {
        /// <summary>
        /// 下单
        /// </summary>
        [EnumDescription("下单")]
        CreateDish = 0,

        /// <summary>
        /// 转台
        /// </summary>
        [EnumDescription("转台")]
        ChangeDishTable = 1,

        /// <summary>
        /// 催菜
        /// </summary>
        [EnumDescription("催菜")]
        QuickDish = 2,

        /// <summary>
        /// 退菜
        /// </summary>
        [EnumDescription("退货")]
        ReturnDish = 3,

        /// <summary>
        /// 换台
        /// </summary>
        [EnumDescription("换台")]
        SwapTable = 4,

        /// <summary>
        /// 并台
        /// </summary>
        [EnumDescription("并台")]
        [Obsolete("暂时不用，并台现在不打印")]
        MergeTable = 5,

        /// <summary>
        /// 起菜
        /// </summary>
        [EnumDescription("起菜")]
        CallUpOne = 6,

        /// <summary>
        /// 整单起菜
        /// </summary>
        [EnumDescription("整单起菜")]
        CallUpAll = 7,

        /// <summary>
        /// 整单催菜
        /// </summary>
        [EnumDescription("整单催菜")]
        QuickAllDish = 9,

        /// <summary>
        /// 送餐
        /// </summary>
        [EnumDescription("送餐")]
        SendDish = 11,

        /// <summary>
        /// 划单
        /// </summary>
        [EnumDescription("划单")]
        CrossDish = 12,

        /// <summary>
        /// 加急催菜
        /// </summary>
        [EnumDescription("加急催菜")]
        UrgentQuickDish = 13,

        /// <summary>
        /// 整单加急催菜
        /// </summary>
        [EnumDescription("整单加急催菜")]
        UrgentQuickAllDish = 14,

        /// <summary>
        /// 数量修改
        /// </summary>
        [EnumDescription("数量修改")]
        ModifyDishNum = 15,
        All = -1,
        TableBill = 16,

        /// <summary>
        /// 整单撤单
        /// </summary>
        [EnumDescription("撤单")]
        Quit = 17,

        /// <summary>
        /// 加菜
        /// </summary>
        [EnumDescription("加菜")]
        AddDishs = 18,

        /// <summary>
        /// 减菜
        /// </summary>
        [EnumDescription("减菜")]
        RemoveDishs = 19,

        /// <summary>
        /// 离线补打（打印机恢复后补打积压的厨房单）
        /// </summary>
        [EnumDescription("离线补打")]
        OffLinePrint = 20,
    }
}
