using System;

using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
	/// <summary>
	/// ol_online_order_dish_request_mapping表的实体类
	/// </summary>
	[Serializable()]
    [TableMapping(TableName = "ol_online_order_dish_request_mapping")]
	public class OlOnlineOrderDishRequestMappingInfo:Model
	{
		#region Model

        /// <summary>
		/// 关联菜品ID
        /// MappingId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="mapping_id",PrimaryKey=true)]
        public int MappingId{get;set;}

        /// <summary>
		/// 菜品表ID
        /// OnlineOrderDishId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="online_order_dish_id")]
        public int OnlineOrderDishId{get;set;}

        /// <summary>
		/// 做法ID
        /// RequestId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="request_id")]
        public int RequestId{get;set;}

        /// <summary>
		/// 做法名称
        /// RequestName(string)
        ///</summary>
        [TableMapping(FieldName="request_name")]
        public string RequestName{get;set;}

        /// <summary>
		/// 做法价格
        /// RequestPrice(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="request_price")]
        public decimal RequestPrice{get;set;}

        /// <summary>
        /// 做法数量
        /// </summary>
        [TableMapping(FieldName = "request_num")]
        public decimal RequestNum { get; set; }

        /// <summary>
        /// 创建的组织
        /// CreatedOrg(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_org")]
        public int CreatedOrg{get;set;}

        /// <summary>
		/// 创建人
        /// CreatedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_by")]
        public int CreatedBy{get;set;}

        /// <summary>
		/// 创建时间
        /// CreatedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="created_on")]
        public DateTime CreatedOn{get;set;}

        /// <summary>
		/// 更新人
        /// ModifiedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="modified_by")]
        public int ModifiedBy{get;set;}

        /// <summary>
		/// 更新时间
        /// ModifiedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="modified_on")]
        public DateTime ModifiedOn{get;set;}

        /// <summary>
		/// 数据状态
        /// StatusCode(int,3,0)
        ///</summary>
        [TableMapping(FieldName="status_code")]
        public int StatusCode{get;set;}

        /// <summary>
		/// 同步状态
        /// SyncStatus(int,3,0)
        ///</summary>
        [TableMapping(FieldName="sync_status")]
        public int SyncStatus{get;set;}

        /// <summary>
        /// 做法退菜数量
        /// </summary>
        [TableMapping(FieldName = "return_request_num")]
        public decimal ReturnRequestNum { get; set; }
		
		#endregion
	}
}
