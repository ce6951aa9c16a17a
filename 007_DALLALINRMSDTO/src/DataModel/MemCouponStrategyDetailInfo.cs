using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 会员优惠券策略明细表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "mem_coupon_strategy_detail")]
    public class MemCouponStrategyDetailInfo : Model
    {
        /// <summary>
        /// 优惠券策略详细表ID
        /// </summary>
        [TableMapping(FieldName = "coupon_strategy_detail_id", PrimaryKey = true)]
        public int CouponStrategyDetailId { get; set; }

        /// <summary>
        /// 优惠券策略ID
        /// </summary>
        [TableMapping(FieldName = "coupon_strategy_id")]
        public int CouponStrategyId { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
        [TableMapping(FieldName = "item_id")]
        public int ItemId { get; set; }

        /// <summary>
        /// 规格ID
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public int UnitId { get; set; }

        /// <summary>
        /// 折扣百分比
        /// </summary>
        [TableMapping(FieldName = "discount_rate")]
        public int DiscountRate { get; set; }

        /// <summary>
        /// 会员特价/指定折扣值
        /// </summary>
        [TableMapping(FieldName = "member_price")]
        public decimal MemberPrice { get; set; }

        /// <summary>
        /// 会员专享价
        /// </summary>
        [TableMapping(FieldName = "apply_member_type")]
        public int ApplyMemberType { get; set; }

        /// <summary>
        /// 价格1
        /// </summary>
        [TableMapping(FieldName = "room_price_1")]
        public decimal RoomPrice1 { get; set; }

        /// <summary>
        /// 价格2
        /// </summary>
        [TableMapping(FieldName = "room_price_2")]
        public decimal RoomPrice2 { get; set; }

        /// <summary>
        /// 创建人部门ID
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>		
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>		
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态（1-可用；0-禁用）
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 同步状态{0：未同步；1：已同步}
        /// </summary>	
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
    }
}
