using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;


namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Row of table ol_yms_order_upload. It has the same shape as the other upload tables. The
	/// sbyte codes must fit in -128 to 127. UploadParam and ErrorMsg are free text holding the
	/// request parameters and the failure message.
	/// </summary>
	[TableMapping(TableName = "ol_yms_order_upload")]
	[Serializable]
	public class YmsOrderUpload : Model
	{
		/// <summary>
		/// 主键
		/// </summary>
		[TableMapping(FieldName = "yms_order_upload_id", PrimaryKey = true)]
		public int YmsOrderUploadId { get; set; }


		/// <summary>
		/// 上传类型
		/// </summary>
		[TableMapping(FieldName = "upload_type")]
		public sbyte UploadType { get; set; }


		/// <summary>
		/// 上传参数
		/// </summary>
		[TableMapping(FieldName = "upload_param")]
		public string UploadParam { get; set; }


		/// <summary>
		/// 上传状态
		/// </summary>
		[TableMapping(FieldName = "upload_status")]
		public sbyte UploadStatus { get; set; }


		/// <summary>
		/// 错误信息
		/// </summary>
		[TableMapping(FieldName = "error_msg")]
		public string ErrorMsg { get; set; }


		/// <summary>
		/// 状态码
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public sbyte StatusCode { get; set; }


		/// <summary>
		/// 创建人
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public uint CreatedBy { get; set; }


		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }


		/// <summary>
		/// 修改人
		/// </summary>
		[TableMapping(FieldName = "modified_by")]
		public uint ModifiedBy { get; set; }


		/// <summary>
		/// 修改时间
		/// </summary>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }


		/// <summary>
		/// 同步状态
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public sbyte SyncStatus { get; set; }
	}
}
