/*
 * Maps one row of the pos_kitchen_offer_detail table to a plain property bag through TableMapping
 * attributes, and marks the key column as PrimaryKey. Each row attaches an item to a kitchen print
 * configuration. KitchenOfferId has the same column name and Int64 type as the key of
 * PosKitchenOfferInfo, and ItemType decides how ItemId is read.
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
    /// 厨打配置明细表
    /// 2018.4.12
    /// </summary>
    [TableMapping(TableName = "pos_kitchen_offer_detail")]
    public class PosKitchenOfferDetailInfo : Model
    {
        public PosKitchenOfferDetailInfo() { }

        #region

        [TableMapping(PrimaryKey = true, FieldName = "kitchen_offer_detail_id")]
        /// <summary>
        /// 厨打配置明细主键ID
        /// </summary>
        public Int64 KitchenOfferDetailId
        {
            get;
            set;
        }

        [TableMapping(FieldName = "kitchen_offer_id")]
        /// <summary>
        /// 厨打配置表ID
        /// </summary>
        public Int64 KitchenOfferId
        {
            get;
            set;
        }

        /// <summary>
        /// This is Int32 while the configuration keys are Int64, so an item id above 2,147,483,647
        /// cannot be held here.
        /// </summary>
        [TableMapping(FieldName = "item_id")]
        /// <summary>
        /// 配置明细中类型的资料Id
        /// 类型为2时对应的类型ItemId
        /// 类型为1时对应的的菜式ItemId
        /// </summary>
        public Int32 ItemId
        {
            get;
            set;
        }

        [TableMapping(FieldName = "item_type")]
        /// <summary>
        /// 明细类型：（1-菜式，2-菜式类型）
        /// </summary>
        public Int32 ItemType
        {
            get;
            set;
        }

        [TableMapping(FieldName = "org_id")]
        /// <summary>
        /// 配置机构主键
        /// </summary>
        public Int32 OrgId
        {
            get;
            set;
        }
        #endregion
    }
}
