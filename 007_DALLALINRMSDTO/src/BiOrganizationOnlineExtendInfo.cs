using System;

using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
	/// <summary>
	/// bi_organization_online_extend表的实体类
	/// </summary>
	[Serializable()]
    [TableMapping(TableName = "bi_organization_online_extend")]
	public class BiOrganizationOnlineExtendInfo:Model
	{
		#region Model

        /// <summary>
		/// 组织机构编号
        /// OrganizationId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="organization_id",PrimaryKey=true)]
        public int OrganizationId{get;set;}

        /// <summary>
		/// 门店显示名称
        /// DisplayName(string)
        ///</summary>
        [TableMapping(FieldName="display_name")]
        public string DisplayName{get;set;}

        /// <summary>
		/// 门店联系方式
        /// Phone(string)
        ///</summary>
        [TableMapping(FieldName="phone")]
        public string Phone{get;set;}

        /// <summary>
		/// 省份编号
        /// ProvinceId(int,10,0)
        ///</summary>
        [TableMapping(FieldName="province_id")]
        public Nullable<int> ProvinceId{get;set;}

        /// <summary>
		/// 城市编号
        /// CityId(int,10,0)
        ///</summary>
        [TableMapping(FieldName="city_id")]
        public Nullable<int> CityId{get;set;}

        /// <summary>
		/// 区县编号
        /// DistrictId(int,10,0)
        ///</summary>
        [TableMapping(FieldName="district_id")]
        public Nullable<int> DistrictId{get;set;}

        /// <summary>
		/// 门店地址
        /// Address(string)
        ///</summary>
        [TableMapping(FieldName="address")]
        public string Address{get;set;}

        /// <summary>
		/// 经度
        /// Longitude(decimal,9,6)
        ///</summary>
        [TableMapping(FieldName="longitude")]
        public Nullable<decimal> Longitude{get;set;}

        /// <summary>
		/// 纬度
        /// Latitude(decimal,8,6)
        ///</summary>
        [TableMapping(FieldName="latitude")]
        public Nullable<decimal> Latitude{get;set;}

        /// <summary>
		/// 门店图片编号
        /// ImageId(int,10,0)
        ///</summary>
        [TableMapping(FieldName="image_id")]
        public Nullable<int> ImageId{get;set;}

        /// <summary>
		/// 门店是否通过主机提供线上服务
        /// IsOnlineUse(int,3,0)
        ///</summary>
        [TableMapping(FieldName="is_online_use")]
        public Nullable<int> IsOnlineUse{get;set;}

        /// <summary>
		/// 门店是否开通支付宝
        /// IsAlipayOpen(int,3,0)
        ///</summary>
        [TableMapping(FieldName="is_alipay_open")]
        public Nullable<int> IsAlipayOpen{get;set;}

        /// <summary>
		/// 弒檾编码
        /// WxShopId(int,10,0)
        ///</summary>
        [TableMapping(FieldName="wx_shop_id")]
        public Nullable<int> WxShopId{get;set;}

        /// <summary>
		/// 门店是否开启预约
        /// IsBookOpen(int,3,0)
        ///</summary>
        [TableMapping(FieldName="is_book_open")]
        public Nullable<int> IsBookOpen{get;set;}

        /// <summary>
		/// 门店是否开放外卖服务
        /// IsTakeoutOpen(int,3,0)
        ///</summary>
        [TableMapping(FieldName="is_takeout_open")]
        public Nullable<int> IsTakeoutOpen{get;set;}

        /// <summary>
		/// 门店外卖是否开启
        /// IsTakeoutActive(int,3,0)
        ///</summary>
        [TableMapping(FieldName="is_takeout_active")]
        public Nullable<int> IsTakeoutActive{get;set;}

        /// <summary>
		/// 门店外卖最小金额
        /// TakeoutMinAmount(decimal,22,2)
        ///</summary>
        [TableMapping(FieldName="takeout_min_amount")]
        public decimal TakeoutMinAmount{get;set;}

        /// <summary>
		/// 门店外卖运费
        /// TakeoutFreight(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="takeout_freight")]
        public Nullable<decimal> TakeoutFreight{get;set;}

        /// <summary>
		/// 门店外卖免运费最小金额
        /// TakeoutNoFreightMinAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="takeout_no_freight_min_amount")]
        public Nullable<decimal> TakeoutNoFreightMinAmount{get;set;}

        /// <summary>
		/// 门店外卖平均配送时间（分钟）
        /// TakeoutAvgShippingTime(int,10,0)
        ///</summary>
        [TableMapping(FieldName="takeout_avg_shipping_time")]
        public Nullable<int> TakeoutAvgShippingTime{get;set;}

        /// <summary>
		/// 门店外卖是否开启优惠抵扣
        /// IsTakeoutDeductionEnabled(int,3,0)
        ///</summary>
        [TableMapping(FieldName="is_takeout_deduction_enabled")]
        public Nullable<int> IsTakeoutDeductionEnabled{get;set;}

        /// <summary>
		/// 门店外卖是否开启积分赠送
        /// IsTakeoutGiftEnabled(int,3,0)
        ///</summary>
        [TableMapping(FieldName="is_takeout_gift_enabled")]
        public Nullable<int> IsTakeoutGiftEnabled{get;set;}

        /// <summary>
		/// 创建的组织
        /// CreatedOrg(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_org")]
        public Nullable<int> CreatedOrg{get;set;}

        /// <summary>
		/// 创建人
        /// CreatedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_by")]
        public Nullable<int> CreatedBy{get;set;}

        /// <summary>
		/// 创建时间
        /// CreatedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="created_on")]
        public Nullable<DateTime> CreatedOn{get;set;}

        /// <summary>
		/// 更新人
        /// ModifiedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="modified_by")]
        public Nullable<int> ModifiedBy{get;set;}

        /// <summary>
		/// 更新时间
        /// ModifiedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="modified_on")]
        public Nullable<DateTime> ModifiedOn{get;set;}

        /// <summary>
		/// 数据状态
        /// StatusCode(int,3,0)
        ///</summary>
        [TableMapping(FieldName="status_code")]
        public Nullable<int> StatusCode{get;set;}

        /// <summary>
		/// 同步状态
        /// SyncStatus(int,3,0)
        ///</summary>
        [TableMapping(FieldName="sync_status")]
        public Nullable<int> SyncStatus{get;set;}
		
		#endregion
	}
}
