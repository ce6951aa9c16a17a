using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataDTO.Business
{
    /// <summary>
    /// 饿了么接口返回数据实体定义
    /// </summary>
    public class ElmApiResult
    {
        /// <summary>
        /// Account behind the authorization, with the shops it may act on listed in
        /// authorizedShops.
        /// </summary>
        public class OUser
        {
            /// <summary>
            /// Account ID kept as a long, like the shop IDs, so large platform IDs fit without
            /// overflow.
            /// </summary>
            public long userId { get; set; }
            public string userName { get; set; }
            /// <summary>
            /// 饿了么店铺
            /// </summary>
            public List<OAuthorizedShop> authorizedShops { get; set; }

            /// <summary>
            /// One shop the account may act on; only its ID and name are carried.
            /// </summary>
            public class OAuthorizedShop
            {
                /// <summary>
                /// 饿了么店铺ID
                /// </summary>
                public long id { get; set; }
                /// <summary>
                /// 饿了么店铺名称
                /// </summary>
                public string name { get; set; }
            }
        }

        /// <summary>
        /// Full shop record as the platform returns it. Flags such as isOpen, isBookable and
        /// isPremium are ints holding 0 or 1 rather than bools, so they must be compared with 1
        /// rather than tested as true.
        /// </summary>
        public class OShop
        {
            /// <summary>
            /// 店铺ID
            /// </summary>
            public long id { get; set; }
            /// <summary>
            /// 店铺地址
            /// </summary>
            public string addressText { get; set; }
            /// <summary>
            /// 代理费
            /// </summary>
            public double agentFee { get; set; }
            /// <summary>
            /// 繁忙程度 Light:空闲  Normal:一般 Busy:繁忙
            /// </summary>
            public string busyLevel { get; set; }
            /// <summary>
            /// 城市ID
            /// </summary>
            public int cityId { get; set; }
            /// <summary>
            /// 城市区号
            /// </summary>
            public string cityCode { get; set; }
            /// <summary>
            /// 营业时间之外顾客前台看到的下单页提示
            /// </summary>
            public string closeDescription { get; set; }
            /// <summary>
            /// 配送费
            /// </summary>
            public double deliverAmount { get; set; }
            /// <summary>
            /// 配送范围描述
            /// </summary>
            public string deliverDescription { get; set; }
            /// <summary>
            /// 配送范围
            /// </summary>
            public string deliverGeoJson { get; set; }
            /// <summary>
            /// 配送时间
            /// </summary>
            public int deliverSpent { get; set; }
            /// <summary>
            /// 描述
            /// </summary>
            public string description { get; set; }
            /// <summary>
            /// Flavor text carried as a single string, left as the platform sends it.
            /// </summary>
            public string flavors { get; set; }
            /// <summary>
            /// Address of the shop image.
            /// </summary>
            public string imageUrl { get; set; }
            /// <summary>
            /// 发票  0：不提供发票​ 1：提供专票&普票​ 2：提供发票​ 3：提供专票​ 4：提供普票
            /// </summary>
            public int invoice { get; set; }
            /// <summary>
            /// 可开发票门槛
            /// </summary>
            public double invoiceMinAmount { get; set; }
            /// <summary>
            /// 是否能预定  0：不能预定 1：可以预定
            /// </summary>
            public int isBookable { get; set; }
            /// <summary>
            /// 营业时间表格 true：可以营业​ false：休息
            /// </summary>
            public string openTimeBitmap { get; set; }
            /// <summary>
            /// 可预定时间表格 true：可以预定​ false：不可预定
            /// </summary>
            public string bookTimeBitmap { get; set; }
            /// <summary>
            /// Delivery time entries, one string each, kept as sent.
            /// </summary>
            public List<string> deliverTimes { get; set; }
            /// <summary>
            /// 是否在营业  0：歇业 1：营业中
            /// </summary>
            public int isOpen { get; set; }
            /// <summary>
            /// 是否隐藏电话  0：不是 1：隐藏
            /// </summary>
            public int isPhoneHidden { get; set; }
            /// <summary>
            /// 是否优质店铺(质量保证 免费退单)  0：不是优质店铺 1：优质店铺
            /// </summary>
            public int isPremium { get; set; }
            /// <summary>
            /// 是否承诺44分达  0：不是 1：承诺44分
            /// </summary>
            public int isTimeEnsure { get; set; }
            /// <summary>
            /// Long text that goes with isTimeEnsure.
            /// </summary>
            public string timeEnsureFullDescription { get; set; }
            /// <summary>
            /// 纬度
            /// </summary>
            public double latitude { get; set; }
            /// <summary>
            /// 经度
            /// </summary>
            public double longitude { get; set; }
            /// <summary>
            /// Single mobile number; phones carries the full list and may be empty for some shops.
            /// </summary>
            public string mobile { get; set; }
            /// <summary>
            /// Amount that sits beside agentFee; kept as double like the other shop fees.
            /// </summary>
            public double noAgentFeeTotal { get; set; }
            /// <summary>
            /// 等级个数对应气泡等级描述
            /// </summary>
            public List<int> numRatings { get; set; }
            /// <summary>
            /// 0:不支持在线支付; 1:支持在线支付
            /// </summary>
            public int onlinePayment { get; set; }
            /// <summary>
            /// 联系电话；单升级版店铺该字段返回空数组
            /// </summary>
            public List<string> phones { get; set; }
            /// <summary>
            /// 推广信息
            /// </summary>
            public string promotionInfo { get; set; }
            /// <summary>
            /// 最近的热度值
            /// </summary>
            public int recentFoodPopularity { get; set; }
            /// <summary>
            /// 餐厅名称
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 手机版评价页URL
            /// </summary>
            public string mobileUrl { get; set; }
            /// <summary>
            /// 配送时间字符串
            /// </summary>
            public List<string> servingTime { get; set; }
            /// <summary>
            /// 是否支持在线支付退款
            /// </summary>
            public bool supportOnline { get; set; }
            /// <summary>
            /// 0商店 1超市 2医药
            /// </summary>
            public int serviceCategory { get; set; }
            /// <summary>
            /// 打包费
            /// </summary>
            public double packingFee { get; set; }
            /// <summary>
            /// 授权应用下店铺的openId，即该应用的appId
            /// </summary>
            public string openId { get; set; }
        }
        /// <summary>
        /// 饿了么接单对象
        /// </summary>
        public class OOrder
        {
            /// <summary>
            /// 配送地址
            /// </summary>
            public string address { get; set; }
            /// <summary>
            /// 创建时间戳
            /// </summary>
            public DateTime createdAt { get; set; }
            /// <summary>
            /// 激活时间(支付时间)
            /// </summary>
            public DateTime activeAt { get; set; }
            /// <summary>
            /// 配送费
            /// </summary>
            public decimal deliverFee { get; set; }
            /// <summary>
            /// 配送费优惠
            /// </summary>
            public decimal vipDeliveryFeeDiscount { get; set; }
            /// <summary>
            /// 配送时间
            /// </summary>
            public string deliverTime { get; set; }
            /// <summary>
            /// 备注
            /// </summary>
            public string description { get; set; }
            /// <summary>
            /// 菜品
            /// </summary>
            public List<OGoodsGroup> groups { get; set; }
            /// <summary>
            /// 发票
            /// </summary>
            public string invoice { get; set; }
            /// <summary>
            /// 是否预约
            /// </summary>
            public bool book { get; set; }
            /// <summary>
            /// 是否在线支付
            /// </summary>
            public bool onlinePaid { get; set; }
            /// <summary>
            /// 订单ID
            /// </summary>
            public string id { get; set; }
            /// <summary>
            /// 收货人手机号码(唯品会订单为143开头回拨号码)
            /// </summary>
            public List<string> phoneList { get; set; }
            /// <summary>
            /// 店铺ID
            /// </summary>
            public long shopId { get; set; }
            /// <summary>
            /// 授权应用下店铺的openId，即该应用的appId
            /// </summary>
            public string openId { get; set; }
            /// <summary>
            /// 店铺名称
            /// </summary>
            public string shopName { get; set; }
            /// <summary>
            /// 订单序号
            /// </summary>
            public int daySn { get; set; }
            /// <summary>
            /// 订单状态 [ "unprocessed"--未处理; "processing"--处理中; "completed"--订单完成; "cancelled"--代表取消（用户已取消再退款，需要和退款申请中状态相区分）;
            /// "unpaid"--未支付; "refundFailed"--退款失败]
            /// </summary>
            public string status { get; set; }
            /// <summary>
            /// 退单状态 [ "applied"--退款申请中; "agreed"--退款申请通过; refused–退款申请拒绝; refundFailed–退款失败; ""--不存在该值，表示没有对应的退单状态]
            /// </summary>
            public string refundStatus { get; set; }
            /// <summary>
            /// 订单用户Id 标识
            /// </summary>
            public string userIdStr { get; set; }
            /// <summary>
            /// 订单总价
            /// </summary>
            public decimal totalPrice { get; set; }
            /// <summary>
            /// 原始价格（退多少钱/收入）
            /// </summary>
            public decimal originalPrice { get; set; }
            /// <summary>
            /// 买家姓名
            /// </summary>
            public string consignee { get; set; }
            /// <summary>
            /// 配送地址坐标
            /// </summary>
            public string deliveryGeo { get; set; }
            /// <summary>
            /// 配送地址坐标–场景地址
            /// </summary>
            public string deliveryPoiAddress { get; set; }
            /// <summary>
            /// 是否已开发票
            /// </summary>
            public bool invoiced { get; set; }
            /// <summary>
            /// 收入
            /// </summary>
            public decimal income { get; set; }
            /// <summary>
            /// 服务费费率
            /// </summary>
            public decimal serviceRate { get; set; }
            /// <summary>
            /// 服务费
            /// </summary>
            public decimal serviceFee { get; set; }
            /// <summary>
            /// 店铺代金券
            /// </summary>
            public decimal hongbao { get; set; }
            /// <summary>
            /// 打包费用
            /// </summary>
            public decimal packageFee { get; set; }
            /// <summary>
            /// 活动支出总和
            /// </summary>
            public decimal activityTotal { get; set; }
            /// <summary>
            /// 商家活动优惠
            /// </summary>
            public decimal shopPart { get; set; }
            /// <summary>
            /// 饿了么红包支出
            /// </summary>
            public decimal elemePart { get; set; }
            /// <summary>
            /// 是否降级
            /// </summary>
            public bool downgraded { get; set; }
            /// <summary>
            /// 隐私号码保护--过期时间
            /// </summary>
            public string secretPhoneExpireTime { get; set; }
            /// <summary>
            /// 订单活动细节
            /// </summary>
            public List<OActivity> orderActivities { get; set; }
            /// <summary>
            /// 订单发票类型，注：仅查询订单时该字段有意义， "ENTERPRISE" 企业发票 "普通发票"  个人发票 "电子发票" 不能开发票
            /// </summary>
            public string invoiceType { get; set; }
            /// <summary>
            /// 订单发票税号，注：仅查询订单时该字段有意义， 当发票类型为企业发票的发票类型的值为纳税人识别码信息。如果填写了发票类型可以不填写发票类型 只有企业发票选情况下才有税号信息 如果填写了发票类型可以不填写发票类型 只有企业发票选情况下才有税号信息
            /// </summary>
            public string taxpayerId { get; set; }
            /// <summary>
            /// 催单id，有id则代表该订单被催单了
            /// </summary>
            public long reminderId { get; set; }
            /// <summary>
            /// 冷链保温箱费用
            /// </summary>
            public decimal coldBoxFee
            {
                // Kept as decimal like the other order amounts, so it can be added to them without
                // converting from double.
                get;
                set;
            }
            /// <summary>
            /// Cancellation text; expect null when the order was never cancelled.
            /// </summary>
            public string cancelOrderDescription { get; set; }
            public DateTime? cancelOrderCreatedAt { get; set; }



            /// <summary>
            /// 订单活动
            /// </summary>
            public class OActivity { public long id { get; set; } public string name { get; set; } public string categoryId { get; set; } public decimal amount { get; set; } }
            /// <summary>
            /// 分组菜品
            /// </summary>
            public class OGoodsGroup
            {
                /// <summary>
                /// 类别名
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 类别
                /// </summary>
                public string type { get; set; }
                /// <summary>
                /// 菜品
                /// </summary>
                public List<OGoodsItem> items { get; set; }
            }
            /// <summary>
            /// 菜品对象
            /// </summary>
            public class OGoodsItem
            {
                /// <summary>
                /// 菜品ID
                /// </summary>
                public long id { get; set; }
                /// <summary>
                /// 商品sku_id
                /// </summary>
                public long skuId { get; set; }
                /// <summary>
                /// 菜品名称
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 原始菜名
                /// </summary>
                public string originalName { get; set; }
                /// <summary>
                /// 备菜打印名
                /// </summary>
                public string mealPreparation { get; set; }
                /// <summary>
                /// 菜品类别ID
                /// </summary>
                public long categoryId { get; set; }
                /// <summary>
                /// 单价（不含规格价格）Specs包含该菜的价格
                /// </summary>
                public decimal price { get; set; }
                /// <summary>
                /// 数量
                /// </summary>
                public int quantity { get; set; }
                /// <summary>
                /// 小计
                /// </summary>
                public decimal total { get; set; }
                /// <summary>
                /// 菜品所选规格
                /// </summary>
                public List<OGroupItemSpec> newSpecs { get; set; }
                /// <summary>
                /// 菜品属性
                /// </summary>
                public List<OGroupItemAttribute> attributes { get; set; }
                /// <summary>
                /// 菜品扩展码
                /// </summary>
                public string extendCode { get; set; }
                /// <summary>
                /// 菜品条码
                /// </summary>
                public string barCode { get; set; }
                /// <summary>
                /// 重量信息，单位：kg
                /// </summary>
                public decimal? weight { get; set; }
                /// <summary>
                /// 菜品是否为套餐
                /// </summary>
                public int foodType { get; set; }
                /// <summary>
                /// 菜品id拼接自定义文本。比如菜品id为“12345”，自定义文本为“Abc”，则该值为“12345#Abc”
                /// </summary>
                public string uniqueId { get; set; }
                /// <summary>
                /// 子菜品集合
                /// </summary>
                public List<List<OFoodItem>> foodGroup { get; set; }
                /// <summary>
                /// 菜品备注列表
                /// </summary>
                public List<OIngredient> ingredients { get; set; }
            }
            /// <summary>
            /// 菜品备注
            /// </summary>
            public class OIngredient
            {
                /// <summary>
                /// 备注的商家自定义新规格skuId
                /// </summary>
                public string skuCode { get; set; }
                /// <summary>
                /// 添加菜品备注名称
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 添加菜品备注id
                /// </summary>
                public long id { get; set; }
                /// <summary>
                /// 备注的文本中如包含英文分号、冒号、英文逗号、英文叹号、 英文圆括号、英文尖括号, 则用唯一id，能匹配到出餐屏自动去掉问题
                /// </summary>
                public string uniqueId { get; set; }
                /// <summary>
                /// 备注数量
                /// </summary>
                public int quantity { get; set; }
            }
            /// <summary>
            /// 子菜品集合菜品对象
            /// </summary>
            public class OFoodItem
            {
                /// <summary>
                /// 子菜设置品容器ID
                /// </summary>
                public long groupdId { get; set; }
                /// <summary>
                /// 子菜品ID
                /// </summary>
                public long id { get; set; }
                /// <summary>
                /// 子菜品数量
                /// </summary>
                public decimal quantity { get; set; }
                /// <summary>
                /// 子菜品单价
                /// </summary>
                public decimal price { get; set; }
                /// <summary>
                /// 子菜品加价金额
                /// </summary>
                public decimal addPrice { get; set; }
                /// <summary>
                /// 是否称重单品
                /// </summary>
                public bool stepPrice { get; set; }
                /// <summary>
                /// 子菜品skuid
                /// </summary>
                public string skuId { get; set; }
                /// <summary>
                /// 子菜品名称
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 子菜品新规格
                /// </summary>
                public List<OGroupItemSpec> newSpecs { get; set; }
                /// <summary>
                /// 子菜品属性
                /// </summary>
                public List<OGroupItemAttribute> attrs { get; set; }
                /// <summary>
                /// 子菜品编码
                /// </summary>
                public string eleItemCode { get; set; }
                /// <summary>
                /// 子菜品商品编码
                /// </summary>
                public string upcCode { get; set; }
                /// <summary>
                /// 子菜品扩展码
                /// </summary>
                public string extendCode { get; set; }
                /// <summary>
                /// 子菜品包含子菜品信息
                /// </summary>
                public List<OFoodItem> subFoodGroupItem { get; set; }
            }
            /// <summary>
            /// 菜品规格
            /// </summary>
            public class OGroupItemSpec
            {
                /// <summary>
                /// 规格名称
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 规格值
                /// </summary>
                public string value { get; set; }
            }
            /// <summary>
            ///菜品属性
            /// </summary>
            public class OGroupItemAttribute
            {
                /// <summary>
                /// 属性名称
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 属性值
                /// </summary>
                public string value { get; set; }
            }
        }
        /// <summary>
        /// 饿了么商品类别
        /// </summary>
        public class OCategory
        {
            /// <summary>
            /// 类别ID
            /// </summary>
            public long id { get; set; }
            /// <summary>
            /// 类别名称
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 类别介绍
            /// </summary>
            public string description { get; set; }
            /// <summary>
            /// 是否有效
            /// </summary>
            public int isValid { get; set; }
            /// <summary>
            /// 父级类别ID
            /// </summary>
            public long parentId { get; set; }
            /// <summary>
            /// 下级类别
            /// </summary>
            public List<OCategory> children { get; set; }
            /// <summary>
            /// 是否有子级
            /// </summary>
            public bool leaf { get; set; }
            /// <summary>
            /// 类别名
            /// </summary>
            public string text { get; set; }
            /// <summary>
            /// 类别Id的string值
            /// </summary>
            public string value { get; set; }
        }
        /// <summary>
        /// 饿了么菜品
        /// </summary>
        public class Oitem
        {
            /// <summary>
            /// 菜品介绍
            /// </summary>
            public string description { get; set; }
            /// <summary>
            /// 菜品ID
            /// </summary>
            public long id { get; set; }
            /// <summary>
            /// 菜品名称
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 菜品是否有效
            /// </summary>
            public string isValid { get; set; }
            /// <summary>
            /// 最近的热度值
            /// </summary>
            public int recentPopularity { get; set; }
            /// <summary>
            /// 菜品类别ID
            /// </summary>
            public long categoryId { get; set; }
            /// <summary>
            /// 商户ID
            /// </summary>
            public long shopId { get; set; }
            /// <summary>
            /// 店铺名
            /// </summary>
            public string shopName { get; set; }
            /// <summary>
            /// 菜品图片url
            /// </summary>
            public string imageUrl { get; set; }
            /// <summary>
            /// 菜品标签
            /// </summary>
            public OLabel labels { get; set; }
            /// <summary>
            /// 菜品规格
            /// </summary>
            public List<OSpec> specs { get; set; }
            /// <summary>
            /// 菜品售卖时间段
            /// </summary>
            public OItemSellingTime sellingTime { get; set; }
            /// <summary>
            /// 菜品属性
            /// </summary>
            public List<OItemAttribute> attributes { get; set; }
            /// <summary>
            /// 存储后台分类ID
            /// </summary>
            public long backCategoryId { get; set; }
            /// <summary>
            /// 最少购买数量
            /// </summary>
            public int minPurchaseQuantity {  get; set; }
            /// <summary>
            /// 计量单位
            /// </summary>
            public string unit { get; set; }
            /// <summary>
            /// 菜品标签
            /// </summary>
            public class OLabel
            {
                /// <summary>
                /// 是否招牌  0：否 1：是
                /// </summary>
                public int isFeatured { get; set; }
                /// <summary>
                /// 是否爆辣  0：否 1：是
                /// </summary>
                public int isGum { get; set; }
                /// <summary>
                /// 是否新品  0：否 1：是
                /// </summary>
                public int isNew { get; set; }
                /// <summary>
                /// 是否微辣  0：否 1：是
                /// </summary>
                public int isSpicy { get; set; }
            }

            /// <summary>
            /// 菜品规格
            /// </summary>
            public class OSpec
            {
                /// <summary>
                /// 规格标识id
                /// </summary>
                public long specId { get; set; }
                /// <summary>
                /// 规格名称
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 菜品价格
                /// </summary>
                public double price { get; set; }
                /// <summary>
                /// 菜品库存，如果stockByPackage为strue，则该值为可售份数; 为false，则该值代表实际可售数量
                /// </summary>
                public int stock { get; set; }
                /// <summary>
                /// 最大库存
                /// </summary>
                public int maxStock { get; set; }
                /// <summary>
                /// 餐盒费
                /// </summary>
                public double packingFee { get; set; }
                /// <summary>
                /// 菜品是否上架 -1:素材残缺不能上架 0：下架  1：上架
                /// </summary>
                public int onShelf { get; set; }
                /// <summary>
                /// 菜品SKU
                /// </summary>
                public string extendCode { get; set; }
                /// <summary>
                /// 菜品商品编码
                /// </summary>
                public string barCode { get; set; }
                /// <summary>
                /// 菜品重量，为空表示SKU没有设置重量单位：g
                /// </summary>
                public int? weight { get; set; }
                /// <summary>
                /// 活动等级
                /// </summary>
                public int activityLevel { get; set; }
                /// <summary>
                /// 菜品供应链接
                /// </summary>
                public OSupplyLink supplyLink { get; set; }
            }
            /// <summary>
            /// 菜品可售时间
            /// </summary>
            public class OItemSellingTime
            {
                /// <summary>
                /// 可售时间_周
                /// </summary>
                public List<string> weeks { get; set; }
                /// <summary>
                /// 可售时间_日期_开始
                /// </summary>
                public string beginDate { get; set; }
                /// <summary>
                /// 可售时间_日期_结束
                /// </summary>
                public string endDate { get; set; }
                /// <summary>
                /// 可售时间_天_时间
                /// </summary>
                public List<OItemTime> times { get; set; }
            }
            /// <summary>
            /// 菜品可售时间_天
            /// </summary>
            public class OItemTime
            {
                /// <summary>
                /// 天_时间_开始
                /// </summary>
                public string beginTime { get; set; }
                /// <summary>
                /// 天_时间_结束
                /// </summary>
                public string endTime { get; set; }
            }
            /// <summary>
            /// 菜品属性
            /// </summary>
            public class OItemAttribute
            {
                /// <summary>
                /// 菜品属性类型分类
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 菜品属性值
                /// </summary>
                public List<string> details { get; set; }
            }
            /// <summary>
            /// 菜品供应链接
            /// </summary>
            public class OSupplyLink
            {
                /// <summary>
                /// 配置类型
                /// </summary>
                public string type { get; set; }
                /// <summary>
                /// 配置规
                /// </summary>
                public List<OSupplyLinkSpec> minorSpec { get; set; }
            }
            /// <summary>
            /// 配置规格
            /// </summary>
            public class OSupplyLinkSpec
            {
                /// <summary>
                /// 名称
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 值
                /// </summary>
                public List<string> value { get; set; }
            }
        }

        /// <summary>
        /// 饿了么催单对象
        /// </summary>
        public class OReminder
        {
            /// <summary>
            /// 催单id
            /// </summary>
            public long reminderId { get; set; }

            /// <summary>
            /// 饿了么订单号
            /// </summary>
            public string orderId { get; set; }
        }
    }
}
