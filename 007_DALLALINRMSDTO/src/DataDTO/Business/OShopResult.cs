namespace DALLALIN.RMS.DTO.DataDTO.Business
{
    /// <summary>
    /// 饿了么店铺实体
    /// </summary>
    public class OShopResult
    {
        /// <summary>
        /// 饿了么店铺实体
        /// </summary>
        public ElmApiResult.OShop OShop { get; set; }
        /// <summary>
        /// 是否已授权自动接单
        /// </summary>
        public bool IsAutoTakeOrder { get; set; }

        /// <summary>
        /// 店铺营业状态
        /// </summary>
        public class OShopIsOpen
        {
            /// <summary>
            /// 营业状态 0：暂停营业，1：营业中
            /// </summary>
            public int isOpen { get; set; }
        }
    }
}
