/*
 * Represents one row of the cross_mer_consumption_member table, linking a consumption to a member,
 * card and merchant code. Its key and ConsumptionId are int, unlike the long consumption ids in
 * the other models here.
 */
using Evt.Framework.Common;
using System;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 跨商消费会员记录表 数据对象模型
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "cross_mer_consumption_member")]
    public class CrossMerConsumptionMemberInfo : Model
    {
        #region Public Properties

        [TableMapping(FieldName = "cross_mer_consumption_member_id", PrimaryKey = true)]
        public int CrossMerConsumptionMemberId { get; set; }

        [TableMapping(FieldName = "consumption_id")]
        public int ConsumptionId { get; set; }

        /// <summary>
        /// MemberId and CardId are strings here, while the pay log model keeps its member and card
        /// ids as int, so values need converting when moved between them.
        /// </summary>
        [TableMapping(FieldName = "member_id")]
        public string MemberId { get; set; }

        [TableMapping(FieldName = "card_id")]
        public string CardId { get; set; }

        /// <summary>
        /// 商家编码
        /// </summary>
        [TableMapping(FieldName = "merchant_code")]
        public string MerchantCode { get; set; }

        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        #endregion

    }
}
