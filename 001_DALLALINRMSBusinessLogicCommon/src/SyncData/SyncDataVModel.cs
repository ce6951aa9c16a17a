/*
 * Aggregates all synchronized data categories into one payload object, with one property per
 * category and no logic. Most categories are lists of flat row models. The rest are single
 * objects, and among those the coupon template, card level, consume rule, dish show plan and
 * deduction coupon wrappers group master rows with related detail lists. Every property is
 * nullable with no initializer, so an unset category is null rather than an empty list, and
 * readers must null-check each one.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

public class SyncDataVModel
{
    public List<SyncBusinessTimespanVModel>? BusinessTimespan { get; set; }
    public List<SyncBookingBanquetTypeVModel>? BookingBanquetType { get; set; }
    public List<SyncDepartmentVModel>? Department { get; set; }
    public List<SyncDiningTableVModel>? DiningTable { get; set; }
    public List<SyncDishTypeVModel>? DishType { get; set; }
    public List<SyncDishVModel>? Dish { get; set; }
    public SyncEmDishStrategyVModel? EmDishStrategy { get; set; }
    public List<SyncEmProjectVModel>? EmProject { get; set; }
    public List<SyncIncomeSubjectVModel>? IncomeSubject { get; set; }
    public SyncMenuVModel? Menu { get; set; }
    public List<SyncOrganizationVModel>? Organization { get; set; }
    public List<SyncPaymentPatternVModel>? PaymentPattern { get; set; }
    public SyncMemPromoActivityVModel? MemPromoActivity { get; set; }
    public List<SyncStaffVModel>? Staff { get; set; }
    public List<SyncFloorVModel>? Floor { get; set; }
    /// <summary>
    /// Some property names, such as PromoRules, TicketStyles and ShopArchives, are plural while
    /// most are singular. When serialized with SystemJsonConvert, which sets no naming policy, each
    /// property name becomes the JSON key, so renaming one changes the wire format.
    /// </summary>
    public List<SyncPromoRuleVModel>? PromoRules { get; set; }
    public List<SyncDishMultiVModel>? DishMulti { get; set; }
    public List<SyncDishPackageGroupVModel>? DishPackageGroup { get; set; }
    public List<SyncDishPackageReplaceVModel>? DishPackageReplace { get; set; }
    public List<SyncDishPackageVModel>? DishPackage { get; set; }
    public List<SyncDishSpecMapVModel>? DishSpecMap { get; set; }
    public List<SyncPaymentAccountVModel>? PaymentAccount { get; set; }
    /// <summary>
    /// The property name PayAccountSetting differs from its type name,
    /// SyncPaymentAccountSettingVModel, so JSON producers must use the property name as the key.
    /// </summary>
    public SyncPaymentAccountSettingVModel? PayAccountSetting { get; set; }
    /// <summary>
    /// Despite the plural name, this is one SyncCouponTemplateVModel holding Masters and
    /// DishDetails lists, not a list of templates.
    /// </summary>
    public SyncCouponTemplateVModel? CouponTemplates { get; set; }
    public SyncTicketOutVModel? TicketOut { get; set; }
    public SyncCardLevelVModel? CardLevel { get; set; }
    public SyncCardTypeConsumeRuleVModel? CardTypeConsumeRule { get; set; }
    public List<SyncTicketStyleVModel>? TicketStyles { get; set; }
    public List<SyncDishRequestMapVModel>? DishRequestMap { get; set; }
    public List<SyncDishRequestTypeMapVModel>? DishRequestTypeMap { get; set; }
    public List<SyncHolidaysVModel>? Holidays { get; set; }
    public List<SyncSpecVModel>? Spec { get; set; }
    public List<SyncUnitVModel>? Unit { get; set; }
    public List<SyncReasonVModel>? Reason { get; set; }
    public List<SyncRequestVModel>? Request { get; set; }
    public List<SyncRequestTypeVModel>? RequestType { get; set; }
    public List<SyncRoleVModel>? Role { get; set; }
    public List<SyncStaffRoleMapVModel>? StaffRoleMap { get; set; }
    public List<SyncTerminalVModel>? Terminal { get; set; }
    public SyncMustOrderPlanVModel? MustOrderPlan { get; set; }
    public SyncServiceFeePlanVModel? ServiceFeePlan { get; set; }
    public List<SyncShopConfigVModel>? ShopConfig { get; set; }
    public List<SyncStaffCommissionPlanVModel>? StaffCommissionPlan { get; set; }
    public List<SyncKdsDeviceVModel>? KdsDevice { get; set; }
    public List<SyncKdsAutoAllocationDishMapVModel>? KdsAutoAllocationDishMap { get; set; }
    public List<SyncKdsAutoAllocationRuleVModel>? KdsAutoAllocationRule { get; set; }
    public List<SyncKdsAutoCrossDishMapVModel>? KdsAutoCrossDishMap { get; set; }
    public List<SyncKdsDishOverTimeMapVModel>? KdsDishOverTimeMap { get; set; }
    public List<SyncKdsJobMapVModel>? KdsJobMap { get; set; }
    public List<SyncKdsSeafoodDishMapVModel>? KdsSeafoodDishMap { get; set; }
    public SyncDishShowPlanVModel? DishShowPlan { get; set; }
    public List<SyncHandoverShiftVModel>? HandoverShift { get; set; }
    public List<SyncPrinterVModel>? Printer { get; set; }
    public List<SyncPrinterTicketOutMapVModel>? PrinterTicketOutMap { get; set; }
    /// <summary>
    /// Its wrapper names the detail list Dishes, whereas the coupon template and card wrappers call
    /// theirs DishDetails.
    /// </summary>
    public SyncDeductionCouponVModel? DeductionCoupon { get; set; }
    public List<SyncSecondScreenSettingPlanVModel>? SecondScreenSettingPlan { get; set; }
    public List<SyncShopArchiveVModel>? ShopArchives { get; set; }
    public List<SyncDishLabelVModel>? DishLabel { get; set; }
    public List<SyncDishLabelMapVModel>? DishLabelMap { get; set; }
}
