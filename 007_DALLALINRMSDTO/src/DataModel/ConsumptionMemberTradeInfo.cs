/*
 * Describes one row of the consumption_member_trade table as a plain object. The class-level
 * TableMapping names the table, and each property is tied to one column by its own TableMapping,
 * with consumption_member_trade_id as primary key. A row links a consumption, a member card and a
 * payment through consumption_id, member_card_id and consumption_payment_id. It records score and
 * money increases next to the remaining score and money. The member's number, phone, name, card
 * number, card type name and coupon name are stored as text. The class holds no logic of its own;
 * callers fill and read these properties.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// RMS_MAIN_TABLE repeats the table name given in TableMapping, so a rename must change both
    /// strings, or code using the constant will point at a different table than the mapping does.
    /// The key and the consumption and payment ids are Int64, while MemberCardId is int. No
    /// defaults are assigned, so unset decimals read as 0, unset strings as null and an unset
    /// CreatedOn as DateTime.MinValue.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_member_trade")]
    public class ConsumptionMemberTradeInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "consumption_member_trade";


        /// <summary>
        /// consumption_member_trade_id
        /// </summary>		
        [TableMapping(FieldName = "consumption_member_trade_id", PrimaryKey = true)]
        public Int64 ConsumptionMemberTradeId { get; set; }

        /// <summary>
        /// consumption_id
        /// </summary>		
        [TableMapping(FieldName = "consumption_id")]
        public Int64 ConsumptionId { get; set; }

        /// <summary>
        /// member_card_id
        /// </summary>		
        [TableMapping(FieldName = "member_card_id")]
        public int MemberCardId { get; set; }

        /// <summary>
        /// member_number
        /// </summary>		
        [TableMapping(FieldName = "member_number")]
        public string MemberNumber { get; set; }

        /// <summary>
        /// member_phone
        /// </summary>		
        [TableMapping(FieldName = "member_phone")]
        public string MemberPhone { get; set; }

        /// <summary>
        /// member_name
        /// </summary>		
        [TableMapping(FieldName = "member_name")]
        public string MemberName { get; set; }

        /// <summary>
        /// card_type_name
        /// </summary>		
        [TableMapping(FieldName = "card_type_name")]
        public string CardTypeName { get; set; }

        /// <summary>
        /// score_increase
        /// </summary>		
        [TableMapping(FieldName = "score_increase")]
        public decimal ScoreIncrease { get; set; }

        /// <summary>
        /// score_remain
        /// </summary>		
        [TableMapping(FieldName = "score_remain")]
        public decimal ScoreRemain { get; set; }

        /// <summary>
        /// money_increase
        /// </summary>		
        [TableMapping(FieldName = "money_increase")]
        public decimal MoneyIncrease { get; set; }

        /// <summary>
        /// money_remain
        /// </summary>		
        [TableMapping(FieldName = "money_remain")]
        public decimal MoneyRemain { get; set; }

        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// member_card_no
        /// </summary>		
        [TableMapping(FieldName = "member_card_no")]
        public string MemberCardNo { get; set; }

        /// <summary>
        /// member_coupon_name
        /// </summary>		
        [TableMapping(FieldName = "member_coupon_name")]
        public string MemberCouponName { get; set; }

        /// <summary>
        /// consumption_payment_id
        /// </summary>		
        [TableMapping(FieldName = "consumption_payment_id")]
        public Int64 ConsumptionPaymentId { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
