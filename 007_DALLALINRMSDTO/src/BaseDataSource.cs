/*
 * Defines a serializable base data holder whose lists of order dishes, payment lines, shift
 * payment patterns and report lines are filled by callers and read by subclasses, together with
 * the OrderDish, GroupOrderDish, PaymentPatternPrt and TicketPrt records those lists contain. Dish
 * counts flow from DicOrderDish through GetOrderDishListSumCount, which skips package main dishes
 * and return records. SumCashList must run after the consumption, recharge, credit and book lists
 * are set: it merges them by pattern id and rewrites CashSummaryList along with the fact and
 * virtual summaries. OrderDish supplies the equality checks and the AddOrderDish merge that fold a
 * dish and its return records into one line. TicketPrt.ConvertToPrt groups tickets by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 数据源基础抽象类
    /// </summary>
    [Serializable]
    public abstract class BaseDataSource
    {
        /// <summary>
        /// Only the order-dish, payment, return, present and five shift lists are created here;
        /// DicOrderDish, DicSubOrderDishGroup, the fact and virtual shift lists and the remaining
        /// report lists stay null until a caller assigns them, so code reading those must allow for
        /// null.
        /// </summary>
        public BaseDataSource()
        {
            ListOrderDish = new List<OrderDish>();
            ListPaymentPattern = new List<PaymentPatternPrt>();
            ListPreparePaymentPattern = new List<PaymentPatternPrt>();
            PersentDishList = new List<DrpDishPresentLine>();
            ReturnDishList = new List<DrpDishReturnLine>();

            CashBookList = new List<ShiftPattern>();
            CashConsumptionList = new List<ShiftPattern>();
            CashCreditList = new List<ShiftPattern>();
            CashRechargeList = new List<ShiftPattern>();
            CashSummaryList = new List<ShiftPattern>();
        }

        #region 点菜加菜单数据源

        /// <summary>
        /// 菜品列表有效数量合计（不含套菜主菜和退菜）
        /// </summary>
        /// <param name="list"></param>
        public static decimal GetOrderDishListSumCount(List<OrderDish> list)
        {
            // A null list counts as zero rather than throwing, so DishSumCount can pass any
            // group's value straight in.
            if (list == null)
            {
                return decimal.Zero;
            }

            // Each dish adds its ValidateQuantity (DishNum minus DishReturnCount) unless it is a
            // package main dish or a return record; a dish with DishNum 3 and DishReturnCount 1
            // adds 2. A package main dish adds nothing, while its child dishes are not excluded
            // and do add.
            return list.Sum(o => (!o.IsPackageMain && !o.IsReturn) ? o.ValidateQuantity : decimal.Zero);
        }

        /// <summary>
        /// 总菜品数量
        /// </summary>
        public decimal DishSumCount
        {
            get
            {
                // DicOrderDish is not created by the constructor, so a data source that was never
                // grouped reports zero.
                if (DicOrderDish == null)
                {
                    return decimal.Zero;
                }

                // Adds up the per-group totals from GetOrderDishListSumCount over every dictionary
                // value.
                return DicOrderDish.Values.Sum(listOrder => GetOrderDishListSumCount(listOrder));
            }
        }
        /// <summary>
        /// 所有菜品总数量
        /// </summary>
        public decimal AllDishSumCount { get; set; }

        /// <summary>
        /// 订单点菜信息列表
        /// </summary>
        public List<OrderDish> ListOrderDish { get; set; }

        /// <summary>
        /// 分组的菜品列表：Key：菜品分组信息；Value：菜品列表，包含加菜中的和已点过的
        /// </summary>
        public Dictionary<GroupOrderDish, List<OrderDish>> DicOrderDish { get; set; }

        /// <summary>
        /// 子单打印，分组的菜品列表：Key：菜品分组信息；Value：菜品列表，只包含加菜中的
        /// </summary>
        public Dictionary<long, Dictionary<GroupOrderDish, List<OrderDish>>> DicSubOrderDishGroup { get; set; }

        /// <summary>
        /// 厨打类型
        /// </summary>
        public KitPrintType KitPrintType { get; set; }

        #endregion

        #region 支付方式

        /// <summary>
        /// 支付方式集合数据源
        /// </summary>
        public List<PaymentPatternPrt> ListPaymentPattern { get; set; }

        /// <summary>
        /// 预结单支付方式集合数据源
        /// </summary>
        public List<PaymentPatternPrt> ListPreparePaymentPattern { get; set; }

        #endregion

        #region 交接班数据源

        /// <summary>
        /// 交接班款项汇总与销售清单集合数据源
        /// </summary>
        public List<ShiftPattern> CashSummaryList { get; set; }
        /// <summary>
        /// Written by SumCashList: the per-pattern entries whose actual income is non-zero, each
        /// with a count limited to the records that had actual income.
        /// </summary>
        public List<ShiftPattern> CashFactSummaryList { get; set; }
        /// <summary>
        /// Written by SumCashList: the per-pattern entries whose amount differs from actual income,
        /// with counts limited to the records where the two differ.
        /// </summary>
        public List<ShiftPattern> CashVritualSummaryList { get; set; }
        /// <summary>
        /// 消费（含自动储值消费）数据源集合
        /// </summary>
        public List<ShiftPattern> CashConsumptionList { get; set; }
        /// <summary>
        /// 实收
        /// </summary>
        public List<ShiftPattern> CashFactConsumptionList { get; set; }
        /// <summary>
        /// 虚收
        /// </summary>
        public List<ShiftPattern> CashVritualConsumptionList { get; set; }
        /// <summary>
        /// 充值（含自动储值消费）数据源集合
        /// </summary>
        public List<ShiftPattern> CashRechargeList { get; set; }
        /// <summary>
        /// 挂帐数据源集合
        /// </summary>
        public List<ShiftPattern> CashCreditList { get; set; }
        /// <summary>
        /// 备用金数据源集合
        /// </summary>
        public List<ShiftPattern> CashBookList { get; set; }

        /// <summary>
        /// Merges the consumption, recharge, credit and book lists into one entry per SltPatternId
        /// and replaces CashSummaryList, CashFactSummaryList and CashVritualSummaryList with the
        /// results. For example two records of one pattern, A with count 2, amount 100 and actual
        /// income 80, and B with count 1, amount 50 and actual income 50, give a summary of count
        /// 3, amount 150, fact amount 130 and virtual amount 20; the fact entry keeps count 3
        /// because both have income, and the virtual entry gets count 2 because only A differs.
        /// </summary>
        public void SumCashList(bool isUI = false)
        {
            // list collects the source records; the other three receive the new summary, fact and
            // virtual entries and are assigned to the properties only after the loop.
            var list = new List<ShiftPattern>();
            var summaryList = new List<ShiftPattern>();
            var cashFactRecord = new List<ShiftPattern>();
            var cashVritualRecord = new List<ShiftPattern>();

            // Each source list is skipped when null, so a missing category contributes nothing.
            // The order consumption, recharge, credit, book decides which record comes first in
            // each group and so which name the summary entry takes.
            if (CashConsumptionList != null)
            {
                list.AddRange(CashConsumptionList);
            }

            if (CashRechargeList != null)
            {
                list.AddRange(CashRechargeList);
            }

            if (CashCreditList != null)
            {
                list.AddRange(CashCreditList);
            }

            if (CashBookList != null)
            {
                list.AddRange(CashBookList);
            }

            // GroupBy keeps first-appearance order, so summary entries follow the order in which
            // pattern ids first occur in the combined list.
            var dic = list.GroupBy(t => t.SltPatternId).ToDictionary(k => k.Key, v => v);
            foreach (var id in dic.Keys)
            {
                // Counts, amounts, actual income and fixed ticket numbers are summed across the
                // group, while the name is taken from the group's first record.
                var item = new ShiftPattern
                {
                    SltPatternId = id,
                    SltPatternCount = dic[id].ToList().Sum(t => t.SltPatternCount),
                    SltPatternAmount = dic[id].ToList().Sum(t => t.SltPatternAmount),
                    SltPatternName = dic[id].ToList()[0].SltPatternName,
                    SltActualIncome = dic[id].ToList().Sum(a => a.SltActualIncome),//实际收入
                    SltPatternFixedTicketNumber = dic[id].ToList().Sum(t => t.SltPatternFixedTicketNumber)
                };

                // The fact amount is the summed actual income and the virtual amount is the rest
                // of the summed amount, so fact plus virtual always equals SltPatternAmount.
                item.SltPatternFactAmount = item.SltActualIncome;
                item.SltPatternVritualAmount = item.SltPatternAmount - item.SltPatternFactAmount;

                // In UI mode the input amount entered against the previous summary is carried over
                // by matching pattern id; this reads CashSummaryList before it is replaced below.
                // A pattern id absent from the old summary gets zero, and several old entries with
                // the same id have their input amounts added.
                if (isUI && CashSummaryList != null && CashSummaryList.Count > 0)
                {
                    item.SltPatternInputAmount = CashSummaryList.Sum(o => o.SltPatternId == id ? o.SltPatternInputAmount : decimal.Zero);
                }

                // A summary entry is added for every pattern id, even when all its amounts are
                // zero; the fact and virtual lists below only take entries whose amount of their
                // kind is non-zero.
                summaryList.Add(item);

                //实收销售清单
                if (item.SltPatternFactAmount != decimal.Zero)
                {
                    // The fact entry starts from a DeepCloneByEmit clone of item and has its count
                    // replaced by the count of only those records with non-zero actual income.
                    var newItem = BusinessLogicCommon.ObjectCopyUtil.DeepCloneByEmit(item);
                    newItem.SltPatternCount = dic[id].ToList().FindAll(a=>a.SltActualIncome!=0).Sum(a => a.SltPatternCount);
                    cashFactRecord.Add(newItem);
                }
                //虚收销售清单
                if (item.SltPatternVritualAmount != decimal.Zero)
                {
                    var newItem = BusinessLogicCommon.ObjectCopyUtil.DeepCloneByEmit(item);
                    // The virtual count takes only records whose amount differs from their actual
                    // income; a record that was partly received by actual income is counted in
                    // both the fact and the virtual entry.
                    newItem.SltPatternCount = dic[id].ToList().FindAll(a => a.SltPatternAmount - a.SltActualIncome != 0).Sum(a => a.SltPatternCount);
                    cashVritualRecord.Add(newItem);
                }
            }
            // The three results are assigned together at the end, so the old CashSummaryList stays
            // readable for the UI carry-over throughout the loop.
            CashFactSummaryList = cashFactRecord;
            CashVritualSummaryList = cashVritualRecord;
            CashSummaryList = summaryList;
        }

        /// <summary>
        /// 交接班部门信息集合数据源
        /// </summary>
        public List<ShifDepartment> DepartmentList { get; set; }

        #endregion

        /// <summary>
        /// 收银日报表-各储值卡充值金额
        /// </summary>
        public List<DrpCardTypeChargeSale> CardTypeChargeList { get; set; }

        /// <summary>
        /// 收银日报表-各菜种销售汇总
        /// </summary>
        public List<DrpDishTypeSale> DrpDishTypeSaleList { get; set; }

        /// <summary>
        /// 收银日报表-菜品小类销售汇总
        /// </summary>
        public List<DrpDishTypeSale> DrpDishSmallTypeSaleList { get; set; }

        /// <summary>
        /// 收银日报表-退菜列表
        /// </summary>
        public List<DrpDishReturnLine> ReturnDishList { get; set; }

        /// <summary>
        /// 收银日报表-赠菜列表
        /// </summary>
        public List<DrpDishPresentLine> PersentDishList { get; set; }

        /// <summary>
        /// 收银日报表-客户信息列表数据源
        /// </summary>
        public List<DrpCreditCustomerLine> CreditCustomerList { get; set; }

        /// <summary>
        /// 收银日报表-客户消费列表数据合计-消费次数总计
        /// </summary>
        public int DrpCreditCustomerTotalNum { get; set; }

        /// <summary>
        /// 收银日报表-客户消费列表数据合计-消费金额总计
        /// </summary>
        public decimal DrpCreditCustomerTotalAmount { get; set; }

        /// <summary>
        /// 收银日报表-会员消费列表数据源
        /// </summary>
        public List<DrpCreditMemberLine> CreditMemberList { get; set; }

        /// <summary>
        /// 收银日报表-会员消费列表数据合计-消费次数总计
        /// </summary>
        public int DrpCreditMemberTotalNum { get; set; }

        /// <summary>
        /// 收银日报表-会员消费列表数据合计-消费金额总计
        /// </summary>
        public decimal DrpCreditMemberTotalAmount { get; set; }

        /// <summary>
        /// 收银日报表-折扣方案列表
        /// </summary>
        public List<DrpDiscountSchemeLine> DiscountSchemeList { get; set; }

        /// <summary>
        /// 收银日报表-折扣方案折扣金额合计-折扣方案使用次数总计
        /// </summary>
        public int DrpDiscountSchemeTotalNum { get; set; }

        /// <summary>
        /// 收银日报表-折扣方案折扣金额合计-折扣方案折扣金额计
        /// </summary>
        public decimal DrpDiscountSchemeTotalAmount { get; set; }

        /// <summary>
        /// Key/value store created per instance; nothing in this base class writes to it, so it is
        /// filled by overrides of SaveToPrintItemKeysAndValues or by callers.
        /// </summary>
        public Dictionary<string, object> PrintItemKeysAndValues = new Dictionary<string, object>();

        /// <summary>
        /// The base implementation does nothing, so a subclass that does not override it leaves
        /// PrintItemKeysAndValues as callers left it.
        /// </summary>
        public virtual void SaveToPrintItemKeysAndValues()
        {

        }
    }

    /// <summary>
    /// Group key for DicOrderDish and DicSubOrderDishGroup carrying the group's name and its summed
    /// amounts. No Equals or GetHashCode override is declared, so those dictionaries match keys by
    /// reference and two separately built groups with the same name stay distinct entries.
    /// </summary>
    [Serializable]
    public class GroupOrderDish
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Money { get; set; }

        /// <summary>
        /// 按什么分类 1:按菜品2:按厨房
        /// </summary>
        public PrtGroupLineType GroupLineWay { get; set; }

        /// <summary>
        /// 应收合计计算字段
        /// </summary>
        public decimal DishSaleAmount { get; set; }

        /// <summary>
        /// 折后总价计算字段
        /// </summary>
        public decimal AfterDiscountAmount { get; set; }

        /// <summary>
        /// 总原价计算字段
        /// </summary>
        public decimal DishOrgSaleAmount { get; set; }
    }

    /// <summary>
    /// Order dish line that extends OrderDishInfo with related dish, price and staff objects plus
    /// derived flags read from DishProperty, ReturnOrderDishId and the quantity fields.
    /// AddOrderDish and MineReturnOrderDish fold other lines into this one, so after a merge its
    /// amounts and counts describe several records, whose ids are kept in MergeOrderDishIds.
    /// </summary>
    [Serializable]
    public class OrderDish : OrderDishInfo
    {
        #region 补充对象

        /// <summary>
        /// 菜品信息
        /// </summary>
        public DishInfo Dish { get; set; }

        /// <summary>
        /// 菜品价格信息
        /// </summary>
        public DishPortionsInfo DishPortions { get; set; }

        /// <summary>
        /// 菜品价格方案关联信息
        /// </summary>
        public DishPortionsMappingInfo DishPortionMap { get; set; }

        /// <summary>
        /// 点菜员
        /// </summary>
        public StaffInfo WaiterInfo { get; set; }

        /// <summary>
        /// 菜部门标识
        /// </summary>
        public int DepartmentId { get; set; }

        /// <summary>
        /// 打印时组合显示的子菜名
        /// </summary>
        public string PackageOtherChildDish { get; set; }

        #endregion

        public string OrderNum { get; set; }

        /// <summary>
        /// 折扣总金额,即原价-现价的总差价。
        /// </summary>
        public decimal DishDiscountAmount { get; set; }

        /// <summary>
        /// 新增属性 是否将加菜的做法在厨打的时候显示出带做法价格
        /// </summary>
        public bool IsPrintAddPriceCooking { get; set; }

        /// <summary>
        /// 是否是赠菜
        /// </summary>
        public bool IsFree
        {
            get
            {
                // True only when IsFreeDish is exactly 1; any other value counts as not free.
                return 1 == IsFreeDish;
            }
        }
        /// <summary>
        /// 第次结帐用户退了所有菜金额变0
        /// </summary>
        public bool IsAllReturn { get; set; }

        public int OrderTypeSort { get; set; }
        /// <summary>
        /// 是否沽清
        /// </summary>
        public bool IsSaleOut { get; set; }

        /// <summary>
        /// 是否删除菜标志
        /// </summary>
        public bool IsDelete { get; set; }

        /// <summary>
        /// 可退货数量 菜品数量-菜品退货数量
        /// </summary>
        public decimal ValidateQuantity { get { return DishNum - DishReturnCount; } }

        /// <summary>
        /// 是否退的菜品
        /// </summary>
        public bool IsReturn { get { return ReturnOrderDishId > 0; } }

        /// <summary>
        /// 是否称重菜
        /// </summary>
        public bool IsConfirmWeightDish { get { return IsConfirmWeight == 1; } }

        /// <summary>
        /// 是否是套菜
        /// </summary>
        public bool IsPackage { get { return IsPackageMain || IsPackageChild; } }

        /// <summary>
        /// 是否是套菜(主菜)
        /// </summary>
        public bool IsPackageMain { get { return DishProperty == 5; } }

        /// <summary>
        /// 是否是套菜（子菜）
        /// </summary>
        public bool IsPackageChild { get { return DishProperty == 2; } }

        /// <summary>
        /// 是否含有替换菜或者做法
        /// </summary>
        public bool IsReplaceOrRemark
        {
            // True for a package replacement dish (ReplacePackageDishId above zero) or for any
            // dish with at least one request.
            get { return ReplacePackageDishId > 0 || IsRequestDish; }
        }

        /// <summary>
        /// 是否是做法菜
        /// </summary>
        public bool IsRequestDish
        {
            // A null request list and an empty one both mean no request.
            get { return DishRequestList != null && DishRequestList.Count > 0; }
        }

        /// <summary>
        /// 是否是套菜替换菜
        /// </summary>
        public bool ReplacePackage
        {
            get { return ReplacePackageDishId > 0; }
        }

        /// <summary>
        /// 是否是多规格菜品
        /// </summary>
        public bool IsMultiDish
        {
            get
            {
                return IsMultiDishMain || IsMultiDishChild;
            }
        }

        /// <summary>
        /// 是否是多规格主菜
        /// </summary>
        public bool IsMultiDishMain
        {
            get
            {
                // IsPackageMain, IsPackageChild, IsMultiDishMain and IsMultiDishChild each test a
                // different DishProperty value, so at most one of them holds for a dish.
                return DishProperty == 3;
            }
        }

        /// <summary>
        /// 是多规格子菜
        /// </summary>
        public bool IsMultiDishChild
        {
            get
            {
                return DishProperty == 4;
            }
        }

        /// <summary>
        /// 菜大类
        /// </summary>
        public DishTypeInfo DishBigType { get; set; }

        /// <summary>
        /// 菜小类
        /// </summary>
        public DishTypeInfo DishSmallType { get; set; }

        /// <summary>
        /// 当前菜品经过折扣之后的总金额
        /// </summary>
        /// <returns></returns>
        public decimal SumAterDiscountMoney()
        {
            // Package child dishes report zero here and in SumMoney and CalSumBaseMoney, so totals
            // built from these methods take package amounts from the non-child lines only.
            if (IsPackageChild)
            {
                return 0.0M;
            }

            return AfterDiscountAmount;
        }

        /// <summary>
        /// 获取折扣；注意比例小于1
        /// </summary>
        public decimal GetDiscount()
        {
            // Discount is returned as a fraction of 100: a Discount of 85 gives 0.85 and 100 gives
            // 1.
            return (Discount / 100.0M);
        }

        /// <summary>
        /// 菜品总金额
        /// </summary>
        /// <returns></returns>
        public decimal SumMoney()
        {
            if (IsPackageChild)
            {
                return 0.0M;
            }

            return DishSaleAmount;
        }

        /// <summary>
        /// 获取原价
        /// </summary>
        public decimal CalSumBaseMoney()
        {
            if (IsPackageChild)
            {
                return decimal.Zero;
            }

            return DishOrgSaleAmount;
        }

        /// <summary>
        /// 判断点菜菜品是否原始菜。
        /// 如果Num不为0，表示该菜已经增加到累计表，需要判断；如果Num为0表示是未追加到已点的新菜
        /// 【不同点】1.不关心数量；2.未判断菜品状态
        /// </summary>
        /// <param name="orderDish"></param>
        /// <returns></returns>
        /// <remarks>
        /// 1.合并菜品时注意状态合并
        /// </remarks>
        /// <returns>true:菜品原始菜（不用追加）；false：菜品不同(菜品改变)</returns>
        public bool IsPosEquals(OrderDish orderDish)
        {
            // A null comparand is never equal, so a missing counterpart yields false rather than
            // an exception.
            if (orderDish == null)
            {
                return false;
            }
            // Multi-spec main and child dishes never compare equal, even to an identical line, so
            // they are always treated as changed.
            if (IsMultiDishChild || IsMultiDishMain)
            {
                return false;
            }
            // Compares name, return flag, portion id, requests with their prices taken into
            // account (ignoreRequestPrice is false), price, discount, free flag, return reason and
            // DishProperty; quantity and dish status are not compared, and the name match is exact
            // and case-sensitive.
            return DishName.Equals(orderDish.DishName)
                && IsReturn == orderDish.IsReturn
                && DishPortionsId == orderDish.DishPortionsId
                && IsPOSDishRequestListEqual(DishRequestList, orderDish.DishRequestList, false)
                && DishPrice == orderDish.DishPrice
                && Discount == orderDish.Discount
                && IsFree == orderDish.IsFree
                && DishReturnReason == orderDish.DishReturnReason
                && DishProperty == orderDish.DishProperty;
        }

        /// <summary>
        /// 判断厨打用的新点菜菜品，是否和已经厨打的菜品一样，是否可以通过数量累计。
        /// Id相同，且无做法
        /// </summary>
        /// <param name="orderDish">以前的菜品，第一次厨打时应该传null</param>
        /// <returns>true:菜品原始菜（不用追加）；false：菜品不同(菜品改变)</returns>
        public bool IsKitEquals(OrderDish orderDish)
        {
            // Same null rule as IsPosEquals; the first kitchen print passes null and so always
            // gets false.
            if (orderDish == null)
            {
                return false;
            }
            // Checks name, the full request list, price, portion name and the return link; unlike
            // IsPosEquals it ignores discount, free flag and DishProperty, and it reads
            // DishPortions on both dishes, so both need that object set.
            return DishName.Equals(orderDish.DishName)
                && IsDishRequestListEqual(DishRequestList, orderDish.DishRequestList)
                && DishPrice == orderDish.DishPrice
                && DishPortions.DishPortionsName == orderDish.DishPortions.DishPortionsName
                && ReturnOrderDishId.Equals(orderDish.ReturnOrderDishId);
        }

        /// <summary>
        /// 菜品做法比较
        /// </summary>
        /// <param name="newList"></param>
        /// <param name="oldList"></param>
        /// <param name="ignoreRequestPrice">忽略做法加价（是否使用隐藏加价功能）</param>
        /// <returns></returns>
        public bool IsPOSDishRequestListEqual(List<OrderDishRequestMappingInfo> newList, List<OrderDishRequestMappingInfo> oldList, bool ignoreRequestPrice = true)
        {
            // Thin wrapper whose default ignoreRequestPrice is true; IsPosEquals passes false
            // explicitly.
            return IsRequestListEqual(newList, oldList, ignoreRequestPrice);
        }

        /// <summary>
        /// 菜品做法比较
        /// 注意唯一做法为霸王做法
        /// </summary>
        /// <param name="newList"></param>
        /// <param name="oldList"></param>
        /// <returns></returns>
        public bool IsDishRequestListEqual(List<OrderDishRequestMappingInfo> newList, List<OrderDishRequestMappingInfo> oldList)
        {
            // Always compares with request prices included.
            return IsRequestListEqual(newList, oldList, false);
        }

        /// <summary>
        /// 菜品做法比较
        /// 注意唯一做法为霸王做法
        /// </summary>
        /// <param name="newList">参照对象</param>
        /// <param name="oldList">目标</param>
        /// <param name="ignoreRequestPrice">忽略做法加价</param>
        /// <returns></returns>
        public bool IsRequestListEqual(List<OrderDishRequestMappingInfo> newList, List<OrderDishRequestMappingInfo> oldList, bool ignoreRequestPrice = true)
        {
            // Null lists are treated as empty, so null against an empty list compares equal.
            if (oldList == null)
            {
                oldList = new List<OrderDishRequestMappingInfo>();
            }
            if (newList == null)
            {
                newList = new List<OrderDishRequestMappingInfo>();
            }
            List<OrderDishRequestMappingInfo> source = newList;
            List<OrderDishRequestMappingInfo> target = oldList;

            // When prices are ignored only requests with RequestPrice above zero are compared, so
            // a list of R1 priced 0 and R2 priced 2 equals a list holding just R2.
            if (ignoreRequestPrice)
            {
                //做法金额不参与菜品两同验证
                source = newList.FindAll(o => o.RequestPrice > 0);
                target = oldList.FindAll(o => o.RequestPrice > 0);
            }

            // Differing counts end the check early with false.
            if (source.Count != target.Count)
            {
                return false;
            }

            var isEqual = true;

            // Each source request must have some target request that IsRequestEquals accepts; only
            // membership is checked, so with equal counts a source of [A, A] matches a target of
            // [A, B].
            source.ForEach(sourceObj =>
            {
                // The arguments go in as (targetObj, sourceObj), so the ExtendItemType test inside
                // IsRequestEquals applies to the source request: a new-list request with
                // ExtendItemType 2 never finds a match and makes the lists unequal.
                if (!target.Exists(targetObj => IsRequestEquals(targetObj, sourceObj)))
                {
                    isEqual = false;
                }
            });

            return isEqual;
        }

        /// <summary>
        /// 比较做法
        /// </summary>
        /// <param name="from">来源做法</param>
        /// <param name="target">目标做法</param>
        /// <returns></returns>
        /// <remarks>简易比较，只依赖RequestId</remarks>
        public bool IsRequestEquals(OrderDishRequestMappingInfo from, OrderDishRequestMappingInfo target)
        {
            // Two nulls are equal; exactly one null is not.
            if (target == null && from == null)
            {
                return true;
            }

            if (target == null || from == null)
            {
                return false;
            }

            // Matches on RequestId and RequestName together, and rejects any pair whose target has
            // ExtendItemType 2 whatever its id and name.
            return from.RequestId == target.RequestId
                    && from.RequestName == target.RequestName
                    && target.ExtendItemType != 2;//厨打时的第二种做法类别，不用做加菜的比较
        }

        /// <summary>
        /// Folds another line into this one: its id is recorded and its counts and every amount
        /// field are added. With DishNum 3 and DishReturnCount 1 here and an incoming line of
        /// DishNum -1 and DishReturnCount 0, the result is DishNum 2 and, after the adjustment
        /// below, DishReturnCount 0. The incoming line's DishRequestList is searched for each
        /// request on this line, so it must be set whenever this line has requests.
        /// </summary>
        public void AddOrderDish(OrderDish orderDishNew)
        {
            MergeOrderDishIds.Add(orderDishNew.OrderDishId);
            DishNum += orderDishNew.DishNum;
            DishReturnCount += orderDishNew.DishReturnCount;
            CookingPrice += orderDishNew.CookingPrice;
            ActualCookingPrice += orderDishNew.ActualCookingPrice;
            DishSaleAmount += orderDishNew.DishSaleAmount;
            DiscountAmount += orderDishNew.DiscountAmount;
            DishOrgSaleAmount += orderDishNew.DishOrgSaleAmount;
            MemberAmount += orderDishNew.MemberAmount;
            MemberDiscountAmount += orderDishNew.MemberDiscountAmount;
            MemberPreferentialAmount += orderDishNew.MemberPreferentialAmount;
            PresentAmount += orderDishNew.PresentAmount;
            NormalDiscountAmount += orderDishNew.NormalDiscountAmount;
            SpecialAmount += orderDishNew.SpecialAmount;
            SpecialPreferentialAmount += orderDishNew.SpecialPreferentialAmount;
            AfterDiscountAmount += orderDishNew.AfterDiscountAmount;

            // The return count is then reduced by the absolute incoming quantity and clamped at
            // zero, so it never goes negative.
            DishReturnCount = DishReturnCount - Math.Abs(orderDishNew.DishNum);
            if (DishReturnCount < 0)
            {
                DishReturnCount = 0;
            }

            // The request list is rebuilt so that requests sharing a RequestId, or for RequestId 0
            // a RequestName, collapse into one entry.
            List<OrderDishRequestMappingInfo> dishRequestListWithPrint = new List<OrderDishRequestMappingInfo>();

            if (DishRequestList != null)
            {
                DishRequestList.ForEach(
                    request =>
                    {
                        // tempRequest is the request object taken from this line's own list, so
                        // adding counts to it changes that object in place.
                        var tempRequest = dishRequestListWithPrint.Find(o => o.RequestId == request.RequestId);

                        // Requests with RequestId 0 are looked up by name instead, since an id
                        // lookup would treat every id-0 request as the same one.
                        if (request.RequestId == 0)
                        {
                            tempRequest = dishRequestListWithPrint.Find(o => o.RequestName == request.RequestName);
                        }

                        if (tempRequest == null)
                        {
                            tempRequest = request;
                            dishRequestListWithPrint.Add(tempRequest);
                        }

                        // The incoming match needs both id and name, except for id-0 requests,
                        // which match on name alone; only the first match is used.
                        var addRequest =
                            orderDishNew.DishRequestList.Find(o => o.RequestId == request.RequestId && o.RequestName == request.RequestName);

                        if (request.RequestId == 0)
                        {
                            addRequest = orderDishNew.DishRequestList.Find(o => o.RequestName == request.RequestName);
                        }

                        // Incoming requests with no counterpart on this line are not added to the
                        // result.
                        if (addRequest != null)
                        {
                            tempRequest.RequestNum += addRequest.RequestNum;
                            tempRequest.ReturnRequestNum += addRequest.ReturnRequestNum;
                        }
                    });
            }

            // Replaces the list with the collapsed one; entries merged into an earlier entry are
            // dropped.
            DishRequestList = dishRequestListWithPrint;
        }

        /// <summary>
        /// 我的退菜 = 退菜 + 退菜退菜 - 错退退菜
        /// </summary>
        /// <param name="listAllOrderDish"></param>
        public void MineReturnOrderDish(List<OrderDish> listAllOrderDish)
        {
            //没有被退过
            var findModel = listAllOrderDish.Find(t => t.OrderDishId == OrderDishId);
            // Only a line found in the list by its own OrderDishId that is not itself a return
            // record collects returns; otherwise nothing changes.
            if (findModel != null && findModel.ReturnOrderDishId == 0)
            {
                // Gathers every line whose ReturnOrderDishId points at this dish and folds each
                // through AddOrderDish, so this line ends up carrying its own counts and amounts
                // plus those of all its return records.
                var listReturnDish = listAllOrderDish.FindAll(
                    o => o.ReturnOrderDishId > 0 && o.ReturnOrderDishId.Equals(findModel.OrderDishId));

                if (listReturnDish.Count <= 0)
                {
                    return;
                }
                listReturnDish.ForEach(returnOrder => AddOrderDish(returnOrder));
            }
        }

        /// <summary>
        /// 菜品做法
        /// </summary>
        public List<OrderDishRequestMappingInfo> DishRequestList { get; set; }

        /// <summary>
        /// 退菜原因
        /// </summary>
        public string DishReturnReason { get; set; }

        /// <summary>
        /// 合并的菜ID
        /// </summary>
        public List<long> MergeOrderDishIds { get; set; } = new List<long>();
    }

    /// <summary>
    /// Flat record of one payment line holding amounts, credit details, ticket and card data;
    /// nothing in this class computes its fields.
    /// </summary>
    [Serializable]
    public class PaymentPatternPrt
    {
        public PaymentPatternType PaymentPatternType { get; set; }
        /// <summary>
        /// 付款方式名称
        /// </summary>
        public string PaymentTypeName { get; set; }

        /// <summary>
        /// 付款方式代码（关联业务逻辑）
        /// </summary>
        public string PaymentTypeNo { get; set; }

        /// <summary>
        /// 人民币金额
        /// </summary>
        public decimal PaymentTypeRMBMoney { get; set; }

        /// <summary>
        /// 人民币找零
        /// </summary>
        public decimal PaymentTypeRMBChangeMoney { get; set; }

        /// <summary>
        /// 人民币金额（不含找零）
        /// </summary>
        public decimal PaymentTypeRMBMoneyWithOutChange { get; set; }

        /// <summary>
        /// 付款方式汇率
        /// </summary>
        public decimal PaymentTypeRate { get; set; }

        /// <summary>
        /// 付款方式单位
        /// </summary>
        public string PaymentTypeUnit { get; set; }

        /// <summary>
        /// 挂帐客户
        /// </summary>
        public string PaymentTypeCreditCustomer { get; set; }

        /// <summary>
        /// 挂帐人
        /// </summary>
        public string PaymentTypeCreditMan { get; set; }

        /// <summary>
        /// 挂帐授权人编号
        /// </summary>
        public string PaymentTypeCreditAuthorizerNo { get; set; }

        /// <summary>
        /// 挂帐授权人
        /// </summary>
        public string PaymentTypeCreditAuthorizer { get; set; }

        /// <summary>
        /// 挂帐单号
        /// </summary>
        public string PaymentTypeCreditNo { get; set; }

        /// <summary>
        /// 券名称
        /// </summary>
        public string PaymentTypeTicketName { get; set; }

        /// <summary>
        /// 券号
        /// </summary>
        public string PaymentTypeTicketNo { get; set; }

        /// <summary>
        /// 券数量
        /// </summary>
        public int PaymentTypeTicketQuantity { get; set; }

        /// <summary>
        /// 付款方式备注（如：由 人名 于 2009-05-05 16：28 作挂帐）
        /// </summary>
        public string PaymentTypeRemark { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardFaceNo { get; set; }

        /// <summary>
        /// 结账应收金额
        /// </summary>
        public decimal SaleIncomeAmount { get; set; }

        /// <summary>
        /// 结账开票总金额
        /// </summary>
        public decimal InvoiceAmount { get; set; }

        /// <summary>
        /// 储值卡金额余额
        /// </summary>
        public decimal PaymentTypeCardAmtBalance { get; set; }

        /// <summary>
        /// 储值卡积分余额
        /// </summary>
        public decimal PaymentTypeCardScoreBalance { get; set; }

        /// <summary>
        /// 储值卡当次小票积分
        /// </summary>
        public decimal PaymentTypeCardScore { get; set; }

        /// <summary>
        ///第三方支付方式代号
        /// </summary>
        public ThirdPaymentType ThirdPaymentType { get; set; }
    }

    /// <summary>
    /// One entry per ticket name with how many tickets share that name and the money shown for
    /// them.
    /// </summary>
    [Serializable]
    public class TicketPrt
    {

        public string TicktName { get; set; }

        public decimal TicktCount { get; set; }

        public decimal TicktMoney { get; set; }




        /// <summary>
        /// Groups tickets by TicketName in first-seen order: the first ticket of a name creates an
        /// entry with count 1 and its denomination as TicktMoney, and later ones only raise the
        /// count without reading their denomination. Three tickets named A with denomination 50
        /// give one entry of count 3 and money 50. Null input gives an empty list.
        /// </summary>
        public static List<TicketPrt> ConvertToPrt(IEnumerable<TicketDetailMaintainInfo> infos)
        {
            if (infos == null)
            {
                return new List<TicketPrt>();

            }
            var ret = new List<TicketPrt>();

            foreach (var info in infos)
            {
                // Linear search for each ticket; the name comparison is exact and case-sensitive,
                // so names differing only in case form separate entries.
                var model = ret.Find(m => m.TicktName == info.TicketName);
                if (model == null)
                {
                    ret.Add(new TicketPrt { TicktCount = 1, TicktMoney = info.TicketDenomination, TicktName = info.TicketName });
                }
                else
                {
                    model.TicktCount += 1;
                }
            }
            return ret;
        }
    }
}
