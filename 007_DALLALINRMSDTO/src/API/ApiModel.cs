/*
 * Declares the property-bag types the API layer uses to carry menu, order, timer, package, reason,
 * booking, tea-fee, member, user and shop-setting data, several of them wrapping a list of a
 * nested item class. Behaviour beyond storage sits in a few members: ApiViewModel.XCopyFrom copies
 * same-named, same-typed properties by reflection into a derived instance,
 * ApiOrderTimingsViewModel sums its timers into day/hour/minute text, and each OrderTimer formats
 * its own start, end and elapsed time. ApiPrintGridViewModel's constructor starts text as an empty
 * string. The types share no state, and the only ordering need is that TimerList be assigned
 * before any timing text is read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System.Runtime.Serialization;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.DTO.API
{
    #region Base

    /// <summary>
    /// Base for view models that can be filled from any object by matching property names; in this
    /// file only ApiUserInfoViewModel derives from it.
    /// </summary>
    public abstract class ApiViewModel
    { 
        /// <summary>
        /// Copies into this instance rather than into a new one, then returns it cast to T. source
        /// must not be null, because source.GetType() is called on it straight away. For an
        /// ApiUserInfoViewModel filled from an object with an int UserId and a string LoginName,
        /// both values are copied; if that object's UserId were a string, as on
        /// ApiServerUserViewModel.ServerUser, UserId would be skipped and keep its current value.
        /// </summary>
        public virtual T XCopyFrom<T>(object source) where T : ApiViewModel, new()
        {
            // Reads the runtime type's public properties, so properties declared by the derived
            // class are included, not just those of ApiViewModel.
            var properties = GetType().GetProperties();
            Type sourceType = source.GetType();
 
            PropertyInfo sourceProperty;
            foreach (var property in properties)
            {
                // Matching is by exact property name only; a target property with no same-named
                // public property on the source is left unchanged.
                sourceProperty = sourceType.GetProperty(property.Name);
                // Types must be identical: an int is not copied into a long or an int?, and no
                // conversion is attempted. Read-only target properties are skipped instead of
                // causing an exception.
                if (sourceProperty != null && sourceProperty.PropertyType == property.PropertyType && property.CanWrite)
                {
                    // Assigns the source value itself, so a list or other reference-type property
                    // ends up shared between source and target rather than cloned.
                    property.SetValue(this, sourceProperty.GetValue(source, null), null);
                }
            }

            // Uses as, so the result is null when this instance is not a T, for example when T
            // names a sibling type.
            return this as T;
        }
    }

    #endregion

    /// <summary>
    /// One of the two classes here marked [Serializable]. Flags named Is… are ints, except
    /// IsModifyNum, which is a bool, so callers compare the int flags against numbers rather than
    /// treating them as booleans.
    /// </summary>
    [Serializable]
    public class ApiDishViewModel
    {
        public int DishId { get; set; }
        public int DishTypeId { get; set; }
        public string DishName { get; set; }
        public string DishName2 { get; set; }
        public string DishSerial { get; set; }
        public string DishSpell { get; set; }
        /// <summary>
        /// SalesOutType and SalesOutNum have the same names and types as on
        /// ApiOutDishViewModel.OutDish, so values can be moved between the two by name.
        /// </summary>
        public int SalesOutType { set; get; }
        public decimal SalesOutNum { get; set; }
        public int IsPackage { get; set; }
        public int IsConfirmWeight { get; set; }
        public int IsSpecialPrice { get; set; }
        public int IsPadSpecialPrice { get; set; }
        public int IsSpecial { get; set; }
        public int IsTemporary { get; set; }
        public int IsRandomPrice { get; set; }
        public int IsSingleOrder { get; set; }
        public bool IsModifyNum { get; set; }
        /// <summary>
        /// Stays null unless assigned; no constructor here creates an empty list. The same holds
        /// for every list property in these classes.
        /// </summary>
        public List<ApiDishPortionsViewModel> Portions { get; set; }
        public DateTime CreatedOn { get; set; }
        public int SortIndex { get; set; }
        /// <summary>
        /// 摘要
        /// </summary>
        public string DishSummary { get; set; }
    }

    /// <summary>
    /// Wraps one list of Reason items, each pairing an id with display text and an int flag.
    /// </summary>
    public class ApiReasonViewModel
    {
        [DataMember]
        public IList<Reason> ReasonList { get; set; }

        public class Reason
        {
            [DataMember]
            public int ReasonId { get; set; }
            [DataMember]
            public string ReasonText { get; set; }
            [DataMember]
            public int IsLostMaterial { get; set; }
        }
    }

    /// <summary>
    /// Member summary. Score and Discount are whole numbers here, while the discount fields on
    /// ApiOrderInfoViewModel.Dish are decimal.
    /// </summary>
    public class ApiMemberInfoViewModel
    {
        [DataMember]
        public string MemberName { get; set; }

        [DataMember]
        public string Mobile { get; set; }
        [DataMember]
        public string CardNumber { get; set; }
        [DataMember]
        public string LevelName { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        [DataMember]
        public int Score { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        [DataMember]
        public int Discount { get; set; }
    }

    public class ApiPrintGridViewModel
    {
        /// <summary>
        /// Starting text as empty means a freshly created item never carries a null text, even when
        /// only type and size are set; those two default to 0.
        /// </summary>
        public ApiPrintGridViewModel()
        {
            this.text = string.Empty;
        }

        public string text { get; set; }
        public int type { get; set; }
        public int size { get; set; }
    }

    /// <summary>
    /// Carries a list of OrderDishViewModel items; the list stays null until assigned.
    /// </summary>
    public class ApiOrderDishConfirmViewModel
    {
        [DataMember]
        public IList<OrderDishViewModel> DishInfoList { get; set; }
    }

    /// <summary>
    /// 下单菜品信息
    /// </summary>
    [Serializable]
    public class ApiOrderDishViewModelNew
    {
        /// <summary>
        /// 订单菜品ID
        /// </summary>
        public long OrderDishId { get; set; }
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int DishId { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long DiningOrderId { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal DishNum { get; set; }
        /// <summary>
        /// 菜品规格ID
        /// </summary>
        public int DishPortionsId { get; set; }
        /// <summary>
        /// 做法集合
        /// </summary>
        public string[] DishCooking { get; set; }
        /// <summary>
        /// 做法ID集合
        /// </summary>
        public int[] DishCookingId { get; set; }
        /// <summary>
        /// 做法数量
        /// </summary>
        public string[] DishCookingNum { get; set; }
        /// <summary>
        /// 总和后的加价
        /// </summary>
        public string[] CookingPriceGather { get; set; }
        /// <summary>
        /// 菜品价格
        /// </summary>
        public decimal DishPrice { get; set; }
        /// <summary>
        /// 所属菜品ID
        /// </summary>
        public long BelongOrderDishId { get; set; }
        /// <summary>
        /// 套餐菜ID
        /// </summary>
        public int PackageDishId { get; set; }
        /// <summary>
        /// 套餐替换菜ID 
        /// </summary>
        public int ReplacePackageDishId { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public int Discount { get; set; }
        /// <summary>
        /// 提成员工ID
        /// </summary>
        public int WaiterId { get; set; }
        /// <summary>
        /// 菜品属性
        /// </summary>
        public int DishProperty { get; set; }
        /// <summary>
        /// 茶位费类型
        /// </summary>
        public int TeaFeeType{get;set;}
        /// <summary>
        /// 是否外带
        /// </summary>
        public int IsTakeOut { get; set; }
        /// <summary>
        /// 厨房打印备注
        /// </summary>
        public int KitchenRemark { get; set; }

        /// <summary>
        /// 推送的网络订单菜品ID
        /// </summary>
        public int OnlineOrderDishId { get; set; }
        /// <summary>
        /// 推送的网络订单ID
        /// </summary>
        public int OnlineOrderId { get; set; }
    }

    public class ApiOrderInfoViewModel
    {
        public long DiningOrderId { get; set; }
        /// <summary>
        /// DoOrderTime, and AllTimeAmount below, are plain strings set by whoever fills the model;
        /// unlike ApiOrderTimingsViewModel.AllTimeAmount, nothing here computes them.
        /// </summary>
        public string DoOrderTime { get; set; }
        public decimal TableFee { get; set; }
        /// <summary>
        /// 订单序号
        /// </summary>
        public string SerialNumber { get; set; }
        public int PeopleNum { get; set; }
        public decimal OrderAmount { get; set; }
        /// <summary>
        /// 记时总费用
        /// </summary>
        public string AllTimeAmount { get; set; }
        public int Waiter { get; set; }
        public string WaiterName { get; set; }
        public int BusinessTimespanId { get; set; }
        public string BusinessTimespanName { get; set; }
        public IList<Dish> DishList { set; get; }
        /// <summary>
        /// CreatedBy is a string at order level but an int on each Dish, where the name is kept
        /// separately in CreatedByName.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// One dish line of an order, with its price, discounts, status and return details.
        /// </summary>
        public class Dish
        {
            [DataMember]
            public long OrderDishId { get; set; }
            [DataMember]
            public int DishId { get; set; }
            [DataMember]
            public string DishSerial { get; set; }
            [DataMember]
            public string DishName { get; set; }
            [DataMember]
            public string DishName2 { get; set; }
            [DataMember]
            public string BigImage { get; set; }
            [DataMember]
            public string MidImage { get; set; }
            [DataMember]
            public string SmallImage { get; set; }
            [DataMember]
            public long DiningOrderId { set; get; }
            [DataMember]
            public decimal DishNum { set; get; }
            [DataMember]
            public string DishPortions { set; get; }
            [DataMember]
            public int DishPortionsId { set; get; }
            /// <summary>
            /// Cooking choices come as a list of ApiDishCookingViewModel objects here, whereas
            /// ApiOrderDishViewModelNew carries them as separate string and int arrays.
            /// </summary>
            [DataMember]
            public IList<ApiDishCookingViewModel> DishCookingList { set; get; }
            [DataMember]
            public decimal CookingPrice { set; get; }
            [DataMember]
            public decimal DishPrice { set; get; }
            [DataMember]
            public int IsFreeDish { set; get; }
            [DataMember]
            public int IsConfirmWeight { set; get; }
            [DataMember]
            public long ReturnOrderDishId { set; get; }
            [DataMember]
            public int OrderDishStatus { set; get; }
            [DataMember]
            public string DishReturnReason { set; get; }
            [DataMember]
            public decimal DishReturnCount { set; get; }
            [DataMember]
            public string DishReminderDate { set; get; }
            /// <summary>
            /// BelongOrderDishId, PackageDishId and ReplacePackageDishId match
            /// ApiOrderDishViewModelNew in both name and type, but Discount below is decimal here
            /// and int there, so a type-checked copy by name would skip it.
            /// </summary>
            [DataMember]
            public long BelongOrderDishId { set; get; }
            //套餐菜ID
            [DataMember]
            public int PackageDishId { set; get; }
            //套餐可替换菜ID
            [DataMember]
            public int ReplacePackageDishId { set; get; }
            //折扣点
            [DataMember]
            public decimal Discount { set; get; }
            /// <summary>
            /// 会员折扣点
            /// </summary>
            [DataMember]
            public decimal MemberDiscount { set; get; }
            /// <summary>
            /// 平日折扣点
            /// </summary>
            [DataMember]
            public decimal NormalDiscount { set; get; }
            [DataMember]
            public int IsDoneOrder { set; get; }
            [DataMember]
            public decimal Amount { set; get; }
            [DataMember]
            public decimal DishPriceOrg { set; get; }
            [DataMember]
            public int Waiter { set; get; }
            [DataMember]
            public string WaiterName { set; get; }
            [DataMember]
            public int CreatedBy { set; get; }
            [DataMember]
            public string CreatedByName { set; get; }
            //菜品属性（特价[1]/套餐[2]/普通[0]）
            [DataMember]
            public int DishProperty { set; get; }
            [DataMember]
            public string OrderDate { set; get; }

            [DataMember]
            public int IsTemporary { set; get; }

            [DataMember]
            public int IsRandomPrice { set; get; }

            /// <summary>
            /// IsTakeOut, PriceType and KitchenRemark lack the [DataMember] attribute that the
            /// other Dish properties carry.
            /// </summary>
            public int IsTakeOut { get; set; }

            public int PriceType { get; set; }
            [DataMember]
            public int TeaFeeType { get; set; }

            /// <summary>
            /// KitchenRemark is a string here but an int on ApiOrderDishViewModelNew, so the two
            /// cannot be copied across by name and type.
            /// </summary>
            public string KitchenRemark { get; set; }
        }
    }


    /// <summary>
    /// Holds an order's timer periods and exposes their combined running time as text.
    /// </summary>
    public class ApiOrderTimingsViewModel
    {
        /// <summary>
        /// Recomputed on every read, with nothing cached. TimerList must be non-null because its
        /// Count is read first; an empty list yields an empty string.
        /// </summary>
        [DataMember]
        public string AllTimeAmount
        {
            get
            {
                string strPrice = string.Empty;
                if (TimerList.Count > 0)
                {
                    // Starts at zero and accumulates the elapsed time of each accepted timer.
                    TimeSpan allTimeSpan = new TimeSpan();
                    foreach (var item in TimerList)
                    {
                        // A timer whose end is before its begin, such as one with a begin set and
                        // an end still at DateTime.MinValue, adds nothing. IsStop is not
                        // consulted; only the two DateTimes decide.
                        if (item.TheEndTime >= item.TheBeginTime)
                        {
                            // Turning each DateTime's ticks into a TimeSpan lets the difference be
                            // taken as a span; Duration() makes it non-negative, which, given the
                            // check above, equals end minus begin.
                            TimeSpan beginTimeSpan = new TimeSpan(item.TheBeginTime.Ticks);
                            TimeSpan endTimeSpan = new TimeSpan(item.TheEndTime.Ticks);

                            //减得到一个时间差
                            TimeSpan timeSpan = beginTimeSpan.Subtract(endTimeSpan).Duration();
                            allTimeSpan = allTimeSpan.Add(timeSpan);
                        }
                    }

                    // Each unit is printed once the total reaches it, using the component rather
                    // than the total: 1 day 2 hours 5 minutes gives "1天2时5分", exactly 24 hours
                    // gives "1天0时0分", and 26 hours gives "1天2时0分". Seconds never appear.
                    if (allTimeSpan.TotalDays >= 1)
                        strPrice = strPrice + allTimeSpan.Days.ToString() + "天";
                    if (allTimeSpan.TotalHours >= 1)
                        strPrice = strPrice + allTimeSpan.Hours.ToString() + "时";
                    // Below one minute in total, including when every timer was skipped, the text
                    // is "0分", so a non-empty list never yields an empty string.
                    if (allTimeSpan.TotalMinutes >= 1)
                        strPrice = strPrice + allTimeSpan.Minutes.ToString() + "分";
                    else
                        strPrice += "0分";
                }

                return strPrice;
            }

        }
        [DataMember]
        public List<OrderTimer> TimerList { get; set; }

        /// <summary>
        /// One timer period. TheBeginTime and TheEndTime hold the values, and the string properties
        /// are derived from them on every read.
        /// </summary>
        public class OrderTimer
        {
            [DataMember]
            public long DiningOrderTimerId { get; set; }
            [DataMember]
            public int IsStop { get; set; }
            /// <summary>
            /// Read-only text form of TheBeginTime, produced by TryConvertUtil.LongTime; an unset
            /// value (DateTime.MinValue) gives an empty string instead.
            /// </summary>
            [DataMember]
            public string BeginTime
            {
                get
                {
                    if (TheBeginTime > DateTime.MinValue)
                    {
                        return TryConvertUtil.LongTime(TheBeginTime);
                    }

                    return string.Empty;
                }
            }
            public DateTime TheBeginTime { get; set; }
            /// <summary>
            /// Follows the same rule for TheEndTime, so a timer with no end recorded shows an empty
            /// EndTime.
            /// </summary>
            [DataMember]
            public string EndTime
            {
                get
                {
                    if (TheEndTime > DateTime.MinValue)
                    {
                        return TryConvertUtil.LongTime(TheEndTime);
                    }

                    return string.Empty;
                }
            }
            public DateTime TheEndTime { get; set; }

            /// <summary>
            /// Elapsed time of this timer alone, in the same day/hour/minute form as AllTimeAmount:
            /// begin 10:00 and end 11:30 on the same day give "1时30分", and a 40-second span gives
            /// "0分".
            /// </summary>
            [DataMember]
            public string TimeAmount
            {
                get
                {
                    string strPrice = string.Empty;

                    // If the end is before the begin, for example an end left at
                    // DateTime.MinValue, the result is an empty string, whereas the list total
                    // would still print "0分" for that timer list.
                    if (TheEndTime >= TheBeginTime)
                    {
                        TimeSpan beginTimeSpan = new TimeSpan(TheBeginTime.Ticks);
                        TimeSpan endTimeSpan = new TimeSpan(TheEndTime.Ticks);

                        //减得到一个时间差
                        TimeSpan timeSpan = beginTimeSpan.Subtract(endTimeSpan).Duration();
                        if (timeSpan.TotalDays >= 1)
                            strPrice = strPrice + timeSpan.Days.ToString() + "天";
                        if (timeSpan.TotalHours >= 1)
                            strPrice = strPrice + timeSpan.Hours.ToString() + "时";
                        if (timeSpan.TotalMinutes >= 1)
                            strPrice = strPrice + timeSpan.Minutes.ToString() + "分";
                        else
                            strPrice += "0分";

                    }

                    return strPrice;
                }
            }
        }
    }

    /// <summary>
    /// Wraps a list of dishes with their sold-out type and amount, keyed by DishId.
    /// </summary>
    public class ApiOutDishViewModel
    {
        [DataMember]
        public IList<OutDish> OutDishList { set; get; }

        public class OutDish
        {
            [DataMember]
            public int DishId { get; set; }
            [DataMember]
            public string DishName { get; set; }
            [DataMember]
            public string DishName2 { get; set; }
            [DataMember]
            public string DishSerial { get; set; }
            [DataMember]
            public int SalesOutType { get; set; }
            [DataMember]
            public decimal SalesOutNum { get; set; }
        }
    }

    public class ApiPackageDishInfoViewModel
    {
        [DataMember]
        public int PackageDishId { get; set; }

        [DataMember]
        public string DishSerial { get; set; }

        [DataMember]
        public string DishName { get; set; }

        [DataMember]
        public string DishName2 { get; set; }

        [DataMember]
        public int DishTypeId { get; set; }

        [DataMember]
        public int ParentDishTypeId { get; set; }

        [DataMember]
        public string BigImage { get; set; }

        [DataMember]
        public string MidImage { get; set; }

        [DataMember]
        public string SmallImage { get; set; }

        [DataMember]
        public int DishId { get; set; }

        [DataMember]
        public decimal DishNum { get; set; }

        [DataMember]
        public string DishPortions { get; set; }

        /// <summary>
        /// Named DishPortionId, without the s used by DishPortionsId on the order models, so a
        /// by-name copy such as XCopyFrom would not pair them.
        /// </summary>
        [DataMember]
        public int DishPortionId { get; set; }

        [DataMember]
        public decimal DishPrice { get; set; }

        [DataMember]
        public decimal ChangePrice { get; set; }

        [DataMember]
        public int IsReplaceDish { get; set; }

        [DataMember]
        public int IsSaleOut { get; set; }

        [DataMember]
        public int IsConfirmWeight { get; set; }

        /// <summary>
        /// IsMust exists only on the package entry; ReplacePackageDishInfo repeats most of the
        /// other fields but not this one.
        /// </summary>
        [DataMember]
        public int IsMust { get; set; }

        /// <summary>
        /// Alternatives for this package entry, each with its own price, ChangePrice and sold-out
        /// flag.
        /// </summary>
        [DataMember]
        public IList<ReplacePackageDishInfo> ReplaceDishInfo { get; set; }

        public class ReplacePackageDishInfo
        {
            [DataMember]
            public int PackageDishId { get; set; }

            [DataMember]
            public string DishSerial { get; set; }

            [DataMember]
            public string DishName { get; set; }

            [DataMember]
            public string DishName2 { get; set; }

            [DataMember]
            public int DishTypeId { get; set; }

            [DataMember]
            public int ParentDishTypeId { get; set; }

            [DataMember]
            public int DishId { get; set; }

            [DataMember]
            public decimal DishNum { get; set; }

            [DataMember]
            public string DishPortions { get; set; }

            [DataMember]
            public int DishPortionId { get; set; }

            [DataMember]
            public decimal DishPrice { get; set; }

            [DataMember]
            public decimal ChangePrice { get; set; }

            [DataMember]
            public int IsReplaceDish { get; set; }

            [DataMember]
            public string BigImage { get; set; }

            [DataMember]
            public string MidImage { get; set; }

            [DataMember]
            public string SmallImage { get; set; }

            [DataMember]
            public int IsSaleOut { get; set; }

            [DataMember]
            public int IsConfirmWeight { get; set; }
        }
    }


    public class ApiReturnDishReasonViewModel
    {
        [DataMember]
        public IList<DishReturnReson> DishReturnResonList { set; get; }
        public class DishReturnReson
        {
            [DataMember]
            public int DishReturnReasonId { set; get; }
            [DataMember]
            public string Reason { set; get; }
        }
    }

    public class ApiServerUserViewModel
    {
        [DataMember]
        public IList<ServerUser> ServerUsers { set; get; }

        public class ServerUser
        {
            /// <summary>
            /// UserId is a string here but an int on ApiUserInfoViewModel, so XCopyFrom from a
            /// ServerUser into ApiUserInfoViewModel copies LoginName only.
            /// </summary>
            [DataMember]
            public string UserId { get; set; }
            [DataMember]
            public string LoginName { get; set; }
        }
    }

    /// <summary>
    /// Shop-level settings sent to the client, mostly int flags, strings and id lists, with no
    /// defaults set in code.
    /// </summary>
    public class ApiShopConfigInfoViewModel
    {
        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImageUrlFix { get; set; }

        /// <summary>
        /// 服务员录入方式（0：录入员工编号；1：录入登录名；2：录入手机号）
        /// </summary>
        public int InputWaiterType { get; set; }

        /// <summary>
        /// 是否开启计时
        /// </summary>
        public int EnableTimerCharge { get; set; }


        public int KitTablePrintType { get; set; }
        /// <summary>
        /// 区分pad下单菜品和手机下单菜
        /// </summary>
        public int RandomPriceDishConfirm { get; set; }
        /// <summary>
        /// web api端口
        /// </summary>
        public int WebApiPort { get; set; }

        /// <summary>
        /// An int flag held separately from the decimal MaxSpecialNumPerTable below; nothing in
        /// this class links the two values.
        /// </summary>
        public int IsMaxSpecialNumPerTable { get; set; }

        public int IsFetchWineValidSms { get; set; }

        public decimal MaxSpecialNumPerTable { get; set; }

        /// <summary>
        /// 是否使用赠菜原因
        /// </summary>
        public Dictionary<ReasonType, int> ReasonConfig { get; set; }

        /// <summary>
        /// pad点菜相同菜相同做法相加，1：是；0：否；
        /// </summary>
        public int OrderDishAddUp { get; set; }
        /// <summary>
        /// 是否启用份量
        /// </summary>
        public int EnabledDishSmallAmount { get; set; }
        /// <summary>
        /// 换份类型 0：同价换份 1：不包含底料 2：自由换份
        /// </summary>
        public int DishSmallAmountType { get; set; }
        /// <summary>
        /// 点菜模式
        /// </summary>
        public int PadOrderDishType { get; set; }
        /// <summary>
        /// 自助点菜使用台位
        /// </summary>
        public int SelfHelpTableId { get; set; }
        /// <summary>
        /// 绑定台位
        /// </summary>
        public IList<int> BindTableIds { get; set; }
        /// <summary>
        /// 绑定点菜分类
        /// </summary>
        public IList<int> BindDishTypeIds { get; set; }
        /// <summary>
        /// 自助点菜开台
        /// </summary>
        public int SelfHelpAutoOpenTable { get; set; }
        public int VerifyOrderDish { get; set; }
        /// <summary>
        /// 终端机名称
        /// </summary>
        public string TerminalName { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string ShopName { get; set; }

        /// <summary>
        /// 币种符号
        /// </summary>
        public string AmountSymbol { get; set; }

        public string MposLogo { get; set; }

        /// <summary>
        /// 银行卡相关配置
        /// </summary>
        public IBoxConfig IBoxConfig { get; set; }

        /// <summary>
        /// 开启拉卡拉扫码交易
        /// </summary>
        public bool EnabledLakalaScanPay { get; set; }

        /// <summary>
        /// 会员卡掩码配置
        /// </summary>
        public string MagcardMaskNumber { get; set; }

        /// <summary>
        /// 小吃结账弹窗
        /// </summary>
        public bool SnackPopTableNumber { get; set; }

        /// <summary>
        /// oem 平板商标信息
        /// </summary>
        public AgencyOemPadInfo UserOemInfo { get; set; }

        /// <summary>
        /// 提醒等待语
        /// </summary>
        public string WaitCallUpDescption { get; set; }

        /// <summary>
        /// 等叫语
        /// </summary>
        public string TakeCalledDescption { get; set; }

        public int CookingNotUseCanRateDiscount { get; set; }

        /// <summary>
        /// 做法必选
        /// </summary>
        public bool EnableDishCookingMustChoice { get; set; }

        /// <summary>
        /// 预订保留时间（分钟）
        /// </summary>
        public int BookReserveMunites { get; set; }

        /// <summary>
        /// 预约单支付成功后自动结帐
        /// </summary>
        public bool AutoSettleAfterPay { get; set; }

        /// <summary>
        /// 开台启用人数
        /// </summary>
        public bool EnableOpenTableBanquetNum { get; set; }

        /// <summary>
        /// 只有第一个台位可加菜
        /// </summary>
        public int IsBookOnlyFirstTableAddDish { get; set; }

        /// <summary>
        /// 开台服务员必录
        /// </summary>
        public bool WaiterRequiredOpenTable { get; set; }
    }

    /// <summary>
    /// 银行卡相关配置
    /// </summary>
    public class IBoxConfig
    {
        public string IBoxApiKey { get; set; }

        public string IBoxAppCode { get; set; }

        public string IboxMd5Salt { get; set; }
    }

    public class ApiShopInfoViewModel
    {
        [DataMember]
        public string ShopId { get; set; }

        [DataMember]
        public string ShopName { get; set; }

        [DataMember]
        public IList<ApiBackgroundImageViewModel> ShopImageList { get; set; }
        [DataMember]
        public int VersionType { get; set; }
        [DataMember]
        public int LicenseDays { get; set; }
        [DataMember]
        public string LicenseInfo { get; set; }
    }


    #region MyRegion

    /// <summary>
    /// Differs from ApiTableBookingViewModel only by IsOnlineOrder on each booking. The two nested
    /// Booking classes are separate types, so one list cannot be assigned to the other without
    /// copying.
    /// </summary>
    public class ApiTableBookingsViewModel
    {
        [DataMember]
        public IList<Booking> BookingList { set; get; }
        public class Booking
        {
            [DataMember]
            public string BookOrderId { set; get; }

            [DataMember]
            public string BookOrderSerial { set; get; }

            [DataMember]
            public string CustomerName { set; get; }

            [DataMember]
            public string CustomerPhone { set; get; }

            [DataMember]
            public string ArrivedTime { set; get; }

            [DataMember]
            public string CancelTime { set; get; }

            [DataMember]
            public int IsOnlineOrder { set; get; }
        }
    }

    public class ApiTableBookingViewModel
    {
        [DataMember]
        public IList<Booking> BookingList { set; get; }
        public class Booking
        {
            [DataMember]
            public string BookOrderId { set; get; }

            [DataMember]
            public string BookOrderSerial { set; get; }

            [DataMember]
            public string CustomerName { set; get; }

            [DataMember]
            public string CustomerPhone { set; get; }

            [DataMember]
            public string ArrivedTime { set; get; }
            [DataMember]
            public string CancelTime { set; get; }

        }
    }
    #endregion

    /// <summary>
    /// Wraps a list of tea-fee options, each tied to a dish and portion with a last price and an
    /// int default flag.
    /// </summary>
    public class ApiTeaFeeViewModel
    {
        [DataMember]
        public IList<TeaFee> TeaFeeList { set; get; }
        public class TeaFee
        {
            [DataMember]
            public int TeaFeeId { set; get; }
            [DataMember]
            public int DishId { set; get; }
            [DataMember]
            public string DishName { set; get; }
            [DataMember]
            public int DishPortionsId { set; get; }
            [DataMember]
            public string DishPortions { set; get; }
            [DataMember]
            public decimal LastPrice { set; get; }
            [DataMember]
            public int IsDefault { set; get; }
            /// <summary>
            /// Shares its name and int type with TeaFeeType on the order dish models, so the value
            /// can be carried over directly.
            /// </summary>
            [DataMember]
            public int TeaFeeType { get; set; }
        }
    }
    //绑定桌台参数类，自动点菜未完成时带出-
    public class ApiTerminalBindModel:BaseModel
    {
        /// <summary>
        ///  终端机id
        /// </summary>
        public int TerminalId {get;set;}
    }

    #region 服务端

    /// <summary>
    /// Its two properties are the only ones XCopyFrom fills when called on it: new
    /// ApiUserInfoViewModel().XCopyFrom&lt;ApiUserInfoViewModel&gt;(src) returns that same instance
    /// with UserId and LoginName taken from src where the types match.
    /// </summary>
    public class ApiUserInfoViewModel : ApiViewModel
    {
        public int UserId { get; set; }
        public string LoginName { get; set; }
    }

    #endregion

}
