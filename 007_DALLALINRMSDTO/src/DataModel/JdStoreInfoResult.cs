namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 京东门店信息
    /// </summary>
    public class JdStoreInfoResult
    {
        /// <summary>
        /// Store details as returned by JD.
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 商家编码
        /// </summary>
        public string venderId { get; set; }
        /// <summary>
        /// 商家名称
        /// </summary>
        public string venderName { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string stationNo { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        /// The store's identifier in an outside system, if one is set.
        /// </summary>
        public string outSystemId { get; set; }
        /// <summary>
        /// 下单地址定位后,百度坐标纬度
        /// </summary>
        public double lat { get; set; }
        /// <summary>
        /// 下单地址定位后,百度坐标经度
        /// </summary>
        public double lng { get; set; }
        /// <summary>
        /// 下单地址定位后,百度格式具体位置
        /// </summary>
        public string coordinateAddress { get; set; }
        /// <summary>
        /// 营业范围(商家填写的 GeoJSON 对象， geoJSON 格式)
        /// </summary>
        public string coordinate { get; set; }
        /// <summary>
        /// 门店街道地址-省
        /// </summary>
        public int province { get; set; }
        /// <summary>
        /// 门店街道地址-省
        /// </summary>
        public string provinceName { get; set; }
        /// <summary>
        /// 门店街道地址-市
        /// </summary>
        public int city { get; set; }
        /// <summary>
        /// 门店街道地址-市
        /// </summary>
        public string cityName { get; set; }
        /// <summary>
        /// 门店街道地址-区
        /// </summary>
        public int county { get; set; }
        /// <summary>
        /// 门店街道地址-区
        /// </summary>
        public string countyName { get; set; }
        /// <summary>
        /// 门店固定电话
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 门店联系人手机
        /// </summary>
        public string mobile { get; set; }
        /// <summary>
        /// 门店街道地址-详细地址
        /// </summary>
        public string stationAddress { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string createPin { get; set; }
        /// <summary>
        /// Kept as a raw long, not a DateTime, so the caller has to convert it.
        /// </summary>
        public long createTime { get; set; }
        /// <summary>
        /// 是否逻辑删除: 0-正常, 1-删除
        /// </summary>
        public byte yn { get; set; }
        /// <summary>
        /// 0 正常延迟接单，1 是打烊中
        /// </summary>
        public int closeStatus { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string updatePin { get; set; }
        /// <summary>
        /// 打烊后的配送站电话
        /// </summary>
        public string standByPhone { get; set; }
        /// <summary>
        /// 是否接入京东plus会员 0 不接入，1 接入
        /// </summary>
        public int isMembership { get; set; }
        /// <summary>
        /// 内单外单标记 0 未配置，1 内单，2 外单
        /// </summary>
        public int innerNoStatus { get; set; }

        /// <summary>
        /// 承运商模式 0 不接入，1接入
        /// </summary>
        public int isAutoOrder { get; set; }

        /// <summary>
        /// 承运商业务类型 -2: 四方; -1: 京东及闪团配送; 4066: 饿了么众包配送; 4067: 饿了么专送配送; 4068: 美团专送配送; 4069: 美团众包配送; 4073: 曹操跑腿
        /// </summary>
        public int carrierNo { get; set; }

        /// <summary>
        /// 运单时效
        /// </summary>
        public int orderAging { get; set; }

        /// <summary>
        /// 是否支持开票: 0: 不支持; 1: 支持
        /// </summary>
        public int supportInvoice { get; set; }

        /// <summary>
        /// 是否是常规配送店: 0-不是; 1-是
        /// </summary>
        public int regularFlag { get; set; }

        /// <summary>
        /// 外部拓展信息
        /// </summary>
        public string outExtendInfo { get; set; }
    }
}
