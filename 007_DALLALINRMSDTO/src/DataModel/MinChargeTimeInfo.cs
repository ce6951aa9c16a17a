using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 最低消费时间
    /// </summary>
    [Serializable]
	[TableMapping(TableName="min_charge_time")]
	public class MinChargeTimeInfo : Model
	{
        /// <summary>
        /// 最低消费时间编号
        /// </summary>		
        [TableMapping(FieldName="min_charge_time_id",PrimaryKey=true)]
        public int MinChargeTimeId
		{ get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>     
        [TableMapping(FieldName="begin_time")]
		public string BeginTime
		{ get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>     
        [TableMapping(FieldName="end_time")]
		public string EndTime
		{ get; set; }

        /// <summary>
        /// 最低消费额
        /// </summary>     
        [TableMapping(FieldName="min_charge")]
		public decimal MinCharge
		{ get; set; }

        /// <summary>
        /// 起始最低消费计算时间
        /// </summary>     
        [TableMapping(FieldName="begin_min_charge_time")]
		public int BeginMinChargeTime
		{ get; set; }

        /// <summary>
        /// 超时收费单位
        /// </summary>     
        [TableMapping(FieldName="time_out_unit")]
		public int TimeOutUnit
		{ get; set; }

        /// <summary>
        /// 超时收费金额
        /// </summary>     
        [TableMapping(FieldName="time_out_money")]
		public decimal TimeOutMoney
		{ get; set; }

        /// <summary>
        /// 起始超时收费时间
        /// </summary>     
        [TableMapping(FieldName="begin_time_out")]
		public int BeginTimeOut
		{ get; set; }

        /// <summary>
        /// 就餐桌台类型编号
        /// </summary>     
        [TableMapping(FieldName="dining_table_type_id")]
		public int DiningTableTypeId
		{ get; set; }

        /// <summary>
        /// 创建人
        /// </summary>     
        [TableMapping(FieldName="created_by")]
		public int CreatedBy
		{ get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>     
        [TableMapping(FieldName="created_on")]
		public DateTime CreatedOn
		{ get; set; }

        /// <summary>
        /// 状态代码
        /// </summary>     
        [TableMapping(FieldName="status_code")]
		public int StatusCode
		{ get; set; }

    }
}
