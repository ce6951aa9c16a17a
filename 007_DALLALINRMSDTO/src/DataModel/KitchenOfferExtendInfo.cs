/*
 * Maps one kitchen_offer_extend row, which ties a dish and its dish type to a kitchen offer and to
 * the offer it came from, and records an action kind and a status for it. Each property binds to
 * its column through TableMapping, with KitchenOfferExtendId as the key.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "kitchen_offer_extend")]
    public class KitchenOfferExtendInfo : Model
    {
        [TableMapping(FieldName = "kitchen_offer_extend_id", PrimaryKey = true)]
        public int KitchenOfferExtendId
        {
            get;
            set;
        }
        /// <summary>
        /// 菜id
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public int DishId
        {
            get;
            set;
        }
        /// <summary>
        /// 原出品id
        /// </summary>
        [TableMapping(FieldName = "original_kitchen_offer_id")]
        public int OriginalKitchenOfferId
        {
            // Kept apart from KitchenOfferId below, so one row can name two different offers.
            get;
            set;
        }
        /// <summary>
        /// 动作类型(赠菜=0,退菜=1)
        /// </summary>
        [TableMapping(FieldName = "action_type")]
        public int ActionType
        {
            // An unset instance holds 0, which the scheme above reads as the first action kind, so
            // a row saved without setting this is recorded as that kind.
            get;
            set;
        }
        /// <summary>
        /// 出品表id
        /// </summary>
        [TableMapping(FieldName = "kitchen_offer_id")]
        public int KitchenOfferId
        {
            get;
            set;
        }
        /// <summary>
        /// 状态((出品状态,置灶相关的一些状态值,打印,未打印,出单中,出单完毕,厨打失败,厨打成功,厨打异常)
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode
        {
            get;
            set;
        }
        /// <summary>
        /// 菜类型id
        /// </summary>
        [TableMapping(FieldName = "dish_type_id")]
        public int DishTypeId
        {
            get;
            set;
        }
    }
}
