/*
 * Defines request payload types as nested classes of one sealed outer class. Each nested type
 * holds only public get/set properties, with no constructors, methods or validation, so any
 * checking of ids, amounts, lists and strings has to happen in the code that reads them. Unset
 * reference-type properties such as lists, dictionaries and strings stay null. Unset value-type
 * properties default to zero or false, except two booleans whose initializers set them to true.
 * Properties typed as KitPrintType, QuickDishType, MergeTablePrtType, LockOrderStatusType,
 * Operation and OrderDishRequestMappingInfo come from the imported namespaces or the statically
 * imported class.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi;

/// <summary>
/// The outer class has no members of its own besides the nested classes, so it only scopes their
/// names, and callers write PadV2Requests.LongIdRequest and so on.
/// </summary>
public sealed class PadV2Requests
{
  public class LongIdsRequest
  {
    /// <summary>
    /// Stays null when not sent, so readers must handle null separately from an empty list.
    /// </summary>
    public List<long> Ids { get; set; }
  }

  public class LongIdRequest
  {
    public long Id { get; set; }
  }

  public class CreateRestaurantHangDishRequest
  {
    public long OrderId { get; set; }
    /// <summary>
    /// Dishes arrives as a single string rather than a typed collection, so its format is defined
    /// entirely by whatever parses it.
    /// </summary>
    public string Dishes { get; set; }
    public string HashCode { get; set; }
  }

  public class SubmitSettleRequest
  {
    public long OrderId { get; set; }
    public long CashBillId { get; set; }
    /// <summary>
    /// The printer port is a string here and in the other requests that carry printer fields, so
    /// any numeric parsing happens downstream.
    /// </summary>
    public string PrinterPort { get; set; }
    public string PrinterIp { get; set; }
    /// <summary>
    /// The header and footer counts are plain ints with no range check: a missing value arrives as
    /// 0, and nothing here rejects negative counts.
    /// </summary>
    public int HeaderLines { get; set; }
    public int FooterLines { get; set; }
  }

  public class GrouponPaymentTicketPayRequest
  {
    public long OrderId { get; set; }
    public int PaymentPatternId { get; set; }
    public string TicketData { get; set; }
    public string GrouponCode { get; set; }
  }

  public class ReUseTicketPayRequest
  {
    public long OrderId { get; set; }
    public long PaymentId { get; set; }
  }

  public class MemberPayRefundRequest
  {
    public long OrderId { get; set; }
    public long PaymentId { get; set; }
    /// <summary>
    /// The decimal type keeps money amounts exact, but neither sign nor upper bound is enforced on
    /// this or the other amount fields.
    /// </summary>
    public decimal RefundAmount { get; set; }
  }

  public class ClearSettlePaymentItemRequest
  {
    public long OrderId { get; set; }
    public long PaymentId { get; set; }
    public decimal Amount { get; set; }
  }

  public class ApplyTempMemberCardRequest
  {
    public string PreferentialMemberCard { get; set; }
    public string PayMemberCard { get; set; }
    public long OrderId { get; set; }
  }

  public class SettlePaymentRequest
  {
    public int PaymentPatternId { get; set; }
    public long OrderId { get; set; }
    public decimal Amount { get; set; }
    /// <summary>
    /// Member, card, ticket and credit-user ids are int, while OrderId is long, so the two kinds of
    /// id are not interchangeable without conversion.
    /// </summary>
    public int MemberId { get; set; }
    public int MemberCardId { get; set; }
    public int TicketId { get; set; }
    public string TicketData { get; set; }
    public string Remark { get; set; }
    public int CreditUserId { get; set; }
    public bool IsMemberCredit { get; set; }
    public decimal SaleIncomeAmount { get; set; }
    /// <summary>
    /// Being uint, this count cannot hold a negative value; its range is 0 to 4,294,967,295.
    /// </summary>
    public uint FixedTicketCount { get; set; }
  }

  public class CuttingTableRequest
  {
    public int DiningTableId { get; set; }
    public int PeopleNum { get; set; }
    public int BusinessTimespanId { get; set; }
  }

  public class MergeTableOrCancelMergeTableRequest
  {
    public long MainOrderId { get; set; }
    /// <summary>
    /// The added and removed lists travel in one request, and either may be null. Nothing here
    /// stops the same id from appearing in both lists, or from equalling MainOrderId.
    /// </summary>
    public List<long> AddedOrderIds { get; set; }
    public List<long> RemovedOrderIds { get; set; }
  }

  public class AddTableRequest
  {
    public long MainOrderId { get; set; }
    /// <summary>
    /// Table ids are int while the main order id is long; the list may be null or empty.
    /// </summary>
    public List<int> DiningTableIds { get; set; }
    public int PeopleNum { get; set; }
    public int BusinessTimespanId { get; set; }
  }

  public class PadCheckClientRequest
  {
    public string ShopCode { get; set; }
    public string UserName { get; set; }
    public string UserPwd { get; set; }
  }

  public class PadGetBaseDataRequest
  {
    /// <summary>
    /// Each of the following fields is an independent int that defaults to 0 when omitted. For
    /// example, a client sending only TablesHashCode = 5 leaves every other field at 0, and no code
    /// here links the values to one another.
    /// </summary>
    public int SystemConfigHashCode { get; set; }
    public int CookingsHashCode { get; set; }
    public int TablesHashCode { get; set; }
    public int DishesHashCode { get; set; }
    public int DishTypesHashCode { get; set; }
    public int UnitsHashCode { get; set; }
    public int DishPortionsMappingsHashCode { get; set; }
    public int ReasonsHashCode { get; set; }
    public int DepartmentArchivesHashCode { get; set; }
    public int ConfigDatasHashCode { get; set; }
    public int BusinessTimespansHashCode { get; set; }
    public int HolidaysHashCode { get; set; }
    public int TableTypesHashCode { get; set; }
    public int PaymentTypesHashCode { get; set; }
    public int TimeChargeOffersHashCode { get; set; }
    public int AreasHashCode { get; set; }
    public int FloorStrategyMapsHashCode { get; set; }
    public int SalePriceSchemesHashCode { get; set; }
    public int SpecialPriceSchemesHashCode { get; set; }
    public int FixedPriceSchemesHashCode { get; set; }
    public int DishPackagesHashCode { get; set; }
    public int DishPackageReplacesHashCode { get; set; }
    public int DishPackageGroupsHashCode { get; set; }
    public int MemberCouponSchemesHashCode { get; set; }
    public int AllPackageListHashCode { get; set; }
    public int TerminalsHashCode { get; set; }
    public int TerminalBindersHashCode { get; set; }
    public int DishCookieMappingHashCode { get; set; }
    public int DishTypeCookieMappingHashCode { get; set; }
    public int CookingTypesHashCode { get; set; }
    public int DishMultiMappingsHashCode { get; set; }
    public int DishUnitSpecialMapsHashCode { get; set; }
    public int DiscountPriceSchemesHashCode { get; set; }
    public int PrintFormatsHashCode { get; set; }
    public int StaffsHashCode { get; set; }

    public int TeaFeesHashCode { get; set; }
    public int PrintParamSettingHashCode { get; set; }

    public int EMenuConfigHashCode { get; set; }
    public int EMenuProjectHashCode { get; set; }
    public int EMenuDishStrategyHashCode { get; set; }
    public int EMenuDishStrategyDetailHashCode { get; set; }
  }

  public class NetPrinterTestRequest
  {
    public string Ip { get; set; }
    public string Port { get; set; }
  }

  public class CheckOnlinePayResultRequest
  {
    public long OnlinePayId { get; set; }
  }

  public class BeginOnlinePayRequest
  {
    public long OrderId { get; set; }
    public decimal Amount { get; set; }
    public string BarCode { get; set; }
  }

  /// <summary>
  /// EnabledKitPrint starts as true through its initializer, so a request that omits it keeps the
  /// flag on, provided the deserializer leaves unmentioned properties at their initial values. Only
  /// an explicit false turns it off.
  /// </summary>
  public class PadSaveOrderDishesRequest
  {
    /// <summary>
    /// Ios客户端一单一pad的用到，比如多个人同时登录ios客户端做同一张台的菜
    /// </summary>
    public string SessionId { get; set; }
    public string Dishes { get; set; }
    public string Remark { get; set; }
    /// <summary>
    /// A list of order ids is carried alongside a single TableBillId; the list is null if not sent.
    /// </summary>
    public List<long> OrderIds { get; set; }
    public long TableBillId { get; set; }
    public string PrinterIp { get; set; }
    public string PrinterPort { get; set; }
    public int HeaderLines { get; set; }
    public int FooterLines { get; set; }
    /// <summary>
    /// 打印开关
    /// </summary>
    public bool EnabledKitPrint { get; set; } = true;
  }

  public class SetManualCutMoneyRequest
  {
    public long OrderId { get; set; }
    public decimal Amount { get; set; }
  }

  public class SetDishDiscountRequest
  {
    public long OrderDishId { get; set; }
    /// <summary>
    /// The discount is an int, so the sender and reader must agree on its scale. The reason id
    /// defaults to 0 when omitted.
    /// </summary>
    public int Discount { get; set; }
    public int DishDiscountReasonId { get; set; }
  }

  public class ReturnDishRequest
  {
    public long DiningOrderId { get; set; }
    public long OrderDishId { get; set; }
    public decimal DishNum { get; set; }
    public int DishReturnReasonId { get; set; }
    public bool IsPrintKit { get; set; }
    /// <summary>
    /// A list of mapping entries is carried next to the single OrderDishId and DishNum fields, and
    /// it may be null.
    /// </summary>
    public List<OrderDishRequestMappingInfo> ReturnRequest { get; set; }
  }

  public class SetOrCanelFreeDishRequest
  {
    public long OrderDishId { get; set; }
    public long DiningOrderId { get; set; }
    public decimal DishNum { get; set; }
    public int DishFreeReasonId { get; set; }
  }

  public class UpdateConfirmWeightRequest
  {
    /// <summary>
    /// Because this is a dictionary, each order-dish id can carry only one decimal value per
    /// request. The whole map is null if not sent.
    /// </summary>
    public Dictionary<long, decimal> Data { get; set; }
  }

  public class ReminderDishRequest
  {
    /// <summary>
    /// The print type and quick-dish type come from the imported types, and the dish id list may be
    /// null.
    /// </summary>
    public KitPrintType PrintType { get; set; }
    public List<long> OrderDishIds { get; set; }
    public QuickDishType QuickDishType { get; set; }
    public long OrderId { get; set; }
  }

  public class SetConsumptionNoScoreRequest
  {
    public long ConsumptionId { get; set; }
    public bool NoScore { get; set; }
  }

  /// <summary>
  /// CouponType is a bare int rather than an enum, so any integer passes through unchecked.
  /// MemberCardInfo combines two values in one string, so the reader must split it.
  /// </summary>
  public class UseMemberCardRequest
  {
    public int MemberCardId { get; set; }
    public long ConsumptionId { get; set; }
    /// <summary>
    /// 默认using DALLALIN.RMS.DTO.DataModel.Member;
    /// ConsumeCouponType
    /// </summary>
    public int CouponType { get; set; }
    /// <summary>
    /// cardNo+,+pwd
    /// </summary>
    public string MemberCardInfo { get; set; }
  }

  public class ChangeOrderTableRequest
  {
    public long OrderId { get; set; }
    public int TableId { get; set; }
    /// <summary>
    /// The new time-charge id is 0 when omitted, and the two booleans default to false.
    /// </summary>
    public int NewTimeChargeId { get; set; }
    public bool IsChangePrice { get; set; }
    public bool IsPrintKit { get; set; }
  }

  public class TakeOrderDishesReuest
  {
    public long OrderId { get; set; }
    public List<long> OrderDishIds { get; set; }
    /// <summary>
    /// QcType is a plain int with no enum constraint.
    /// </summary>
    public int QcType { get; set; }
  }

  public class PrintTableBillRequest
  {
    public long PrintBillId { get; set; }
    public long OrderId { get; set; }
    public string PrinterIp { get; set; }
    public string PrinterPort { get; set; }
    public int HeaderLines { get; set; }
    public int FooterLines { get; set; }
  }

  public class PreBilledOrderRequest
  {
    public long ConsumptionId { get; set; }
    public long BillId { get; set; }
    /// <summary>
    /// The merge print type comes from the imported types and defaults to its zero value.
    /// </summary>
    public MergeTablePrtType MergeType { get; set; }
    public string PrinterIp { get; set; }
    public string PrinterPort { get; set; }
    public int HeaderLines { get; set; }
    public int FooterLines { get; set; }
  }

  public class DoPadDoApplyBillDiscountRequest
  {
    public bool IsRateDiscount { get; set; }
    public long OrderId { get; set; }
    public int Discount { get; set; }
    public int ReasonId { get; set; }
  }

  public class DoApplyDiscountSchemeRequest
  {
    public long OrderId { get; set; }
    public int SchemeId { get; set; }
    public int ReasonId { get; set; }
  }

  public class RightVerifyPowerRequest
  {

    /// <summary>
    /// Wraps a single Operation value, which defaults to that type's zero value when omitted.
    /// </summary>
    public Operation Operation { get; set; }
  }


  public class CheckUserRoleRequest
  {
    public Operation Operation { get; set; }

    /// <summary>
    /// 工号或者姓名
    /// </summary>
    public string LoginName { get; set; }

    /// <summary>
    /// 密码
    /// </summary>
    public string Password { get; set; }
  }

  public class PadCheckUserPasswordRequest
  {
    public int StaffId { get; set; }
    public string Password { get; set; }
  }

  public class BatchChangeDishDiningTableRequest
  {
    /// <summary>
    /// These properties use camelCase names, unlike most other types here, so a case-sensitive
    /// deserializer needs incoming keys with exactly this casing.
    /// </summary>
    public int originalTableId { get; set; }
    public long originalOrderId { get; set; }
    public int aimTableId { get; set; }
    public long aimOrderId { get; set; }
    public List<long> aimOrderDishIds { get; set; }
    public bool isPrint { get; set; }
    /// <summary>
    /// A decimal transfer quantity is sent together with a list of dish ids, and the request does
    /// not say which takes precedence.
    /// </summary>
    public decimal singleTransferNum { get; set; }
  }

  public class LockTableRequest
  {
    public long WholeBillId { get; set; }
    public LockOrderStatusType StatusType { get; set; }
    /// <summary>
    /// UnlockOther starts as true through its initializer, so omitting it leaves the flag on.
    /// StatusType defaults to its zero value.
    /// </summary>
    public bool UnlockOther { get; set; } = true;

  }

  public class ClearUpTableRequest
  {
    public int TableId { get; set; }

    /// <summary>
    /// The table id is int and the order id is long; both default to 0 when omitted.
    /// </summary>
    public long OrderId { get; set; }
  }

  public class BookToOrderRequest
  {
    public int BookOrderId { get; set; }
    /// <summary>
    /// The book order id is an int here, unlike the long order ids elsewhere, and the table list
    /// may be null.
    /// </summary>
    public List<int> TableIds { get; set; }
  }

  public class OpenTableRequest
  {
    /// <summary>
    /// Again camelCase. The waiter, authorizer, createBy and timerChargeId fields are ints that
    /// arrive as 0 when omitted, and the table id list may be null.
    /// </summary>
    public List<int> diningTableIds { get; set; }
    public int peopleNum { get; set; }
    public string diningRemark { get; set; }
    public int waiter { get; set; }
    public int businessTimespanId { get; set; }
    public int authorizer { get; set; }
    public string tableCardNo { get; set; }
    public int createBy { get; set; }
    public int timerChargeId { get; set; }
  }
  public class GetTableDetailInfoRequest
  {
    /// <summary>
    /// camelCase names again; a missing orderId or tableTypeId arrives as 0.
    /// </summary>
    public long orderId { get; set; }
    public int tableTypeId { get; set; }
  }
}
