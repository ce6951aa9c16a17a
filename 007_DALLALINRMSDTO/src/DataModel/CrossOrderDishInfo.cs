#region 命名空间

using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 划单菜品
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "cross_order_dish")]
	public class CrossOrderDishInfo : Model
	{
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "cross_order_dish";

		#region 属性

		/// <summary>
		/// 划单菜品ID
		/// </summary>
		[TableMapping(FieldName = "cross_id", PrimaryKey = true)]
		public long CrossId { get; set; }

		/// <summary>
		/// 点单菜品ID
		/// </summary>
		[TableMapping(FieldName = "order_dish_id")]
		public long OrderDishId { get; set; }

		/// <summary>
		/// 划单菜品数量
		/// </summary>
		[TableMapping(FieldName = "dish_num")]
		public decimal DishNum { get; set; }

		/// <summary>
		/// 划退菜品数量
		/// </summary>
		[TableMapping(FieldName = "return_dish_num")]
		public decimal ReturnDishNum { get; set; }

		/// <summary>
		/// 划单开始时间
		/// </summary>
		[TableMapping(FieldName = "cross_begin_time")]
		public DateTime CrossBeginTime { get; set; }

		/// <summary>
		/// 划退结束时间
		/// </summary>
		[TableMapping(FieldName = "cross_end_time")]
		public DateTime CrossEndTime { get; set; }

		/// <summary>
		/// 制做结束时间
		/// </summary>
		[TableMapping(FieldName = "maked_end_time")]
		public DateTime MakedEndTime { get; set; }

		/// <summary>
		/// 备货完成时间
		/// </summary>
		[TableMapping(FieldName = "prepare_end_time")]
		public DateTime PrepareEndTime { get; set; }

		/// <summary>
		/// 状态，0.正常 1点单未下 3提交打单机成功4制作开始5制作完成6部分制作7上审中8备货中9配菜完10申请叫菜11配菜叫菜12已叫菜取消叫菜，cross_status(0：划单，1：划退，2：退菜)
		/// </summary>
		[TableMapping(FieldName = "cross_status")]
		public int CrossStatus { get; set; }

		/// <summary>
		/// 是否等候区是否叫号，0叫号，1不叫号
		/// </summary>
		[TableMapping(FieldName = "is_wait_call")]
		public int IsWaitCall { get; set; }

		/// <summary>
		/// 超时类型，0：超时，1：正常
		/// </summary>
		[TableMapping(FieldName = "timeout_type")]
		public int TimeoutType { get; set; }

		/// <summary>
		/// 标记,1强制制作2菜品已经下架了,不能出餐 等等
		/// </summary>
		[TableMapping(FieldName = "dish_mark")]
		public int DishMark { get; set; }

		/// <summary>
		/// 用户
		/// </summary>
		[TableMapping(FieldName = "cross_user")]
		public int CrossUser { get; set; }

		/// <summary>
		/// 是否播放过语音
		/// </summary>
		[TableMapping(FieldName = "is_payvoice")]
		public int IsPayvoice { get; set; }

		/// <summary>
		/// 当前场景，0堂食1外卖2自提
		/// </summary>
		[TableMapping(FieldName = "current_scene")]
		public int CurrentScene { get; set; }

		/// <summary>
		/// 操作者
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }

		/// <summary>
		/// 操作时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }

		/// <summary>
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }

		#endregion
	}
}
