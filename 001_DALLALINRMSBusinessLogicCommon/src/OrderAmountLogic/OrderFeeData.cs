using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using System;
using System.Collections.Generic;
using Mapster;
using MessagePack;
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 订单费用数据
    /// </summary>
    [Mapster.GenerateMapper]
    public class OrderFeeData : IOrderItem
    {
        /// <summary>
        /// 服务费用Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 品牌Id
        /// </summary>
        public long BrandId { get; set; }

        /// <summary>
        /// 门店Id
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        public string ShopCode { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string ShopName { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 消费Id
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 消费单号
        /// </summary>
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        /// 费用方案Id
        /// </summary>
        public long FeeConfigId { get; set; }

        /// <summary>
        /// 费用类型
        /// </summary>
        public OrderFeeType FeeType { get; set; }

        /// <summary>
        /// 费用类型名称
        /// </summary>
        public string FeeTypeName { get; set; }

        /// <summary>
        /// 费用方案规则
        /// </summary>
        public string? FeeRule { get; set; }

        /// <summary>
        /// 是否改价(1-是 0-否)
        /// </summary>
        public int IsChangedAmount { get; set; }

        /// <summary>
        /// 改价员工Id
        /// </summary>
        public long ChangeAmountStaffId { get; set; }

        /// <summary>
        /// 改价员工名称
        /// </summary>
        public string ChangeAmountStaffName { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public decimal OriginAmount { get; set; }

        /// <summary>
        /// 服务时间记录
        /// </summary>
        public string? TimeFeeExtra { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal PromoAmount { get; set; }

        /// <summary>
        /// 实际服务费金额
        /// </summary>
        public decimal ActualAmount { get; set; }

        /// <summary>
        /// 内部使用 优惠金额
        /// </summary>
        public decimal TotalPromoAmount { get; set; }

        /// <summary>
        /// 收入金额
        /// </summary>
        public decimal IncomeAmount { get; set; }

        /// <summary>
        /// 优惠记录
        /// </summary>
        public string PromoExtra { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// 支付优惠
        /// </summary>
        public decimal PayPromoAmount { get; set; }

        /// <summary>
        /// 业务额外数据
        /// </summary>
        public string? BizExtra { get; set; }

        /// <summary>
        /// 打印次数
        /// </summary>
        public int PrintCount { get; set; }

        /// <summary>
        /// 是否退了备料金
        /// </summary>
        public int IsPrepareAmountRefund { get; set; }

        /// <summary>
        /// 创建人Id
        /// </summary>
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建人名称
        /// </summary>
        public string CreatedName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 是否测试数据
        /// </summary>
        public int IsTest { get; set; }

        /// <summary>
        /// 收银优惠金额
        /// </summary>
        public decimal OtherIncomePromoAmount { get; set; }

        /// <summary>
        /// 获取总优惠金额
        /// </summary>
        /// <returns></returns>
        public decimal GetItemTotalPromoAmount()
        {
            // Sum of the three promo parts; TotalPromoAmount is not included. For example, promo 5
            // + pay promo 2 + other income promo 1 gives 8.
            return PromoAmount + PayPromoAmount + OtherIncomePromoAmount;
        }

        /// <summary>
        /// 服务费类型
        /// </summary>
        public ServiceFeePlanType ServiceFeeType { get; set; }

        /// <summary>
        /// 是否参与整单优惠（服务费方案允许整单折扣）
        /// </summary>
        [JsonIgnore]
        [IgnoreMember, CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsDiscountFee => FeeRuleVm?.ServiceFeePlan.AllowOrderDiscount == 1;

        /// <summary>
        /// Cache for BizExtra; cleared by RefreshBizExtra.
        /// </summary>
        private OrderFeeBizExtraVModel? _bizExtraVm;

        /// <summary>
        /// 业务额外数据
        /// </summary>
        [JsonIgnore]
        [IgnoreMember, CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public OrderFeeBizExtraVModel BizExtraVm
        {
            get
            {
                // Parses only when nothing is cached and BizExtra has text.
                if (_bizExtraVm == null && !string.IsNullOrWhiteSpace(this.BizExtra))
                {
                    _bizExtraVm =
                        this.BizExtra.Deserialize<OrderFeeBizExtraVModel>();
                }
                // Falls back to an empty model, so the property is never null.
                _bizExtraVm ??= new OrderFeeBizExtraVModel();
                return _bizExtraVm;
            }
        }

        /// <summary>
        /// 刷新业务额外数据
        /// </summary>
        /// <param name="model"></param>
        public void RefreshBizExtra(OrderFeeBizExtraVModel model)
        {
            // Serializes the model, then clears the cache so the next read re-parses the stored
            // text.
            this.BizExtra = model.Serialize();
            _bizExtraVm = null;
        }

        /// <summary>
        /// 服务费优惠列表
        /// </summary>
        private List<ItemPromoExtraVModel> _promoExtraVmt;

        /// <summary>
        /// 优惠记录
        /// </summary>
        [JsonIgnore]
        [IgnoreMember, CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<ItemPromoExtraVModel> PromoExtraVm
        {
            // Returns the cached list itself. Adding or removing items changes the in-memory view
            // only, until RefreshPromoExtra writes it back to PromoExtra.
            get
            {
                if (_promoExtraVmt == null)
                {
                    if (!string.IsNullOrWhiteSpace(this.PromoExtra))
                    {
                        _promoExtraVmt =
                            this.PromoExtra.Deserialize<List<ItemPromoExtraVModel>>();
                    }

                    // Blank PromoExtra or a null parse yields an empty list, so callers can
                    // iterate without a null check.
                    _promoExtraVmt ??= new List<ItemPromoExtraVModel>();
                }

                return _promoExtraVmt;
            }
        }
        /// <summary>
        /// The list is serialized into PromoExtra and the cache is cleared; the next read builds a
        /// new list from the stored text.
        /// </summary>
        public void RefreshPromoExtra(List<ItemPromoExtraVModel> model)
        {
            this.PromoExtra = model.Serialize();
            _promoExtraVmt = null;
        }

        /// <summary>
        /// This field has no MessagePack IgnoreMember attribute, unlike the other views. The source
        /// of truth is still TimeFeeExtra.
        /// </summary>
        private ServiceTimeRecord serviceTimeRecord;

        /// <summary>
        /// 服务时间记录
        /// </summary>
        [JsonIgnore]
        [CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public ServiceTimeRecord ServiceTimeRecord
        {
            get
            {
                if (serviceTimeRecord == null && !string.IsNullOrWhiteSpace(this.TimeFeeExtra))
                {
                    // Parsed with Newtonsoft directly, while RefreshServiceTimeRecordExtra writes
                    // through the Serialize extension. Both must agree on format for a round trip.
                    serviceTimeRecord = JsonConvert.DeserializeObject<ServiceTimeRecord>(this.TimeFeeExtra);
                }
                // Blank TimeFeeExtra yields a fresh record whose BeginTime and EndTime are default
                // DateTime values.
                serviceTimeRecord ??= new ServiceTimeRecord();
                return serviceTimeRecord;
            }
        }

        /// <summary>
        /// Stores the record as text and drops the cache, so the next read re-parses it.
        /// </summary>
        public void RefreshServiceTimeRecordExtra(ServiceTimeRecord model)
        {
            this.TimeFeeExtra = model.Serialize();
            serviceTimeRecord = null;
        }

        private ServiceFeePlanVModel feeRuleVm;
        /// <summary>
        /// 服务费方案规则
        /// </summary>
        [JsonIgnore]
        [CompareIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public ServiceFeePlanVModel FeeRuleVm
        {
            // Parsed only for service-fee rows; for any other FeeType this returns null.
            get
            {
                // A null result is not cached, so a null parse is retried on every read. A
                // non-null result is cached with no reset method, so later FeeRule changes are not
                // seen.
                if (feeRuleVm == null && FeeType == OrderFeeType.ServiceFee)
                {
                    feeRuleVm = FeeRule.Deserialize<ServiceFeePlanVModel>();
                }
                return feeRuleVm;
            }
        }
    }

    /// <summary>
    /// 服务费规则
    /// </summary>
    public class DepositRuleVModel
    {
        /// <summary>
        /// 类型 1按固定人数进行收取  2.按就餐人数进行收取
        /// </summary>
        public int DepositType { get; set; }

        /// <summary>
        /// 服务费金额
        /// </summary>
        public decimal DepositAmount { get; set; }
    }

    /// <summary>
    /// 服务时间工具
    /// </summary>
    public class ServiceTimeRecord
    {
        /// <summary>
        /// 进场时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 离场时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 停止服务时间点（暂停时间的描述）
        /// </summary>
        public List<DateTimeRange> StopTimes { get; set; }

        /// <summary>
        /// 实际自动开始时间
        /// </summary>
        public string AutoStartTime { get; set; }

        /// <summary>
        /// 停止服务时间（分钟）
        /// </summary>
        public int StopDuration { get; set; }

        /// <summary>
        /// 服务费金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 服务费时间状态
        /// </summary>
        public ServiceFeeTimeStatus Status { get; set; }

        /// <summary>
        /// 收费状态流水（记录用于 UI）
        /// </summary>
        public List<ServiceTimeChargeFlow> ServiceTimeChargeFlows { get; set; } = new List<ServiceTimeChargeFlow>();
    }

    /// <summary>
    /// 服务时间收费状态流水
    /// </summary>
    public class ServiceTimeChargeFlow
    {
        /// <summary>
        /// 时间区间
        /// </summary>
        public TimeRange TimeRange { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public List<string> Desciptions { get; set; }


        /// <summary>
        ///  是否加收超时费
        /// </summary>
        public bool IsAddCharge { get; set; }
    }

    /// <summary>
    /// Time window with pause ranges and an amount. StopTime starts as an empty list, so appending
    /// needs no null check.
    /// </summary>
    public class ServiceFeeTimeRange
    {
        /// <summary>
        /// 进场时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 离场时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 服务费金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 停止服务时间点（暂停时间的描述）
        /// </summary>
        public List<DateTimeRange> StopTime { get; set; } = new();

        /// <summary>
        /// 时长（秒）
        /// </summary>
        public double Duration => (EndTime - BeginTime).TotalSeconds;
    }
}
