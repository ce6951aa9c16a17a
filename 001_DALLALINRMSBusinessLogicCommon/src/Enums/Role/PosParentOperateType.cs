using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Role
{
    /// <summary>
    /// Group codes for POS permissions. Each operation code in PosOperateType lies in the block
    /// that starts at its group's value: for example Table_Order = 200 holds 201 through 246, and
    /// Member = 1000 holds 1001 through 1024. Table = 10 lies outside that pattern and sits above
    /// Table_Table, Table_Order and Table_Checkout as a parent. Table_Checkout is 300, but its
    /// operation codes run from 401 to 420. SetUp = 10000 has no operation codes in PosOperateType.
    /// New operation codes must stay inside their group's block and must not reuse a value already
    /// taken.
    /// </summary>
    public enum PosParentOperateType
    {
        /// <summary>
        /// 桌台
        /// </summary>
        [Description("桌台")]
        Table = 10,

        /// <summary>
        /// 桌台
        /// </summary>
        [Description("桌台")]
        Table_Table = 100,

        /// <summary>
        /// 点单
        /// </summary>
        [Description("点单")]
        Table_Order = 200,

        /// <summary>
        /// 结账
        /// </summary>
        [Description("结账")]
        Table_Checkout = 300,

        /// <summary>
        /// 会员
        /// </summary>
        [Description("会员")]
        Member = 1000,

        /// <summary>
        /// 订单
        /// </summary>
        [Description("订单")]
        Order = 2000,

        /// <summary>
        /// 沽清
        /// </summary>
        [Description("沽清")]
        SaleOut = 3000,

        /// <summary>
        /// 预订
        /// </summary>
        [Description("预订")]
        Book = 4000,

        /// <summary>
        /// 报表
        /// </summary>
        [Description("报表")]
        Report = 5000,

        /// <summary>
        /// 挂账还款
        /// </summary>
        [Description("挂账还款")]
        CreditRepayment = 8000,

        /// <summary>
        /// 打印
        /// </summary>
        [Description("打印")]
        Print = 9000,

        /// <summary>
        /// 设置
        /// </summary>
        [Description("设置")]
        SetUp = 10000,

        /// <summary>
        /// 效期管理
        /// </summary>
        [Description("效期管理")]
        ValidityManagement = 11000,

        /// <summary>
        /// 订金
        /// </summary>
        [Description("订金")]
        Deposit = 12000,

        /// <summary>
        /// 日结
        /// </summary>
        [Description("日结")]
        DailySettlement = 13000,

        /// <summary>
        /// 存取酒
        /// </summary>
        [Description("存取酒")]
        Wine = 14000,
        /// <summary>
        /// Group for the 15000 dish management codes; it is named DishMange, with that spelling.
        /// </summary>
        [Description("菜品管理")]
        DishMange = 15000,

    }
}
