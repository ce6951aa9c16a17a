using System;

using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
	/// <summary>
	/// cooking_sale_out表的实体类
	/// </summary>
	[Serializable()]
    [TableMapping(TableName = "cooking_sale_out")]
	public class CookingSaleOutInfo:Model
	{
		#region Model

        /// <summary>
		/// 菜品制作去向销售出款记录ID
        /// CookingSaleOutId(ushort,11,0)
        ///</summary>
        [TableMapping(FieldName="cooking_sale_out_id",PrimaryKey=true)]
        public long CookingSaleOutId{get;set;}

        /// <summary>
		/// 菜品制作去向
        /// CookingId(ushort,11,0)
        ///</summary>
        [TableMapping(FieldName="cooking_id")]
        public int CookingId{get;set;}

        /// <summary>
		/// 销售出款类型
        /// SaleOutType(ushort,10,0)
        ///</summary>
        [TableMapping(FieldName="sale_out_type")]
        public int SaleOutType{get;set;}

        /// <summary>
		/// 销售数量
        /// Num(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="num")]
        public decimal Num{get;set;}

        /// <summary>
		/// 对应销售记录的创建日期
        /// CreatedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="created_on")]
        public DateTime CreatedOn{get;set;}
		
		#endregion
	}
}
