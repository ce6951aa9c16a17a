/*
 * Maps online_payment_mapping, keyed by an Int64 online_payment_mapping_id. Each row ties a
 * consumption_id to an online_payment_id, a wx_fans_id and the online nickname. Each property is
 * bound to its column by TableMapping, and the class holds no logic.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// ConsumptionId is Int64, like the consumption ids in the payment and member trade models,
    /// while OnlinePaymentId and WXFansId are int. A nickname left unset is null.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "online_payment_mapping")]
    public class OnlinePaymentMappingInfo : Model
    {

        /// <summary>
        /// online_payment_mapping_id
        /// </summary>		
        [TableMapping(FieldName = "online_payment_mapping_id", PrimaryKey = true)]
        public Int64 OnlinePaymentMappingId { get; set; }

        /// <summary>
        /// online_payment_id
        /// </summary>		
        [TableMapping(FieldName = "online_payment_id")]
        public int OnlinePaymentId { get; set; }

        /// <summary>
        /// consumption_id
        /// </summary>		
        [TableMapping(FieldName = "consumption_id")]
        public Int64 ConsumptionId { get; set; }

        /// <summary>
        /// wx_fans_id
        /// </summary>		
        [TableMapping(FieldName = "wx_fans_id")]
        public int WXFansId { get; set; }

        /// <summary>
        /// online_nick_name
        /// </summary>		
        [TableMapping(FieldName = "online_nick_name")]
        public string OnlineNickName { get; set; }

        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
