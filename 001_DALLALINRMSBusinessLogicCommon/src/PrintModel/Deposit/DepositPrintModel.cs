/*
 * Defines the two deposit tickets, one for taking a deposit and one for refunding it. Their
 * attributed properties declare each printable item, and SetPrintModelData fills the instance from
 * the PrintData object held by the base class. Both classes declare the same items with the same
 * codes. The refund model differs in two ways: its payment list is captioned 退款信息, and it adds a
 * refund reason in the footer. The first TicketItemParam argument follows the section: 10xxx for
 * basic info, 20xxx for settlement and 30xxx for footer items. Data flows one way: a filled model
 * of the matching type is placed in PrintData, and SetPrintModelData copies its fields onto the
 * instance being printed.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Deposit;

/// <summary>
/// 订金打印模型
/// </summary>
public class DepositPrintModel : BasePrintModel
{
    /// <summary>
    /// Heading item with fixed text and an empty sample, and the only property in this class that
    /// also carries TicketItemStyle.
    /// </summary>
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "订金凭证")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    [TicketItemParam(10200, "门店名称", "基础信息", TicketCellType.Value, "", "门店")]
    public string OrgName { get; set; }

    [TicketItemParam(10300, "桌号", "基础信息", TicketCellType.TitleValue, "桌号：", "A1")]
    public string TableNo { get; set; }

    [TicketItemParam(10400, "订金编号", "基础信息", TicketCellType.TitleValue, "订金编号：", "231454890001")]
    public string DepositNumber { get; set; }

    [TicketItemParam(10500, "订金类型", "基础信息", TicketCellType.TitleValue, "订金类型：", "订金")]
    public string DepositType { get; set; }

    [TicketItemParam(10600, "顾客姓名", "基础信息", TicketCellType.TitleValue, "顾客姓名：", "顾客A")]
    public string CustomerName { get; set; }

    [TicketItemParam(10700, "手机号", "基础信息", TicketCellType.TitleValue, "手机号：", "138****0000")]
    public string CustomerPhone { get; set; }

    [TicketItemParam(10800, "备注", "基础信息", TicketCellType.TitleValue, "备注：", "订金备注123")]
    public string Remark { get; set; }

    /// <summary>
    /// Custom items pass no title or sample text, unlike the TitleValue items above that supply
    /// both.
    /// </summary>
    [TicketItemParam(20100, "支付信息", "结算信息", TicketCellType.Custom)]
    public List<PaymentRecord> PayRecords { get; set; }

    [TicketItemParam(20300, "订金二维码", "结算信息", TicketCellType.Custom)]
    public string QRCode { get; set; }

    /// <summary>
    /// Redeclared with new so the attribute can be attached; both accessors forward to the base
    /// property, so either view reads and writes the same value.
    /// </summary>
    [TicketItemParam(30100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    /// <summary>
    /// Read-only and forwarding to the base, so the printed time comes from the base class and
    /// never from SetPrintModelData.
    /// </summary>
    [TicketItemParam(30200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
    public new string PrintTime => base.PrintTime;

    [TicketItemParam(30300, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
    public string CustomText { get; set; }

    /// <summary>
    /// Requires PrintData to be a DepositPrintModel; a null or differently typed PrintData fails
    /// the pattern match and reaches the exception instead of leaving the fields half-filled.
    /// </summary>
    public override void SetPrintModelData()
    {
        if (PrintData is DepositPrintModel printModel)
        {
            TicketName = printModel.TicketName;
            OrgName = printModel.OrgName;
            TableNo = printModel.TableNo;
            DepositNumber = printModel.DepositNumber;
            DepositType = printModel.DepositType;
            CustomerName = printModel.CustomerName;
            CustomerPhone = printModel.CustomerPhone;
            Remark = printModel.Remark;
            // ToList gives this model its own list, so adding or removing records here leaves the
            // source list's membership unchanged; a null list stays null through the ?. operator.
            PayRecords = printModel.PayRecords?.ToList();
            QRCode = printModel.QRCode;
        }
        else
        {
            throw new Exception("订金凭证打印对象异常");
        }
    }
}

/// <summary>
/// 退款订金打印模型
/// </summary>
public class RefundDepositPrintModel : BasePrintModel
{
    [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "订金凭证")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    [TicketItemParam(10200, "门店名称", "基础信息", TicketCellType.Value, "", "门店")]
    public string OrgName { get; set; }

    [TicketItemParam(10300, "桌号", "基础信息", TicketCellType.TitleValue, "桌号：", "A1")]
    public string TableNo { get; set; }

    [TicketItemParam(10400, "订金编号", "基础信息", TicketCellType.TitleValue, "订金编号：", "231454890001")]
    public string DepositNumber { get; set; }

    [TicketItemParam(10500, "订金类型", "基础信息", TicketCellType.TitleValue, "订金类型：", "订金")]
    public string DepositType { get; set; }

    [TicketItemParam(10600, "顾客姓名", "基础信息", TicketCellType.TitleValue, "顾客姓名：", "顾客A")]
    public string CustomerName { get; set; }

    [TicketItemParam(10700, "手机号", "基础信息", TicketCellType.TitleValue, "手机号：", "138****0000")]
    public string CustomerPhone { get; set; }

    [TicketItemParam(10800, "备注", "基础信息", TicketCellType.TitleValue, "备注：", "订金备注123")]
    public string Remark { get; set; }

    [TicketItemParam(20100, "退款信息", "结算信息", TicketCellType.Custom)]
    public List<PaymentRecord> PayRecords { get; set; }

    [TicketItemParam(20300, "订金二维码", "结算信息", TicketCellType.Custom)]
    public string QRCode { get; set; }

    [TicketItemParam(30100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    [TicketItemParam(30200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
    public new string PrintTime => base.PrintTime;

    [TicketItemParam(30300, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
    public string CustomText { get; set; }

    [TicketItemParam(30400, "退款原因", "底部信息", TicketCellType.TitleValue, "退款原因：", "临时取消")]
    public string RefundReason { get; set; }

    /// <summary>
    /// Same contract as the deposit model: PrintData must be a RefundDepositPrintModel, and null or
    /// any other type reaches the exception.
    /// </summary>
    public override void SetPrintModelData()
    {
        if (PrintData is RefundDepositPrintModel printModel)
        {
            TicketName = printModel.TicketName;
            OrgName = printModel.OrgName;
            TableNo = printModel.TableNo;
            DepositNumber = printModel.DepositNumber;
            DepositType = printModel.DepositType;
            CustomerName = printModel.CustomerName;
            CustomerPhone = printModel.CustomerPhone;
            Remark = printModel.Remark;
            // Copied into a new list for the same reason as in the deposit model; null passes
            // through as null.
            PayRecords = printModel.PayRecords?.ToList();
            QRCode = printModel.QRCode;
            // RefundReason is the only field copied here that the deposit model lacks.
            RefundReason = printModel.RefundReason;
        }
        else
        {
            throw new Exception("订金退款凭证打印对象异常");
        }
    }
}
