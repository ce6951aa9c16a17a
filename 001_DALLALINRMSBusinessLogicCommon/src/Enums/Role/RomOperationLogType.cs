/*
 * Two enums give back-office operations fixed integer codes, each shown through a Chinese label in
 * its Description attribute. RomOperationLogType holds the kinds used for log entries, and
 * RomOperationType lists operation kinds and adds All = 0. Members with the same name in both
 * enums also carry the same number, from Open = 10 through ConfirmQuote = 211. So a stored code in
 * that range maps to the same-named member of either enum.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Role
{
    /// <summary>
    /// ROM操作类型
    /// </summary>
    public enum RomOperationLogType
    {
        /// <summary>
        /// Codes from Open to Withdraw step by ten, which leaves gaps such as 45, taken by Create
        /// below.
        /// </summary>
        [Description("打开")]
        Open = 10,
        [Description("查看")]
        View = 20,

        [Description("删除")]
        Delete = 30,

        /// <summary>
        /// Create = 45 sits between Edit = 40 and Publish = 50, so sorting by value keeps it
        /// between them.
        /// </summary>
        [Description("编辑")]
        Edit = 40,

        /// <summary>
        /// 新增时使用的日志类型
        /// </summary>
        [Description("新增")]
        Create = 45,

        [Description("发布")]
        Publish = 50,

        [Description("下发")]
        Distribute = 60,

        [Description("导出")]
        Export = 70,

        [Description("导入")]
        Import = 80,

        /// <summary>
        /// After Withdraw = 90 the codes jump to 200 for the supply-chain group and to 1000 for
        /// login and logout.
        /// </summary>
        [Description("撤回")]
        Withdraw = 90,

        /// <summary>
        ///供应链模块使用
        /// </summary>
        [Description("审核")]
        Audit = 200,

        /// <summary>
        ///供应链模块使用
        /// </summary>
        [Description("反审核")]
        ReAudit = 210,

        /// <summary>
        ///供应链模块使用
        /// </summary>
        [Description("确认")]
        ConfirmQuote = 211,


        /// <summary>
        /// 员工登录
        /// </summary>
        [Description("登录")]
        Login = 1000,

        /// <summary>
        /// 员工退出登录
        /// </summary>
        [Description("退出登录")]
        Loginout = 1010

    }

    /// <summary>
    /// rom 操作类型
    /// </summary>
    public enum RomOperationType
    {
        /// <summary>
        /// All is the zero member, so a default RomOperationType reads as All; RomOperationLogType
        /// has no zero member.
        /// </summary>
        [Description("全部")]
        All = 0,

        [Description("打开")]
        Open = 10,

        [Description("查看")]
        View = 20,

        [Description("删除")]
        Delete = 30,

        [Description("编辑")]
        Edit = 40,

        [Description("发布")]
        Publish = 50,

        [Description("下发")]
        Distribute = 60,

        [Description("导出")]
        Export = 70,

        [Description("导入")]
        Import = 80,


        /// <summary>
        /// Withdraw and the three codes after it keep the same numbers as in RomOperationLogType.
        /// </summary>
        [Description("撤回")]
        Withdraw = 90,

        /// <summary>
        ///供应链模块使用
        /// </summary>
        [Description("审核")]
        Audit = 200,

        /// <summary>
        ///供应链模块使用
        /// </summary>
        [Description("反审核")]
        ReAudit = 210,

        /// <summary>
        ///供应链模块使用
        /// </summary>
        [Description("确认报价")]
        ConfirmQuote = 211,

        /// <summary>
        /// 供应链
        /// </summary>
        [Description("打印")]
        Print = 212,

        /// <summary>
        /// 供应链
        /// </summary>
        [Description("回收站")]
        Recycle = 213,

        /// <summary>
        /// From DataBuilder = 214 the codes rise one at a time to CancelPay = 230, so the next free
        /// number is 231.
        /// </summary>
        [Description("生成业绩明细")]
        DataBuilder = 214,

        /// <summary>
        /// 作废售货单
        /// </summary>
        [Description("冲销")]
        Reversal = 215,
        /// <summary>
        /// 月结
        /// </summary>
        [Description("月结")]
        MonthSettlement = 216,
        /// <summary>
        /// 反月结
        /// </summary>
        [Description("反月结")]
        ReMonthSettlement = 217,

        [Description("修改单价")]
        EditPrice = 218,

        [Description("解绑")]
        Unbind = 219,

        [Description("查看订货价")]
        ViewOrderPrice = 220,

        [Description("提交")]
        Submit = 221,

        [Description("生成门店订货单")]
        CreateOrderGoodsBill = 222,

        [Description("生成门店采购单")]
        CreatePurchaseBill = 223,

        [Description("余额调整可增加余额")]
        AdjustBalanceCanAdd = 224,

        [Description("修改金额")]
        EditAmount = 225,


        [Description("查看报价")]
        ShowQuote = 226,


        [Description("预览生成供应商协议")]
        ShowCreateAgreement = 227,

        [Description("生成供应商协议")]
        CreateAgreement = 228,
        
        [Description("标记为无需处理")]
        MarkAsHandled = 229,

        /// <summary>
        /// 取消
        /// </summary>
        [Description("取消支付")]
        CancelPay = 230,
    }
}
