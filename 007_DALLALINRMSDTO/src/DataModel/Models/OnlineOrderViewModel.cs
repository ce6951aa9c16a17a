using System;


namespace DALLALIN.RMS.DTO.DataModel.Models
{
    /// <summary>
    /// A view model with no table mapping. It brings bill amounts and booking fields together for
    /// online orders, and it lives in a file named VipCreditApply.cs.
    /// </summary>
    public class OnlineOrderViewModel
    {
        #region 属性

        /// <summary>
        /// 订单主键
        /// </summary>
        public int OlOrderId { get; set; }

        /// <summary>
        /// 交易类型：3订单
        /// </summary>
        public int ContentType { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 外卖流水号
        /// </summary>
        public string OrderNum { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public int FansId { get; set; }

        /// <summary>
        /// 会员姓名
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 应收
        /// </summary>
        public decimal NeedPayAmount { get; set; }

        /// <summary>
        /// 来源平台0=接单员，1个微信小程序，2微信点菜，3ios，4android,5餐厅系统 6=后台
        /// </summary>
        public int OrderPlatform { get; set; }

        /// <summary>
        /// 来源:1门店 2:外卖平台 3：美团外卖 4：零售 5：CRM系统，6 其他,101:对接eleme订单
        /// </summary>
        public int OrderSource { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        public DateTime CancelTime { get; set; }

        /// <summary>
        /// 取消原因
        /// </summary>
        public int CancelReasonId { get; set; }

        /// <summary>
        /// 门店取消备注
        /// </summary>
        public string CancelRemark { get; set; }
                
        /// <summary>
        /// 创建机构
        /// </summary>
        public int CreatedOrg
        {
            get;
            set;
        }

        /// <summary>
        /// 提交时间
        /// </summary>
        public DateTime SubmitTime
        {
            get;
            set;
        }

        /// <summary>
        /// 进门店时间
        /// </summary>
        public DateTime ImportTime
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string UserRemark
        {
            get;
            set;
        }
        
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn
        {
            get;
            set;
        }
        
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifiedOn
        {
            get;
            set;
        }

        /// <summary>
        /// 消费总金额
        /// </summary>
        public decimal ConsumptionAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 折
        /// </summary>
        public decimal Discount
        {
            // A decimal here, but an int on TimeChargeOfferDetailsInfo.
            get;
            set;
        }

        /// <summary>
        /// 支付优惠
        /// </summary>
        public decimal DiscountAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 未折扣菜价
        /// </summary>
        public decimal DishOrgSaleAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 菜价折后
        /// </summary>
        public decimal DishSaleAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 补足低消
        /// </summary>
        public decimal FillMinimumCharge
        {
            get;
            set;
        }

        /// <summary>
        /// 手工切角金额
        /// </summary>
        public decimal ManualCutMoney
        {
            get;
            set;
        }

        /// <summary>
        /// 会员优惠
        /// </summary>
        public decimal MemberPreferentialAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 低消
        /// </summary>
        public decimal MinimumCharge
        {
            get;
            set;
        }

        /// <summary>
        /// 其他优惠
        /// </summary>
        public decimal OtherPreferentialAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 人次
        /// </summary>
        public int PeopleNum
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠总金额
        /// </summary>
        public decimal PreferentialAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal PresentAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 应退菜金额
        /// </summary>
        public decimal ReturnDishAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal ServiceFee
        {
            get;
            set;
        }

        /// <summary>
        /// 零头
        /// </summary>
        public decimal SmallAmount
        {
            get;
            set;
        }

         

        /// <summary>
        /// 补足低消来源
        /// </summary>
        public decimal SourceFillMinimumCharge
        {
            get;
            set;
        }
         

        /// <summary>
        /// 服务费来源
        /// </summary>
        public decimal SourceServiceFee
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal SpecialPreferentialAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 使用会员折扣：0=无，1=折扣
        /// </summary>
        public int UsedMemberDiscount
        {
            get;
            set;
        }
         

        /// <summary>
        /// 订桌ID
        /// </summary>
        public int BookId
        {
            // BookId through SalesmanId are booking fields. They stay at their default values when
            // the order has no booking.
            get;
            set;
        }

        /// <summary>
        /// 订桌顾客ID
        /// </summary>
        public int BookCustomerId
        {
            get;
            set;
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        public int OrderStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 预计到点时间
        /// </summary>
        public DateTime ExpectedArrivalTime
        {
            get;
            set;
        }

        /// <summary>
        /// 保留时间
        /// </summary>
        public DateTime HoldTime
        {
            get;
            set;
        }

        /// <summary>
        /// 营业时段ID
        /// </summary>
        public int BusinessTimespanId
        {
            get;
            set;
        }

        /// <summary>
        /// 订金
        /// </summary>
        public decimal Deposit
        {
            get;
            set;
        } 

        /// <summary>
        /// 已确认是否到店
        /// </summary>
        public int ConfirmedComing
        {
            get;
            set;
        }

        /// <summary>
        /// 业务员ID
        /// </summary>
        public int SalesmanId
        {
            get;
            set;
        }

        #endregion
    }
}
