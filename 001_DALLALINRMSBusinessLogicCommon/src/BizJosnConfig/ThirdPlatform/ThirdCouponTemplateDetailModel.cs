using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform
{
    /// <summary>
    /// 第三方平台单页详情视图模型
    /// </summary>
    public class ThirdCouponTemplateDetailModel
    {
        /// <summary>
        /// 三方券团购id
        /// </summary>
        public string ThirdCouponItemId { get; set; }

        /// <summary>
        /// 团购名
        /// </summary>
        public string ThirdCouponItemName { get; set; }

        /// <summary>
        /// 代金券类型
        /// </summary>
        public int ThirdCouponType { get; set; }

        /// <summary>
        /// 次卡类型
        /// </summary>
        public int TimesCardType { get; set; }

        /// <summary>
        /// 上架状态
        /// </summary>
        public int ThirdCouponStatus { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal SalePrice { get; set; }

        /// <summary>
        /// 面额（代金券用）
        /// </summary>
        public decimal Denomination { get; set; }

        /// <summary>
        /// 活动开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 活动结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 产品项信息
        /// </summary>
        public List<ProductItem> ProductItems { get; set; }

        /// <summary>
        /// 原始数据（单页时使用）
        /// </summary>
        [JsonIgnore]
        public object OriginalData { get; set; }

        /// <summary>
        /// 产品项
        /// </summary>
        public class ProductItem
        {
            /// <summary>
            /// 商品名称
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// 商品价格
            /// </summary>
            public decimal Price { get; set; }

            /// <summary>
            /// 单位
            /// </summary>
            public string Unit { get; set; }

            /// <summary>
            /// 规格
            /// </summary>
            public string Specification { get; set; }
        }
    }
}
