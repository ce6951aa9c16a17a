using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;

    /// <summary>
    /// 密码基础数据
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "system_password")]
    public class SystemPasswordInfo : Model
    {
        /// <summary>
		/// 密码Id
		/// </summary>
        [TableMapping(FieldName = "system_password_id", PrimaryKey = true)]
        public int SystemPasswordId { get; set; }
        
        /// <summary>
		/// 卡密码
		/// </summary>
        [TableMapping(FieldName = "card_password")]
        public string CardPassword { get; set; }
        
        /// <summary>
		/// 数据解密码，
		/// </summary>
        [TableMapping(FieldName = "data_password")]
        public string DataPassword { get; set; }
        
        /// <summary>
		/// 商家统一令牌
		/// </summary>
        [TableMapping(FieldName = "merchant_id")]
        public string MerchantId { get; set; }
        
        /// <summary>
		/// 加密类型:1 MD5(标准32位),2 3DES(汇付宝网关),3 MD5(标准16位),4 MD5(EXT加密-神州行)
		/// </summary>
        [TableMapping(FieldName = "encode_type")]
        public int EncodeType { get; set; }
        
        /// <summary>
		/// 创建人
		/// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        
        /// <summary>
		/// 创建时间
		/// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        


	}
}
