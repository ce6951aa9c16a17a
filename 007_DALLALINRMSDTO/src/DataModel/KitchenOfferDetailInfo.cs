/*
 * Maps one kitchen_offer_detail row to an object, with each property bound to its column by
 * TableMapping.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "kitchen_offer_detail")]
    public class KitchenOfferDetailInfo : Model
    {
        [TableMapping(FieldName = "kitchen_offer_detail_id", PrimaryKey = true)]
        public int KitchenOfferDetailId
        {
            get;
            set;
        }
        /// <summary>
        /// 出品表Id
        /// </summary>
        [TableMapping(FieldName = "kitchen_offer_id")]
        public int KitchenOfferId
        {
            // Uses kitchen_offer_id, the key column of KitchenOfferInfo, so many detail rows can
            // point at one offer.
            get;
            set;
        }
        /// <summary>
        /// 菜品id
        /// </summary>
        [TableMapping(FieldName = "item_id")]
        public int ItemId
        {
            get;
            set;
        }
    }
}
