/*
 * Enumerates the ticket, report and label types for printing, each member tagged with a Chinese
 * Description display name and an OssUrl attribute naming a JSON ticket-style file. Explicit
 * values group members into hundreds by category: 100s cashier tickets, 200s reports, 300s member
 * tickets, 400s kitchen tickets and 500s labels. Some members also carry a TicketParam attribute
 * whose arguments are an isPrinter flag, an isMutipleTemplate flag and another PrintTicketType.
 * The category follows from integer division of the value, e.g. Kitchen = 401 / 100 gives 4.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum PrintTicketType
{
    /// <summary>
    /// None is first and has no initializer, so its value is 0, the same as
    /// default(PrintTicketType); it carries no Description or OssUrl, so it has no display name or
    /// style file.
    /// </summary>
    None,
    #region 收银单据 100~199

    /// <summary>
    /// Cashier tickets use 100 to 199; a new one belongs after RefundOrder = 121 so the range
    /// grouping holds.
    /// </summary>
    [Description("留台单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E7%95%99%E5%8F%B0%E5%8D%95.json")]
    TableBill = 100,

    /// <summary>
    /// This TicketParam passes isPrinter false, isMutipleTemplate false and None as the linked
    /// type; the same three arguments recur on ScanPay, Evaluate, PosReport, HistoryOrderReport and
    /// NoServeDishSum.
    /// </summary>
    [Description("退菜单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E9%80%80%E8%8F%9C%E5%8D%95.json")]
    [TicketParam(isPrinter: false,isMutipleTemplate: false, PrintTicketType.None)]
    RefundDish = 101,

    [Description("预结单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E9%A2%84%E7%BB%93%E5%8D%95.json")]
    PreSettlement = 102,

    [Description("扫码付款单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%89%AB%E7%A0%81%E4%BB%98%E6%AC%BE%E5%8D%95.json")]
    [TicketParam(isPrinter: false,isMutipleTemplate: false, PrintTicketType.None)]
    ScanPay = 103,

    /// <summary>
    /// Its Description names both the checkout ticket and the takeaway checkout ticket, so one
    /// value covers both.
    /// </summary>
    [Description("结账单/外带结账单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E7%BB%93%E8%B4%A6%E5%8D%95.json")]
    Settlement = 104,

    [Description("预订单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E9%A2%84%E8%AE%A2%E5%8D%95.json")]
    Booking = 105,

    [Description("预订列表")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E9%A2%84%E8%AE%A2%E5%88%97%E8%A1%A8.json")]
    BookingList = 106,

    /// <summary>
    /// E_Invoice is one of two members whose TicketParam sets isMutipleTemplate to true; the other
    /// is RefundDishLabel.
    /// </summary>
    [Description("电子发票单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E7%94%B5%E5%AD%90%E5%8F%91%E7%A5%A8%E5%8D%95.json")]
    [TicketParam(isPrinter: false,isMutipleTemplate: true, PrintTicketType.None)]
    E_Invoice = 107,

    [Description("外卖单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%A4%96%E5%8D%96%E5%8D%95.json")]
    Takeout = 108,

    [Description("挂账单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%8C%82%E8%B4%A6%E5%8D%95.json")]
    Credit = 109,

    [Description("挂账还款单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%8C%82%E8%B4%A6%E8%BF%98%E6%AC%BE%E5%8D%95.json")]
    CreditRepayment = 110,

    [Description("作废单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E4%BD%9C%E5%BA%9F%E5%8D%95.json")]
    Invalid = 111,

    [Description("订金凭证")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E8%AE%A2%E9%87%91%E5%87%AD%E8%AF%81.json")]
    Deposit = 112,

    [Description("退订金凭证")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E9%80%80%E8%AE%A2%E9%87%91%E5%87%AD%E8%AF%81.json")]
    RefundDeposit = 113,

    [Description("押金单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%8A%BC%E9%87%91%E5%8D%95.json")]
    SecurityDeposit = 114,

    [Description("交班单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E4%BA%A4%E7%8F%AD%E5%8D%95.json")]
    Handover = 115,

    [Description("日结单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%97%A5%E7%BB%93%E5%8D%95.json")]
    DailySettlement = 116,

    [Description("评价单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E8%AF%84%E4%BB%B7%E5%8D%95.json")]
    [TicketParam(isPrinter: false,isMutipleTemplate: false, PrintTicketType.None)]
    Evaluate = 117,

    /// <summary>
    /// Per its Description this is a pre-print made before the order is placed, kept separate from
    /// PreSettlement = 102.
    /// </summary>
    [Description("未下单预打单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%9C%AA%E4%B8%8B%E5%8D%95%E9%A2%84%E6%89%93%E5%8D%95.json")]
    Preview = 118,

    [Description("寄存单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%AF%84%E5%AD%98%E5%8D%95.json")]
    WineSave = 119,

    [Description("排菜单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%8E%92%E8%8F%9C%E5%8D%95.json")]
    PreOrderMenu = 120,

    /// <summary>
    /// RefundOrder = 121 is the highest cashier value, so the next cashier member would take 122.
    /// </summary>
    [Description("退单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E9%80%80%E5%8D%95.json")]
    RefundOrder=121,
    #endregion

    #region 统计报表 200~299

    /// <summary>
    /// Reports use 200 to 299; PosReport and HistoryOrderReport both carry the all-false
    /// TicketParam with None linked.
    /// </summary>
    [Description("POS端报表")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/POS%E7%AB%AF%E6%8A%A5%E8%A1%A8.json")]
    [TicketParam(isPrinter: false,isMutipleTemplate: false, PrintTicketType.None)]
    PosReport = 200,

    [Description("历史订单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%8E%86%E5%8F%B2%E8%AE%A2%E5%8D%95.json")]
    [TicketParam(isPrinter: false,isMutipleTemplate: false, PrintTicketType.None)]
    HistoryOrderReport=201,

    /// <summary>
    /// DishSaleout lists sold-out dishes per its Description and, unlike the two reports before it,
    /// has no TicketParam.
    /// </summary>
    [Description("菜品沽清单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E8%8F%9C%E5%93%81%E4%BC%B0%E6%B8%85%E5%8D%95.json")]
    DishSaleout=202,

    #endregion

    #region 会员单据 300~399

    /// <summary>
    /// Member tickets use 300 to 399.
    /// </summary>
    [Description("会员开卡单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E4%BC%9A%E5%91%98%E5%BC%80%E5%8D%A1%E5%8D%95.json")]
    MemberOpenCard = 300,
  
    [Description("储值单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%82%A8%E5%80%BC%E5%8D%95.json")]
    MemberRecharge = 301,

    [Description("储值消费单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%82%A8%E5%80%BC%E6%B6%88%E8%B4%B9%E5%8D%95.json")]
    RechargeConsumption = 302,

    [Description("储值退款单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%82%A8%E5%80%BC%E9%80%80%E6%AC%BE%E5%8D%95.json")]
    MemberRechargeRefund = 303,

    [Description("权益卡购买单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%9D%83%E7%9B%8A%E5%8D%A1%E8%B4%AD%E4%B9%B0%E5%8D%95.json")]
    EquityCardBuy=304,

    /// <summary>
    /// Values here are not in declaration order: EquityCardBuyRefund = 306 sits before
    /// CouponPackageBuy = 305. Enum.GetValues sorts by value, so a list built from it reads 304,
    /// 305, 306, 307. Duplicate values compile without error and would make two names equal, so
    /// check the used numbers before adding a member here.
    /// </summary>
    [Description("权益卡退款单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%9D%83%E7%9B%8A%E5%8D%A1%E9%80%80%E6%AC%BE%E5%8D%95.json")]
    EquityCardBuyRefund=306,

    [Description("付费券包购买单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E4%BB%98%E8%B4%B9%E5%88%B8%E5%8C%85%E8%B4%AD%E4%B9%B0%E5%8D%95.json")]
    CouponPackageBuy=305,

    [Description("付费券包退款单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E4%BB%98%E8%B4%B9%E5%88%B8%E5%8C%85%E9%80%80%E6%AC%BE%E5%8D%95.json")]
    CouponPackageBuyRefund=307,

    #endregion

    #region 厨打单据 400~499

    /// <summary>
    /// Kitchen tickets use 400 to 499; KitchenTotal and Kitchen are the total and split kitchen
    /// tickets per their Descriptions.
    /// </summary>
    [Description("厨总单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%8E%A8%E6%80%BB%E5%8D%95.json")]
    KitchenTotal = 400,

    [Description("厨分单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%8E%A8%E5%88%86%E5%8D%95.json")]
    Kitchen = 401,

    [Description("换台单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E8%BD%AC%E5%8F%B0%E5%8D%95.json")]
    ChangeTable = 402,

    [Description("合台单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%90%88%E5%8F%B0%E5%8D%95.json")]
    MergeTable = 403,

    [Description("起菜单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E8%B5%B7%E8%8F%9C%E5%8D%95.json")]
    StartDish=404,

    [Description("移菜单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E7%A7%BB%E8%8F%9C%E5%8D%95.json")]
    MovingDish=405,

    [Description("催菜单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%82%AC%E8%8F%9C%E5%8D%95.json")]
    UrgeDish=406,

    [Description("传菜单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E4%BC%A0%E8%8F%9C%E5%8D%95.json")]
    PassDish=407,

    [Description("通知单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E9%80%9A%E7%9F%A5%E5%8D%95.json")]
    Notice=408,

    /// <summary>
    /// NoServeDishSum sums dishes not yet served per its Description and is the only member from
    /// 400 to 411 with a TicketParam.
    /// </summary>
    [Description("未上菜品汇总单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%9C%AA%E4%B8%8A%E8%8F%9C%E5%93%81%E6%B1%87%E6%80%BB%E5%8D%95.json")]
    [TicketParam(isPrinter: false,isMutipleTemplate: false, PrintTicketType.None)]
    NoServeDishSum=409,

    /// <summary>
    /// TakeoutKitchenTotal = 410 and TakeoutKitchen = 411 are the takeout counterparts of
    /// KitchenTotal and Kitchen.
    /// </summary>
    [Description("外卖厨总单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%A4%96%E5%8D%96%E5%8E%A8%E6%80%BB%E5%8D%95.json")]
    TakeoutKitchenTotal=410,

    [Description("外卖厨分单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%A4%96%E5%8D%96%E5%8E%A8%E5%88%86%E5%8D%95.json")]
    TakeoutKitchen=411,

    #endregion

    #region 标签单据 500~599

    /// <summary>
    /// Labels use 500 to 599; DishLabel is the type that RefundDishLabel links in its TicketParam.
    /// </summary>
    [Description("菜品标签")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E8%8F%9C%E5%93%81%E6%A0%87%E7%AD%BE.json")]
    DishLabel = 500,

    /// <summary>
    /// This is the only TicketParam that links a type other than None, pointing at DishLabel = 500,
    /// and it also sets isMutipleTemplate true.
    /// </summary>
    [Description("菜品退菜标签")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E8%8F%9C%E5%93%81%E9%80%80%E8%8F%9C%E6%A0%87%E7%AD%BE.json")]
    [TicketParam(isPrinter: false,isMutipleTemplate: true, PrintTicketType.DishLabel)]
    RefundDishLabel = 501,

    [Description("存酒标签单")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E5%AD%98%E9%85%92%E6%A0%87%E7%AD%BE%E5%8D%95.json")]
    StoringWineLabel = 502,

    [Description("菜品码标签")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E8%8F%9C%E5%93%81%E7%A0%81%E6%A0%87%E7%AD%BE.json")]
    DishCodeLabel = 503,

    /// <summary>
    /// ExpiryLabel = 504 is the last member and carries only Description and OssUrl.
    /// </summary>
    [Description("效期标签")]
    [OssUrl("https://static.example/rmsx/product/rom/ticket-style/%E6%95%88%E6%9C%9F%E6%A0%87%E7%AD%BE.json")]
    ExpiryLabel = 504,

    #endregion
}
