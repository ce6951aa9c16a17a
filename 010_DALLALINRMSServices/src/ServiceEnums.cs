namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// When the table bill is printed (print parameter kit_table_print_monent, default 1).
    /// </summary>
    public enum TablePrintMoment
    {
        /// <summary>
        /// 不自动打印，只能补打
        /// </summary>
        RePrint = 0,

        /// <summary>
        /// 下单时打印
        /// </summary>
        Immediate = 1,

        /// <summary>
        /// 结账时打印
        /// </summary>
        Settle = 2
    }

    /// <summary>
    /// 打印机连接方式（PosPrinterInfo.PrinterWay）
    /// </summary>
    public enum BoundVia
    {
        None = 0,
        /// <summary>
        /// 网口打印机
        /// </summary>
        Net = 1,
        /// <summary>
        /// USB打印机
        /// </summary>
        Usb = 2,
        /// <summary>
        /// 并口打印机
        /// </summary>
        Parallel = 3
    }

    /// <summary>
    /// 是否切纸（PosPrinterInfo.CutPaper）
    /// </summary>
    public enum CutPaperMode
    {
        NoCut = 0,
        Cut = 1
    }

    /// <summary>
    /// 打印机控制类型（PosPrinterInfo.ControlType）
    /// </summary>
    public enum StationRelatePrinterType
    {
        未定义 = -1,
        票据打印机 = 1,
        针式打印机 = 2
    }

    /// <summary>
    /// 票券是否与其他票券互斥（TickPaymentModel.IsUsedOther）
    /// </summary>
    public enum TicketUsingMutexEnabled
    {
        Disable = 0,
        Enable = 1
    }

    /// <summary>
    /// 票券使用方式（TickPaymentModel.UsedType）：堂食/外带/都可
    /// </summary>
    public enum TicketUsedTypeEnum
    {
        DineIn = 1,
        Carry = 2,
        Double = 3
    }

    /// <summary>
    /// 是否全部门店可用（TickPaymentModel.UseAllOrg）
    /// </summary>
    public enum TicketUseAllOrgType
    {
        N = 0,
        Y = 1
    }

    /// <summary>
    /// 节假日是否可用（TickPaymentModel.EnableOnHolidays）
    /// </summary>
    public enum EnableOnHolidaysType
    {
        N = 0,
        Y = 1
    }

    /// <summary>
    /// 是否只兑换一份菜品（TickPaymentModel.UseOneDish，1 是）
    /// </summary>
    public enum TicketUsingNumberSettingEnum
    {
        NoLimited = 0,
        OnlyOne = 1
    }

    /// <summary>
    /// 线上订单的下单端（ol_online_order.order_platform）
    /// </summary>
    public enum OrderPlatformEnum
    {
        /// <summary>
        /// 掌厨男仆（平板点菜端）
        /// </summary>
        PAD_APP = 5
    }
}
