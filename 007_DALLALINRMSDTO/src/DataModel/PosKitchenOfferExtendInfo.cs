/*
 * Maps one row of pos_kitchen_offer_extend, which ties a single dish and its dish type to a
 * kitchen print configuration. KitchenOfferId and OriginalKitchenOfferId both use the Int64 type
 * of the PosKitchenOfferInfo key. One row can therefore name the configuration it points to now
 * and the one it came from. ActionType, StatusCode and SyncStatus are plain Int32 codes that the
 * class does not validate.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.DTO.Common;
using Newtonsoft.Json;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 厨打配置菜式关系表
    /// 2018.4.12
    /// </summary>
    [TableMapping(TableName = "pos_kitchen_offer_extend")]
    public class PosKitchenOfferExtendInfo : Model
    {
        public PosKitchenOfferExtendInfo() { }

        #region

        [TableMapping(PrimaryKey = true, FieldName = "kitchen_offer_extend_id")]
        /// <summary>
        /// 厨打配置表ID
        /// </summary>
        public Int64 KitchenOfferExtendId
        {
            get;
            set;
        }

        [TableMapping(FieldName = "dish_id")]
        /// <summary>
        /// 厨打关联菜式ID
        /// </summary>
        public Int32 DishId
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing in this class links this value to ActionType. A row with ActionType 0 can still
        /// carry any number here, and whoever writes the row must keep the two consistent.
        /// </summary>
        [TableMapping(FieldName = "original_kitchen_offer_id")]
        /// <summary>
        /// 变更（换打）前的厨打配置表ID
        /// </summary>
        public Int64 OriginalKitchenOfferId
        {
            get;
            set;
        }

        [TableMapping(FieldName = "action_type")]
        /// <summary>
        /// 动作类型（0-普通，1-变更（换打），2-撤销）来自平台帮助文档
        /// </summary>
        public Int32 ActionType
        {
            get;
            set;
        }

        [TableMapping(FieldName = "kitchen_offer_id")]
        /// <summary>
        /// 厨打配置表主键ID
        /// </summary>
        public Int64 KitchenOfferId
        {
            get;
            set;
        }

        [TableMapping(FieldName = "status_code")]
        /// <summary>
        /// 数据状态标志（1-有效，-1-删除）
        /// </summary>
        public Int32 StatusCode
        {
            get;
            set;
        }

        /// <summary>
        /// Stored beside DishId with no check that the dish belongs to this type.
        /// </summary>
        [TableMapping(FieldName = "dish_type_id")]
        /// <summary>
        /// 厨打关联菜式类型ID
        /// </summary>
        public Int32 DishTypeId
        {
            get;
            set;
        }

        [TableMapping(FieldName = "sync_status")]
        /// <summary>
        /// 同步状态（1-已同步，0-未同步）
        /// </summary>
        public Int32 SyncStatus
        {
            get;
            set;
        }

        [TableMapping(FieldName = "org_id")]
        /// <summary>
        /// 创建配置机构主键
        /// </summary>
        public Int32 OrgId
        {
            get;
            set;
        }
        #endregion

    }
}
