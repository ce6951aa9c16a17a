using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{   
	///<summary>
	///BiImageInfo
	///</summary>
	[TableMapping( TableName = "bi_image" )]
	[Serializable]
	public class BiImageInfo : Model
	{		
		///<summary>
		///
		///<para>图片ID:</para>
		///</summary>
		[TableMapping( FieldName = "image_id",PrimaryKey=true )]
		public int ImageId{ get; set; }

		///<summary>
		///
		///<para>图片类型:</para>
		///</summary>
		[TableMapping( FieldName = "image_type")]
		public int ImageType{ get; set; }

		///<summary>
		///
		///<para>关联编码ID:</para>
		///</summary>
		[TableMapping( FieldName = "item_id")]
		public int ItemId{ get; set; }

		///<summary>
		///
		///<para>图片路径1:</para>
		///</summary>
		[TableMapping( FieldName = "img1")]
		public string Img1 {get; set;}

		///<summary>
		///
		///<para>图片路径2:</para>
		///</summary>
		[TableMapping( FieldName = "img2")]
		public string Img2 {get; set;}

		///<summary>
		///
		///<para>图片路径3:</para>
		///</summary>
		[TableMapping( FieldName = "img3")]
		public string Img3 {get; set;}

		///<summary>
		///
		///<para>图片路径4:</para>
		///</summary>
		[TableMapping( FieldName = "img4")]
		public string Img4 {get; set;}

		///<summary>
		///
		///<para>图片路径5:</para>
		///</summary>
		[TableMapping( FieldName = "img5")]
		public string Img5 {get; set;}

		///<summary>
		///
		///<para>图片路径6:</para>
		///</summary>
		[TableMapping( FieldName = "img6")]
		public string Img6 {get; set;}

		///<summary>
		///
		///<para>创建者:</para>
		///</summary>
		[TableMapping( FieldName = "created_by")]
		public int CreatedBy{ get; set; }
		
		///<summary>
		///
		///<para>创建时间:</para>
		///</summary>
		[TableMapping( FieldName = "created_on")]
		public DateTime CreatedOn{ get; set; }
		
		///<summary>
		///
		///<para>修改者:</para>
		///</summary>
		[TableMapping( FieldName = "modified_by")]
		public int ModifiedBy{ get; set; }
		
		///<summary>
		///
		///<para>修改时间:</para>
		///</summary>
		[TableMapping( FieldName = "modified_on")]
		public DateTime ModifiedOn{ get; set; }
		
		///<summary>
		///
		///<para>数据状态:</para>
		///</summary>
		[TableMapping( FieldName = "status_code")]
		public int StatusCode{ get; set; }
		
		///<summary>
		///
		///<para>下载次数:</para>
		///</summary>
		[TableMapping( FieldName = "download_times")]
		public int DownloadTimes{ get; set; }
		
		///<summary>
		///
		///<para>门店内部编号:</para>
		///</summary>
		[TableMapping( FieldName = "created_org")]
		public int CreateOrg{ get; set; }
	}  
}
