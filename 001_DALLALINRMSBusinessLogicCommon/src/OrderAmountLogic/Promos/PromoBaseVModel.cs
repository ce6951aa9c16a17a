/*
 * Serves as the abstract base for order promotions. Subclasses supply identity, relation types and
 * applicability checks, and the base adds shared machinery around them: optional injected hooks
 * for config parsing and priority, a context and state captured by Init when Apply runs, a
 * time-window check, conflict checks against promos already applied, and static helpers that
 * spread one promotion's amount over order items or fees. The usual path is ItemCalcPromoValue,
 * which builds the share rate, then ItemCalcPromoAmount for per-item rows and rounding, then
 * ShareItemsLeftAmount for any leftover and NotShareDirectlyToItem for set-meal header rows.
 */
using MessagePack;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    /// <summary>
    /// 优惠基类
    /// </summary>
    public abstract class PromoBaseVModel : IPromo
    {
        /// <summary>
        /// Excluded from both JSON serializers and MessagePack. GetConfigFromJson calls it when
        /// set, passing this promo, the raw config string, the target type and a default
        /// deserializer the hook may fall back on.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        public Func<PromoBaseVModel, string, Type, Func<string, object>?, object> GetConfigFunc;

        /// <summary>
        /// Excluded from serialization. GetPriority calls it when set; it receives only PromoCode,
        /// so every instance sharing a code gets the same priority from it.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        public Func<PromotionCode, int> GetPormoPriorityFunc;

        /// <summary>
        /// 默认优先级
        /// </summary>
        public abstract int DefaultPriority { get; }

        /// <summary>
        /// 活动Id
        /// </summary>
        public abstract long Id { get; }

        /// <summary>
        /// 活动唯一Id
        /// </summary>
        public abstract string UniqueId { get; set; }

        /// <summary>
        /// 优惠方式名称
        /// </summary>
        public abstract string ActivityTypeName { get; }

        public abstract int ActivityType { get; }

        /// <summary>
        /// 优惠活动名称【同优惠名称】
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// 优惠活动代码
        /// </summary>
        public abstract PromotionCode PromoCode { get; }

        public abstract OrderPromoType CurrentPromoType { get; }

        /// <summary>
        /// 会员优惠关联关系
        /// </summary>
        public abstract PromoRelationType MemberPromoRelationType { get; }

        public abstract PromoRelationType CouponPromoRelationType { get; }

        public abstract PromoRelationType ActivityPromoRelationType { get; }

        public abstract PromoRelationType SystemPromoRelationType { get; }

        public abstract PromoRelationType PayCouponPromoRelationType { get; }

        /// <summary>
        /// 提供可选的权益卡ID参数
        /// </summary>
        public abstract long EquitiesCardId { get; }

        /// <summary>
        /// 1-计算开发中心必填
        /// 是否允许优惠活动与当前订单使用的优惠组合使用
        /// </summary>
        /// <param name="context">订单下单上下文信息</param>
        /// <param name="state">订单下单状态</param>
        /// <returns>true-可继续参与优惠计算;false-不能参与优惠计算</returns>
        public abstract bool CanApply(PromoContext context, PromoState state);

        //判断菜品是否满足条件
        public abstract bool CanApply(OrderData? order, IOrderItem item);

        /// <summary>
        /// 判断订单是否满足条件
        /// </summary>
        /// <param name="order"></param>
        /// <param name="memberPayStatus"></param>
        /// <param name="cardInfo"></param>
        /// <returns></returns>
        public abstract bool CanApplyByScope(OrderData? order, MemberPayStatus memberPayStatus
            , CardVModel? cardInfo, List<DateTime> holidays);

        /// <summary>
        /// 判断活动是否自动生效
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        public abstract bool IsAutoUse(ChannelType channelType);

        /// <summary>
        /// 订单优惠类型
        /// </summary>
        public abstract OrderPromoType PType { get; }

        /// <summary>
        /// With no hook, the config is deserialized straight to T. With a hook, its result is cast
        /// to T?, so the hook must return a T or null, or the cast throws.
        /// </summary>
        protected T? GetConfigFromJson<T>(string config)
        {
            if (GetConfigFunc == null)
            {
                return SystemJsonConvert.Deserialize<T>(config);
            }

            return (T?)GetConfigFunc(this, config, typeof(T), (x) => SystemJsonConvert.Deserialize<T>(x));
        }

        public int ApplySortIndex { set; get; }

        /// <summary>
        /// 判断活动的优先级
        /// 依次是【会员价】【折扣特价】【满额优惠】【优惠券】【自动赠送】
        /// </summary>
        /// <returns></returns>
        public int GetPriority()
        {
            // A null hook means the subclass's DefaultPriority decides the order.
            if (GetPormoPriorityFunc == null)
            {
                return this.DefaultPriority;
            }

            return GetPormoPriorityFunc(PromoCode);
        }

        /// <summary>
        /// 优惠组 对应 CouponTemplate/参与活动组 对应 PromotionActivity
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        public long PromoGroupId { set; get; }

        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        public PromoRelationConfig RelationConfig { set; get; }

        /// <summary>
        /// Only a strictly positive EquitiesCardId counts as using a card; zero or negative means
        /// none. Subclasses may override.
        /// </summary>
        public virtual bool IsUseEquitiesCard
        {
            get
            {
                return this.EquitiesCardId > 0;
            }
        }


        /// <summary>
        /// Null until Init runs. The private setter means Init is the only way to set it.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        protected PromoContext PromoContext { get; private set; }

        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreMember]
        protected PromoState PromoState { get; private set; }

        /// <summary>
        /// Falls back to the current local time when no context has been captured, for example
        /// before Apply or Init has run.
        /// </summary>
        protected DateTime FetchTime => this.PromoContext?.FetchTime ?? DateTime.Now;

        internal virtual void Init(PromoContext context, PromoState state)
        {
            this.PromoContext = context;
            this.PromoState = state;
        }

        /// <summary>
        /// 执行优惠：子类先调用基类，再按自身规则把优惠写入 state
        /// </summary>
        internal virtual void Apply(PromoContext context, PromoState state)
        {
            // Overrides must call this first. Without it, FetchTime reads the clock instead of the
            // context, and HasDeductionNum falls back to summing the map it is given.
            Init(context, state);
        }

        public string GetPromotionTypeName()
        {
            // Five activity codes get fixed labels. Every other code uses the enum's
            // GetDescription text.
            switch (this.PromoCode)
            {
                case PromotionCode.ACTIVITE_CATEGORY_DISCOUNT:
                    return "类别折扣";
                case PromotionCode.ACTIVITE_SINGLE_DISCOUNT:
                    return "菜品折扣";
                case PromotionCode.ACTIVITE_WHOLE_DISCOUNT:
                    return "整单折扣";
                case PromotionCode.ACTIVITE_SPECIAL_PRICE:
                    return "特价菜";
                case PromotionCode.ACTIVITE_FULL_REDUCE:
                    return "满额优惠";
                default:
                    return this.PromoCode.GetDescription();
            }
        }

        /// <summary>
        /// 是否手动添加的活动
        /// </summary>
        public bool IsManualApply { set; get; } = false;

        protected bool CheckScopeIsOk = true;

        /// <summary>
        /// 判断日期是否在活动指定的日期范围
        /// </summary>
        /// <param name="timeConfigModel"></param>
        /// <returns></returns>
        protected static bool CheckActivityTimeScope(PromotionActivityTimeConfig timeConfigModel, DateTime fethchTime)
        {
            // A disabled range blocks only times strictly after its start date's midnight and
            // strictly before 23:59:59 of its end date. For a range of the 3rd to the 5th,
            // 00:00:00 on the 3rd is not blocked, but 10:00 on the 5th is. A null DisableDates
            // list skips this check.
            if (timeConfigModel.DisableDates?.FirstOrDefault(u => u.BeginTime.Date < fethchTime && u.EndTime.Date.AddDays(1).AddSeconds(-1) > fethchTime) != null)
            {
                return false;
            }

            var curDateTime = fethchTime;
            // DayOfWeek casts to 0 for Sunday through 6 for Saturday, so WeekDays must use that
            // numbering. A null or empty list rejects every day. Cycles other than weekly or
            // monthly skip the day check entirely.
            if (timeConfigModel.Cycle == MemCycleType.EveryWeek)
            {
                var todayWeek = (int)curDateTime.DayOfWeek;
                if (timeConfigModel.WeekDays == null || timeConfigModel.WeekDays.Count <= 0)
                {
                    return false;
                }

                if (!timeConfigModel.WeekDays.Contains(todayWeek))
                {
                    return false;
                }
            }
            else if (timeConfigModel.Cycle == MemCycleType.EveryMonth)
            {
                // Day is the day of the month, 1 to 31. A null or empty MonthDays list rejects
                // every day.
                var todayDay = curDateTime.Day;
                if (timeConfigModel.MonthDays == null || timeConfigModel.MonthDays.Count <= 0)
                {
                    return false;
                }

                if (!timeConfigModel.MonthDays.Contains(todayDay))
                {
                    return false;
                }
            }

            var curHour = curDateTime.Hour;

            var curMinute = curDateTime.Minute;
            var isInTimePriod = false;
            // Outside all-day mode, a period matches only when its begin is strictly before the
            // current hour:minute and its end is strictly after, at minute granularity. For
            // 11:30–14:00, the times 11:30 and 14:00 are rejected, while 11:31 and 13:59 are
            // accepted.
            if (timeConfigModel.IsAllDay)
            {
                isInTimePriod = true;
            }
            else
            {
                foreach (var period in timeConfigModel.TimePeriods)
                {
                    if (period.BeginHour < curHour)
                    {
                        if (period.EndHour > curHour || (period.EndHour == curHour && period.EndMinute > curMinute))
                        {
                            isInTimePriod = true;
                            break;
                        }
                    }
                    else if (period.BeginHour == curHour && period.BeginMinute < curMinute)
                    {
                        if (period.EndHour > curHour || (period.EndHour == curHour && period.EndMinute > curMinute))
                        {
                            isInTimePriod = true;
                            break;
                        }
                    }
                }
            }

            // False when no period matches, including when the period list is empty.
            return isInTimePriod;
        }

        /// <summary>
        /// 判断优惠活动是否可用
        /// </summary>
        /// <param name="appliedPromos"></param>
        /// <param name="mutexRule"></param>
        /// <returns></returns>
        public bool CanApplyRule(List<PromoBaseVModel> appliedPromos, out PromoBaseVModel? mutexRule)
        {
            // Stops at the first applied promo the resolver reports as not shareable and returns
            // it through mutexRule. An empty list returns true with a null mutexRule.
            foreach (var applied in appliedPromos)
            {
                if (PromoRelationResolver.IsNotShareable(this, applied))
                {
                    mutexRule = applied;
                    return false;
                }
            }

            mutexRule = null;
            return true;
        }

        /// <summary>
        /// 是否包含互斥优惠活动
        /// </summary>
        /// <param name="appliedPromos"></param>
        /// <param name="mutexRule"></param>
        /// <returns></returns>
        public bool ExistMutexRule(List<PromoBaseVModel> appliedPromos, out PromoBaseVModel? mutexRule)
        {
            // Has the opposite sense to CanApplyRule: true means a conflict was found. It uses
            // IsMutex rather than IsNotShareable, and mutexRule is the earliest conflicting promo
            // in list order.
            foreach (var applied in appliedPromos)
            {
                if (PromoRelationResolver.IsMutex(this, applied))
                {
                    mutexRule = applied;
                    return true;
                }
            }

            mutexRule = null;
            return false;
        }

        /// <summary>
        /// 计算每个菜品的优惠金额
        /// </summary>
        /// <param name="shareRate"></param>
        /// <param name="hasPromoMaps"></param>
        /// <param name="amount"></param>
        /// <param name="itemNum"></param>
        /// <param name="subItems">子菜品列表：需从其他接口先转换成列表，用外部组装好的树状结构，再分摊优惠</param>
        /// <returns></returns>
        internal static List<ItemPromoVModel> ItemCalcPromoAmount(decimal shareRate, Dictionary<long, decimal> hasPromoMaps, decimal amount, decimal itemNum, IEnumerable<OrderItemData> subItems)
        {
            // The running total of rounded amounts is compared with the requested amount
            // afterwards, so rounding drift can be pushed onto a single item.
            var itemPromos = new List<ItemPromoVModel>();
            var allItemPromoAmount = 0m;
            foreach (var item in subItems)
            {
                var itemPromoAmount = 0m;
                // A positive MultipleNum scales the requested quantity, capped at the item's own
                // ItemNum below. Otherwise the item's own ItemNum is used. The sentinel -99 means
                // "use the item's own quantity".
                var curItemNum = item.MultipleNum > 0 ? itemNum * item.MultipleNum : item.ItemNum;

                if (itemNum == -99)
                {
                    curItemNum = item.ItemNum;
                    // Each item's base is its origin amount minus promotions already taken,
                    // multiplied by shareRate and rounded to two decimals via ToFixed. The amount
                    // formula is the same in both branches; only the recorded Num differs.
                    itemPromoAmount = ((item.ItemOriginAmount - hasPromoMaps.GetValueOrDefault(item.Id)) * shareRate).ToFixed(2);
                }
                else
                {
                    if (curItemNum > item.ItemNum)
                    {
                        curItemNum = item.ItemNum;
                    }

                    itemPromoAmount = ((item.ItemOriginAmount - hasPromoMaps.GetValueOrDefault(item.Id)) * shareRate).ToFixed(2);
                }

                allItemPromoAmount += itemPromoAmount;
                // Items whose rounded amount is zero get no row, so later lookups by Id can miss
                // them.
                if (itemPromoAmount != 0)
                {
                    itemPromos.Add(new ItemPromoVModel()
                    {
                        Id = item.Id,
                        ItemId = item.ItemId,
                        ItemType = item.ItemType,
                        Num = curItemNum,
                        ParentId = item.ParentItemId,
                        PromoAmount = itemPromoAmount,
                        PromoValue = itemPromoAmount,
                        Name = item.ItemName,
                        ItemProperty = item.DishProperty,
                        ItemAmount = item.ItemOriginAmount - hasPromoMaps.GetValueOrDefault(item.Id),
                    });
                }
            }

            // The remainder absorbs rounding drift. Example: an amount of 10.00 over three items
            // at 3.333 each rounds to 3.33 three times, totalling 9.99. The 0.01 goes to the first
            // item, in subItems order, that has a row and whose origin amount exceeds remainder
            // plus its share plus prior deductions. If no item qualifies, the remainder stays
            // unassigned.
            if (allItemPromoAmount != amount)
            {
                var rulePromoBalanceAmount = amount - allItemPromoAmount;
                foreach (var subItem in subItems)
                {
                    // Find returns the first row with this Id, so only that row receives the
                    // adjustment.
                    var tempItemPromo = itemPromos.Find(i => i.Id == subItem.Id);
                    if (tempItemPromo != null && subItem.ItemOriginAmount > rulePromoBalanceAmount + tempItemPromo.PromoAmount + hasPromoMaps.GetValueOrDefault(subItem.Id))
                    {
                        //如有计算误差，则加载到只找到的菜品上
                        tempItemPromo.PromoAmount += rulePromoBalanceAmount;
                        tempItemPromo.PromoValue += rulePromoBalanceAmount;
                        break;
                    }
                }
            }

            return itemPromos;
        }

        /// <summary>
        /// 自动计算菜品优惠
        /// </summary>
        /// <param name="item">菜品数据</param>
        /// <param name="hasPromoMaps">菜品已有优惠数据</param>
        /// <param name="promoValue">优惠价格</param>
        /// <param name="audoComplexItems">自动处理套餐相关菜品（目前是活动使用主菜时使用）</param>
        /// <returns></returns>
        internal static List<ItemPromoVModel> ItemCalcPromoValue(OrderItemData item, Dictionary<long, decimal> hasPromoMaps,
            decimal promoValue, decimal discountItemNum = 0, bool audoComplexItems = true)
        {
            // Collects the item's descendants and drops those flagged Main, so the set-meal header
            // itself is not priced, only its components. A zero discountItemNum becomes
            // item.ItemNum, so through this overload the -99 sentinel below is reached only when
            // ItemNum is zero.
            if (audoComplexItems)
            {
                var subItems = new List<OrderItemData>();
                OrderModel.GetItemAllSubItems(subItems, item, false, false);
                var mainItemSubItemQueryable = subItems.Where(a => a.PackageFlag != OrderDishPackageFlag.Main);
                return ItemCalcPromoValue(item, hasPromoMaps, mainItemSubItemQueryable, promoValue,
                    discountItemNum == 0 ? item.ItemNum : discountItemNum);
            }

            return ItemCalcPromoValue(item, hasPromoMaps, new[] { item }, promoValue,
                discountItemNum == 0 ? item.ItemNum : discountItemNum);
        }

        /// <summary>
        /// 自动计算菜品优惠
        /// </summary>
        /// <param name="item">菜品数据</param>
        /// <param name="hasPromoMaps">菜品已有优惠数据</param>
        /// <param name="subItems">子菜品列表：需从其他接口先转换成列表，用外部组装好的树状结构，再分摊优惠</param>
        /// <param name="promoValue">优惠价格</param>
        /// <returns></returns>
        internal static List<ItemPromoVModel> ItemCalcPromoValue(OrderItemData? item, Dictionary<long, decimal> hasPromoMaps,
            IEnumerable<OrderItemData> subItems, decimal promoValue, decimal discountItemNum = 0)
        {
            // The total still open for discount across the given items, after subtracting what
            // earlier promotions already took.
            var allPromoAmount = subItems.Sum(i => i.ItemOriginAmount - hasPromoMaps.GetValueOrDefault(i.Id));
            //需确保最终机会极为接近“折前价-折后价”,允许误差在分的一半 1010:49 2024/12/17[事先增加价格容错，优惠价格过小，不再执行]
            if ((promoValue == 0 ? allPromoAmount : allPromoAmount * promoValue * 0.1M) < 0.0000001M)
            {
                //应该是使用过算法优惠，导致菜品已经到0优惠，如活动+会员价（会员价优先）
                return new List<ItemPromoVModel>();
            }
            var allPayAmount = (allPromoAmount - allPromoAmount * promoValue * 0.1M).ToFixed(2);
            if (allPayAmount <= 0)
            {
                return new List<ItemPromoVModel>();
            }
            // Zero maps to the sentinel -99, which tells ItemCalcPromoAmount to record each item's
            // own quantity.
            var discountNum = discountItemNum == 0 ? -99 : discountItemNum;

            var itemPromos = new List<ItemPromoVModel>();
            if (subItems.Any())
            {
                // Continuing the example, 10.00 / 50.00 gives a rate of 0.2, applied to each
                // item's remaining amount.
                var shareRate = allPayAmount / allPromoAmount;
                itemPromos.AddRange(ItemCalcPromoAmount(shareRate, hasPromoMaps, allPayAmount, discountNum, subItems));
            }

            //删除空项
            itemPromos.RemoveAll(x => x == null);

            // A header row sums its components' promo amounts and carries discountNum as Num,
            // which can be the -99 sentinel. Its PromoValue is the raw promoValue rather than an
            // amount, unlike the component rows.
            if (item.PackageFlag == OrderDishPackageFlag.Main)
            {
                //如果是主套，需要增加关联数据，用来关联售卖菜品与子菜品
                var extraMainItemPromo = new ItemPromoVModel()
                {
                    Id = item.Id,
                    ItemId = item.ItemId,
                    ItemType = item.ItemType,
                    Num = discountNum,
                    ParentId = item.ParentItemId,
                    PromoAmount = itemPromos.Sum(a => a.PromoAmount),
                    Name = item.ItemName,
                    PromoValue = promoValue,
                    ItemProperty = item.DishProperty,
                    ItemAmount = item.ItemOriginAmount - hasPromoMaps.GetValueOrDefault(item.Id),
                };
                extraMainItemPromo.PromoValue = promoValue;
                itemPromos.Add(extraMainItemPromo);
            }

            return itemPromos;
        }

        public string NotUseReason { get; set; }

        /// <summary>
        /// 剩余优惠平摊到菜品上
        /// </summary>
        /// <param name="items"></param>
        /// <param name="hasPromoMaps"></param>
        /// <param name="shareAmount"></param>
        /// <param name="itemPromos"></param>
        /// <param name="fixAmount"></param>
        internal static void ShareItemsLeftAmount(List<OrderItemData> items, Dictionary<long, decimal> hasPromoMaps, ref decimal shareAmount, List<ItemPromoVModel> itemPromos, bool fixAmount)
        {
            // Targets the last item in list order that already has a row, is not a set-meal
            // header, and has a remaining amount greater than the leftover. A positive leftover
            // also requires that remaining amount to be above zero. A negative leftover accepts
            // any item whose remaining amount is larger than it.
            var leftAmount = shareAmount;
            var item = items.LastOrDefault(i =>
            {
                if (itemPromos.Any(t => t.Id == i.Id) && i.PackageFlag != OrderDishPackageFlag.Main)
                {
                    if ((leftAmount > 0 && i.ItemOriginAmount - hasPromoMaps.GetValueOrDefault(i.Id) > 0)
                        || leftAmount < 0)
                    {
                        return i.ItemOriginAmount - hasPromoMaps.GetValueOrDefault(i.Id) > leftAmount;
                    }
                }

                return false;

            });

            bool flag = false;
            if (item != null)
            {
                // Only PromoAmount of the first matching row grows; PromoValue is left as it was.
                // shareAmount is zeroed through ref so the caller sees the leftover as consumed.
                var promo = itemPromos.FirstOrDefault(a => a.Id == (item?.Id));
                if (promo != null)
                {
                    flag = true;
                    promo.PromoAmount += shareAmount;
                    shareAmount = 0;
                }
            }

            // With fixAmount, a leftover that cannot be placed discards every row of this
            // promotion, after logging through LogError if a logger is set. Without fixAmount,
            // both the rows and shareAmount stay unchanged for the caller to handle.
            if (!flag && fixAmount)
            {
                ConsumptionLogic.LogError?.Invoke("优惠分摊失败：剩余 " + shareAmount + " 无法分摊到任何菜品项，已清除该优惠明细", null);
                itemPromos.Clear();
            }
        }

        /// <summary>
        /// 剩余优惠平摊到费用上
        /// </summary>
        /// <param name="items"></param>
        /// <param name="hasPromoMaps"></param>
        /// <param name="shareAmount"></param>
        /// <param name="itemPromos"></param>
        /// <param name="fixAmount"></param>
        internal static void ShareItemsLeftAmount(List<OrderFeeData> items, Dictionary<long, decimal> hasPromoMaps, ref decimal shareAmount, List<ItemPromoVModel> itemPromos, bool fixAmount)
        {
            // Works like the item version but for fees: there is no set-meal header exclusion, and
            // it uses OriginAmount.
            var leftAmount = shareAmount;
            var item = items.LastOrDefault(i =>
            {
                if (itemPromos.Any(t => t.Id == i.Id))
                {
                    if ((leftAmount > 0 && i.OriginAmount - hasPromoMaps.GetValueOrDefault(i.Id) > 0) ||
                        leftAmount < 0)
                    {
                        return i.OriginAmount - hasPromoMaps.GetValueOrDefault(i.Id) > leftAmount;
                    }
                }

                return false;

            });
            bool flag = false;
            if (item != null)
            {
                var promo = itemPromos.FirstOrDefault(a => a.Id == (item?.Id));
                if (promo != null)
                {
                    flag = true;
                    promo.PromoAmount += shareAmount;
                    shareAmount = 0;
                }
            }

            if (!flag && fixAmount)
            {
                ConsumptionLogic.LogError?.Invoke("服务费优惠分摊失败：剩余 " + shareAmount + " 无法分摊到任何服务费项，已清除该优惠明细", null);
                itemPromos.Clear();
            }
        }

        /// <summary>
        /// 当优惠不需要分摊，直接平均分摊到商品项上
        /// </summary>
        /// <param name="items"></param>
        /// <param name="value"></param>
        /// <param name="itemPromos"></param>
        /// <param name="hasPromoMaps"></param>
        /// <param name="itemNum"></param>
        internal static void NotShareDirectlyToItem(List<OrderItemData> items, decimal value, List<ItemPromoVModel> itemPromos, Dictionary<long, decimal> hasPromoMaps, decimal itemNum = 0)
        {
            // Adds a summary row for each set-meal header that lacks one, so already-present
            // headers are skipped and repeated calls add no duplicates. The header's PromoAmount
            // is the sum of existing rows for items gathered from its sub-item tree.
            var queryItems = items.Where(x => x.PackageFlag == OrderDishPackageFlag.Main);
            foreach (var mainItem in queryItems)
            {
                if (!itemPromos.Any(a => a.Id == mainItem.Id))
                {
                    var totalItems = new List<OrderItemData>();
                    OrderModel.GetItemAllSubItems(totalItems, mainItem, false, false);
                    var promos = itemPromos.Where(a => totalItems.Any(t => t.Id == a.Id));

                    var extraMainItemPromo = new ItemPromoVModel()
                    {
                        Id = mainItem.Id,
                        ItemId = mainItem.ItemId,
                        ItemType = mainItem.ItemType,
                        Num = itemNum > 0 ? itemNum : mainItem.ItemNum,
                        ParentId = mainItem.ParentItemId,
                        PromoAmount = promos.Sum(a => a.PromoAmount),
                        Name = mainItem.ItemName,
                        PromoValue = value,
                        ItemProperty = mainItem.DishProperty,
                        ItemAmount = mainItem.ItemOriginAmount - hasPromoMaps.GetValueOrDefault(mainItem.Id),
                    };
                    extraMainItemPromo.PromoValue = value;
                    itemPromos.Add(extraMainItemPromo);
                }
            }
        }

        /// <summary>
        /// 已经在互斥条件中排除了已经被优惠的菜品
        /// </summary>
        /// <param name="promoItemMaps"></param>
        /// <returns></returns>
        protected decimal HasDeductionNum(Dictionary<PromoBaseVModel, List<ItemPromoVModel>> promoItemMaps, OrderItemData item)
        {
            // Once Init has stored a state, the state's applied count for this item is returned
            // and promoItemMaps is ignored. Otherwise quantities are summed from the map; a null
            // or empty map gives 0.
            if (this.PromoState != null)
            {
                return this.PromoState.GetAppliedNum(item.Id);
            }

            var num = 0m;
            if (promoItemMaps != null && promoItemMaps.Count > 0)
            {
                foreach (var (promo, itemMap) in promoItemMaps)
                {
                    if (itemMap != null && itemMap.Count>0)
                    {
                        //"赠菜赠品限换购专属优惠",适用范围①-可用于所有优惠活动
                        if (promo is Coupon.GoodsCouponVModel && promo != this)
                        {
                            num += itemMap.Where(a => a.Id == item.Id).Sum(b => b.Num);
                        }
                        //【三方券】早餐券是一个菜品，其他都是整单 且扣减数量都为1
                        if (promo is Promos.PayPromo.BaseThridGroupCouponPayVModel thirdCouponPay && promo != this)
                        {
                            // A third-party group coupon payment contributes its quantities only
                            // when ThirdCouponType equals 2.
                            if(thirdCouponPay.PayData.ThirdCouponExtraVm.CouponInfo.ThirdCouponType ==2)
                            num += itemMap.Where(a => a.Id == item.Id).Sum(b => b.Num);
                        }
                    }
                }
            }
            return num;
        }
    }
}
