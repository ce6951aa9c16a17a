/*
 * Maps one row of pos_kitchen_offer_group, the parent that PosKitchenOfferInfo rows point to
 * through a KitchenOfferGroupId column of the same name and Int64 type. Five Int32 switches choose
 * which bill modes the group covers. The row also holds audit fields for creation and last change,
 * a StatusCode that marks deletion and a SyncStatus flag. The class only holds values: no setter
 * checks a range or fills a timestamp.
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
    /// 厨打配置组表
    /// 2018.4.12
    /// </summary>
    [TableMapping(TableName = "pos_kitchen_offer_group")]
    public class PosKitchenOfferGroupInfo : Model
    {
        public PosKitchenOfferGroupInfo() { }

        #region

        [TableMapping(PrimaryKey = true, FieldName = "kitchen_offer_group_id")]
        /// <summary>
        /// 厨打配置组主键ID
        /// </summary>
        public Int64 KitchenOfferGroupId
        {
            get;
            set;
        }

        [TableMapping(FieldName = "group_name")]
        /// <summary>
        /// 组名
        /// </summary>
        public string GroupName
        {
            get;
            set;
        }
        [TableMapping(FieldName = "remark")]
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }
        /// <summary>
        /// The five Contain flags are Int32 rather than bool, so nothing stops a value other than 0
        /// or 1 from being stored. Each flag is independent, so a group may enable several modes at
        /// once or none.
        /// </summary>
        [TableMapping(FieldName = "contain_single_bill")]
        /// <summary>
        /// 是否包含单品模式（1-是，0-否）
        /// </summary>
        public Int32 ContainSingleBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "contain_total_bill")]
        /// <summary>
        /// 是否包含整单反结模式（1-是，0-否）
        /// </summary>
        public Int32 ContainTotalBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "contain_table_bill")]
        /// <summary>
        /// 是否包含桌台反结模式（1-是，0-否）
        /// </summary>
        public Int32 ContainTableBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "contain_preSettle_bill")]
        /// <summary>
        /// 是否包含预结模式（1-是，0-否）
        /// </summary>
        public Int32 ContainPreSettleBill
        {
            get;
            set;
        }
        [TableMapping(FieldName = "contain_takeout_bill")]
        /// <summary>
        /// 是否包含外卖模式（1-是，0-否）
        /// </summary>
        public Int32 ContainTakeoutBill
        {
            get;
            set;
        }

        /// <summary>
        /// DateTime is a value type, so a group built with the empty constructor and never assigned
        /// holds DateTime.MinValue here, not null. ModifiedOn behaves the same way.
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn
        {
            get;
            set;
        }

        /// <summary>
        /// The creator and modifier ids are Int32 and stay 0 when never set.
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        /// <summary>
        /// 创建人
        /// </summary>
        public Int32 CreatedBy
        {
            get;
            set;
        }

        [TableMapping(FieldName = "modified_by")]
        /// <summary>
        /// 最后修改人
        /// </summary>
        public Int32 ModifiedBy
        {
            get;
            set;
        }

        [TableMapping(FieldName = "modified_on")]
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime ModifiedOn
        {
            get;
            set;
        }

        /// <summary>
        /// Deletion is recorded as a value here, so a group marked deleted is still an object of
        /// this type. Code that reads groups has to check StatusCode to tell deleted groups apart.
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        /// <summary>
        /// 数据状态标志（1-有效，-1-删除）
        /// </summary>
        public Int32 StatusCode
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
        /// 创建机构主键
        /// </summary>
        public Int32 OrgId
        {
            get;
            set;
        }
        #endregion
    }
}
