using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;


namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Row of table ol_wkl_order_upload, one per upload attempt. UploadType, UploadStatus and
	/// StatusCode are sbyte, so every code stored must fit in -128 to 127. UploadParam holds the
	/// request parameters as text, and ErrorMsg keeps the failure text for that attempt.
	/// </summary>
	[TableMapping(TableName = "ol_wkl_order_upload")]
	[Serializable]
	public class WklOrderUpload : Model
	{
		/// <summary>
		/// 主键
		/// </summary>
		[TableMapping(FieldName = "wkl_order_upload_id", PrimaryKey = true)]
		public int WklOrderUploadId { get; set; }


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
