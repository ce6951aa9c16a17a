using System;
using System.Collections.Generic;
using System.Reflection;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Catalogues of configuration key strings, grouped by module. The string value of each
    /// constant, not its C# name, is the stored key. Renaming a constant leaves stored data alone,
    /// but editing a string orphans any rows saved under the old value.
    /// </summary>
    public static class DictionaryDataKeys
    {

        /// <summary>
        /// 定义基类
        /// </summary>
        public abstract class BaseKeys
        {
            /// <summary>
            /// 缓存
            /// </summary>
            private static Dictionary<string, List<string>> _fieldsMapping = new Dictionary<string, List<string>>();

            /// <summary>
            /// 锁字段
            /// </summary>
            private static object locker = new object();

            /// <summary>
            /// Keys
            /// </summary>
            public virtual List<string> Keys
            {
                // Builds the list of this subclass's public static field values once, then returns
                // the cached list. An example is the result for SystemKeys.
                get
                {
                    // GetType gives the runtime subclass, so each derived keys class gets its own
                    // cache entry even though the property is declared on the base.
                    Type type = this.GetType();
                    // The full type name is the cache key. For a nested class it includes the
                    // outer class, as in "DALLALIN.RMS.DTO.DictionaryDataKeys+SystemKeys", so
                    // same-named classes in different namespaces do not collide.
                    string key = type.ToString();

                    // A class with no public static fields still yields an empty list, and that
                    // empty list is cached too.
                    List<string> keys = new List<string>();
                    // The lookup runs without taking the lock. Two first calls at the same time
                    // can each build a list, and the one stored last is kept. Both lists hold the
                    // same values.
                    if (_fieldsMapping.ContainsKey(key))
                    {
                        // The cached list instance itself is returned, not a copy. A caller that
                        // adds or removes items changes what every later caller of Keys sees for
                        // this type.
                        keys = _fieldsMapping[key];
                    }
                    else
                    {
                        // GetFields with no binding flags returns public instance and public
                        // static fields declared here. It does not return static fields of
                        // BaseKeys, so the private cache and lock never appear. Field order is not
                        // a guaranteed order, so callers should not depend on list order.
                        FieldInfo[] fieldInfos = type.GetFields();
                        foreach (FieldInfo fieldInfo in fieldInfos)
                        {
                            // Const fields are public and static, so every const string above is
                            // included. Any public instance field would be skipped.
                            if (fieldInfo.IsPublic && fieldInfo.IsStatic)
                            {
                                // For a const, GetValue returns the literal, so the list holds key
                                // strings. Examples are "snack_dining_table" and
                                // "WaimaiDiningTable". A null static value here would throw on
                                // ToString.
                                keys.Add(fieldInfo.GetValue(this).ToString());
                            }
                        }

                        // Only the store into the shared dictionary is serialized; the reflection
                        // work above runs outside the lock.
                        lock (locker)
                        {
                            // The indexer overwrites rather than adds, so a second thread that
                            // built the same list does not throw on a duplicate key.
                            _fieldsMapping[key] = keys;
                        }
                    }
                    // Returns either the freshly built list or the cached one; both are the same
                    // instance as the dictionary entry after the first call.
                    return keys;
                }
            }
        }

        /// <summary>
        /// 系统配置表Key
        /// </summary>
        public sealed class SystemKeys : BaseKeys
        {
            /// <summary>
            /// 套餐门店关系明细 
            /// </summary>
            public const string prt_package_item = "prt_package_item";
            /// <summary>
            /// 套餐菜品分组关系
            /// </summary>
            public const string prt_package_maintoitem = "prt_package_maintoitem";
            /// <summary>
            /// This key has no description. It is still picked up by Keys, like every const in this
            /// class.
            /// </summary>
            public const string prt_dish_price = "prt_dish_price";

            /// <summary>
            /// This key is picked up by Keys like the others; the meaning of its stored value is
            /// defined by whatever reads it.
            /// </summary>
            public const string no_order_allow_dayset = "no_order_allow_dayset";
            /// <summary>
            /// 套餐
            /// </summary>
            public const string prt_package_details = "prt_package_details";
            /// <summary>
            /// 结算交班配置
            /// </summary>
            public const string settlement_shift_exchange_setting = "settlement_shift_exchange_setting";

            /// <summary>
            /// 打印流程控制程序是否运行标识符
            /// </summary>
            public const string print_center_run_flag = "print_center_run_flag";

            /// <summary>
            /// 最后一次全量数据同步时间
            /// </summary>
            public const string last_all_data_sync_time = "last_all_data_sync_time";

            /// <summary>
            /// API 是否运行标识符
            /// </summary>
            public const string api_run_flag = "api_run_flag";

            /// <summary>
            /// 外卖订单已送达时自动进行结算
            /// </summary>
            public const string TakeoutSettleForSent = "TakeoutSettleForSent";

            /// <summary>
            /// 预订外卖齐餐前几分钟结账
            /// </summary>
            public const string BookTakeoutSettleBeforeHandMinutes = "BookTakeoutSettleBeforeHandMinutes";

            /// <summary>
            /// 外卖单上打印优惠信息
            /// </summary>
            public const string TakeoutPrintNoPreferential = "TakeoutPrintPreferential";

            /// <summary>
            /// 打印厨打外卖单不打印外卖包装盒信息
            /// </summary>
            public const string TakeoutNotPrintPackageBox = "TakeoutNotPrintPackageBox";

            /// <summary>
            /// 自动接入第三方订单自动开台
            /// </summary>
            public const string OpenTableAfterAutoImport = "OpenTableAfterAutoImport";

            /// <summary>
            /// 自动接入第三方订单菜品播放提示音
            /// </summary>
            public const string AutoPlayImportOnlineDishVoice = "AutoPlayImportOnlineDishVoice";

            /// <summary>
            /// 快餐模式扫码支付确认页面收银员不在线轮询提示语音
            /// </summary>
            public const string SnackScanPayPageVoiceReminder = "SnackScanPayPageVoiceReminder";

            /// <summary>
            /// 占位时自动打印占位单
            /// </summary>
            public const string TableTakeupEnablePrint = "TableTakeupEnablePrint";

            /// <summary>
            /// 占位时，自动打印占位单的打印机名称
            /// </summary>
            public const string TableTakeupSelectPrinters = "TableTakeupSelectPrinters";

            /// <summary>
            /// 美团自动导入加菜菜品的默认操作项
            /// </summary>
            public const string MeituanDefaultProduct = "MeituanDefaultProduct";

            /// <summary>
            /// 台位费、茶位费、快餐押金
            /// </summary>
            public const string SnackDepositDish = "SnackDepositDish";

            /// <summary>
            /// 开启厨房单屏配置
            /// </summary>
            public const string EnableKds = "EnableKds";

            /// <summary>
            /// 抖音自动导入加菜菜品的默认操作项
            /// </summary>
            public const string DouyinTakeoutDefaultProduct = "DouyinTakeoutDefaultProduct";

            /// <summary>
            /// 超级多菜流程
            /// </summary>
            public const string CrossDishFlow = "CrossDishFlow";

            /// <summary>
            /// 发卡强制要求会员手机
            /// </summary>
            public const string SendCardMobileRequired = "SendCardMobileRequired";

            /// <summary>
            /// 多少金额以上走充值审核流程
            /// </summary>
            public const string MemberRechargeNeedConfirmAmt = "MemberRechargeNeedConfirmAmt";

            /// <summary>
            /// 会员发卡自动带出卡号
            /// </summary>
            public const string SendCardNoByMobile = "SendCardNoByMobile";

            /// <summary>
            /// 发卡界面已存在会员才能输入卡面编号
            /// </summary>
            public const string SendCardCardFaceNumberAllowEdit = "SendCardCardFaceNumberAllowEdit";

            /// <summary>
            /// 桌台显示烧台合计
            /// </summary>
            public const string ShowTableTotalAmount = "ShowTableTotalAmount";

            /// <summary>
            /// 桌台上显示应收或者实收
            /// </summary>
            public const string TableShowAmountType = "TableShowAmountType";

            /// <summary>
            /// 扫码点餐支付页面优先使用微信会员支付方式
            /// </summary>
            public const string WxPayPageUseWxMemberType = "WxPayPageUseWxMemberType";

            /// <summary>
            /// 点餐界面隐藏订单菜品金额
            /// </summary>
            public const string HideTableOrderAmount = "HideTableOrderAmount";

            /// <summary>
            /// 消费完成后自动结算（快餐线上支付自动结算）
            /// </summary>
            public const string AutoSettleAfterPay = "AutoSettleAfterPay";

            /// <summary>
            /// 销售报表隐藏金额
            /// </summary>
            public const string SaleReportHideAmout = "SaleReportHideAmout";

            /// <summary>
            /// 快餐预定预售堂食单类型
            /// </summary>
            public const string SnackRoomEatShowMode = "SnackRoomEatShowMode";

            /// <summary>
            /// 展示会员条码支付成功后，自动结账
            /// </summary>
            public const string AutoSettleForOnlinePay = "AutoSettleForOnlinePay";

            /// <summary>
            /// 展示调用计算器支付成功后，自动结账
            /// </summary>
            public const string AutoSettleForScanPay = "AutoSettleForScanPay";

            /// <summary>
            /// 会员扫码支付成功后，自动结账
            /// </summary>
            public const string AutoSettleForMemberPay = "AutoSettleForMemberPay";

            /// <summary>
            /// 快餐会员扫码支付成功后，自动结账
            /// </summary>
            public const string SnackAutoSettleForMemberPay = "SnackAutoSettleForMemberPay";

            /// <summary>
            ///RFID 的方式: 手动使用
            /// </summary>
            public const string RfidUseManual = "RfidUseManual";

            /// <summary>
            /// RFID 的方式:绑定成功后进行提示
            /// </summary>
            public const string RfidBindSuccessRemind = "RfidBindSuccessRemind";

            /// <summary>
            /// 存酒几天内到期提示
            /// </summary>
            public const string StoreWineExpiredRemainDays = "StoreWineExpiredRemainDays";

            /// <summary>
            /// 现金自动收银（现金支付方式，支付成功自动结账）
            /// </summary>
            public const string AutoSettleCashSaler = "AutoSettleCashSaler";

            /// <summary>
            /// 快餐模式下自动结账
            /// </summary>
            public const string SnackAutoSettlePayment = "SnackAutoSettlePayment";

            /// <summary>
            /// 结账时已停止时间区间的业务判定规则(1-算营业额 2-不算营业额)
            /// </summary>
            public const string OrderBusinessTimespanBelongRule = "OrderBusinessTimespanBelongRule";

            /// <summary>
            /// 结账时已停止时间区间的业务判定规则的配置
            /// </summary>
            public const string OrderBusinessTimespanBelongRuleConfig = "OrderBusinessTimespanBelongRuleConfig";

            /// <summary>
            /// 餐到付款方式
            /// </summary>
            public const string CanDaoPaymentId = "CanDaoPaymentId";

            /// <summary>
            /// 结账时不可享受折扣的支付方式
            /// </summary>
            public const string NoDiscountPaymentIds = "NoDiscountPaymentIds";

            /// <summary>
            /// 结账时不可享受会员优惠的支付方式
            /// </summary>
            public const string NoMemberPreferentialPaymentIds = "NoMemberPreferentialPaymentIds";

            /// <summary>
            /// 外卖的重打单采用本地打印
            /// </summary>
            public const string TakeoutRePrintByLocal = "TakeoutRePrintByLocal";

            /// <summary>
            /// 兼容pos.exe的登获方式
            /// </summary>
            public const string pos_login_way = "pos_login_way";

            /// <summary>
            /// 会员线上预定可选打折默认方式
            /// </summary>
            public const string online_book_default_discount_schemes = "online_book_default_discount_schemes";

            /// <summary>
            /// 自动日结开关
            /// </summary>
            public const string auto_settlement = "auto_settlement";

            /// <summary>
            /// 自动日结时间设置
            /// </summary>
            public const string auto_settlement_time = "auto_settlement_time";

            /// <summary>
            /// "时间限定单使用的时间与当前时间不一致时不允许点菜"
            /// </summary>
            public const string limit_order_dish_by_business_not_equal = "limit_order_dish_by_business_not_equal";

            /// <summary>
            /// "结账当前日期营业餐次所属的营业中的时间限定单时，操作员的当前日期大于营业中的时间限定单的结束日期时不允许结账?"
            /// </summary>
            public const string limit_settlement_now_allow_over_nowdate = "limit_settlement_now_allow_over_nowdate";

            /// <summary>
            /// 数据清理:自动清除保留的历史明细天数(含传输信息)
            /// </summary>
            public const string data_clearing = "data_clearing";

            /// <summary>
            /// 开票:发票允许最大限额
            /// </summary>
            public const string invoice_max_money = "invoice_max_money";

            /// <summary>
            /// 结账时打印
            /// </summary>
            public const string settlement_with_print = "settlement_with_print";

            /// <summary>
            /// 启动菜品销售数量统计
            /// </summary>
            public const string enable_sale_schemes = "enable_sale_schemes";

            /// <summary>
            /// 菜品销售:启动前天销售审核
            /// </summary>
            public const string enable_sale_anti_audit = "enable_sale_anti_audit";

            /// <summary>
            /// 菜品销售:随订单自动更新前天菜品销售数量
            /// </summary>
            public const string enable_sale_update = "enable_sale_update";

            /// <summary>
            /// 房台编码自动生成：是否自动生成
            /// </summary>
            public const string enable_auto_code = "enable_auto_code";

            /// <summary>
            /// 房台编码自动生成：编号长度
            /// </summary>
            public const string auto_code_length = "auto_code_length";

            /// <summary>
            /// 房台编码自动生成：规则:为数字时自动累加
            /// </summary>
            public const string rule_code_length = "rule_code_length";

            /// <summary>
            /// 启动房台包干计数
            /// </summary>
            public const string enable_tab_control_count = "enable_tab_control_count";

            /// <summary>
            /// 套餐布菜线
            /// </summary>
            public const string prt_package_main = "prt_package_main";

            /// <summary>
            /// 启动顾客数量限定计划方案
            /// </summary>
            public const string enable_dcb = "enable_dcb";

            /// <summary>
            /// 日志文件保留天数
            /// </summary>
            public const string LogFilesReserveDay = "LogFilesReserveDay";

            /// <summary>
            /// 自动更新预定单的时间（分钟）
            /// </summary>
            public const string AutoUpdateBookOrderInterval = "AutoUpdateBookOrderInterval";

            /// <summary>
            /// 支付宝自动处理时间（秒）
            /// </summary>
            public const string DealAlipayOrderInterval = "DealAlipayOrderInterval";

            /// <summary>
            /// 用于web api的端口号
            /// </summary>
            public const string WebAPIPortKey = "WebAPIPortKey";

            /// <summary>
            /// 用于API的ip列表
            /// </summary>
            public const string ServiceIPListKey = "ServiceIPListKey";
            /// <summary>
            /// Http并发数
            /// </summary>
            public const string HttpConcurrencyCount = "http_concurrency_count";

            /// <summary>
            /// 数据传输上传单个表每次最大数据量
            /// </summary>
            public const string DataSyncUploadPerDataCount = "datasync_upload_per_data_count";

            /// <summary>
            /// 数据传输上传计时器间隔时间
            /// </summary>
            public const string DataSyncUploadTimerInterval = "datasync_upload_timer_interval";

            /// <summary>
            /// 数据传输下载计时器间隔时间
            /// </summary>
            public const string DataSyncDownloadTimerInterval = "datasync_download_timer_interval";


            /// <summary>
            /// 数据上传轮询间隔时间
            /// </summary>
            public const string DiningOrderUploadInterval = "DiningOrderUploadInterval";

            /// <summary>
            /// 数据下载轮询间隔时间
            /// </summary>
            public const string DownloadOnlineOrderInterval = "DownloadOnlineOrderInterval";

            /// <summary>
            /// 台位超时分钟数
            /// </summary>
            public const string TableOutOfTimeMinutes = "TableOutOfTimeMinutes";

            /// <summary>
            /// This const is listed by Keys even without a summary.
            /// </summary>
            public const string WriteApiRequestLogTime = "WriteApiRequestLogTime";

            /// <summary>
            /// 微信当面付扫用户的条码
            /// </summary>
            public const string WXQrCodeUseMemberScan = "WXQrCodeUseMemberScan";

            /// <summary>
            /// 每天清数据时间
            /// </summary>
            public const string DownloadDataClearTime = "DownloadDataClearTime";

            /// <summary>
            /// 微信扫码框轮询间隔（秒）
            /// </summary>
            public const string WXBusinessScanInterval = "WXBusinessScanInterval";

            /// <summary>
            /// 外卖接入数据处理的间隔时间
            /// </summary>
            public const string TakeoutBusinessInterval = "TakeoutBusinessInterval";

            /// <summary>
            /// The stored key is "give_money_service_fee", not the constant's name. Lookups by raw
            /// string must use that value.
            /// </summary>
            public const string PresentInServiceFee = "give_money_service_fee";

            /// <summary>
            /// 默认是开启数据上传的压缩的
            /// </summary>
            public const string UpLoadDataWithCompress = "upload_data_with_compress";


            /// <summary>
            /// 是否开启饿了么自动接单
            /// </summary>
            public const string EnabledElmAutoAcceptOrder = "EnabledElmAutoAcceptOrder";

            /// <summary>
            /// 是否开启抖音自动接单
            /// </summary>
            public const string EnabledDyAutoAcceptOrder = "EnabledDyAutoAcceptOrder";

            /// <summary>
            /// 是否开启京东自动接单
            /// </summary>
            public const string EnabledJdAutoAcceptOrder = "EnabledJdAutoAcceptOrder";

            /// <summary>
            /// 是否开启美团自动接单
            /// </summary>
            public const string EnabledCdAutoAcceptOrder = "EnabledCdAutoAcceptOrder";

            /// <summary>
            /// 是否开启自动确认赠送菜品
            /// </summary>
            public const string AutoConfirmGiveDish = "AutoConfirmGiveDish";

            /// <summary>
            /// 是否开启卡内余额限制现金充值
            /// </summary>
            public const string EnabledCardMoneyLimit = "EnabledCardMoneyLimit";

            /// <summary>
            /// 开台开启加菜二次确认
            /// </summary>
            public const string EnabledOrderManyTimesRemind = "EnabledOrderManyTimesRemind";

            /// <summary>
            /// 点菜导入外带包装盒
            /// </summary>
            public const string OrderDishAutoImportPackageBox = "OrderDishAutoImportPackageBox";

            /// <summary>
            /// 餐厅营业结束 后厨菜品自动划菜
            /// </summary>
            public const string CloseRestaurantOrderDishAutoHuang = "CloseRestaurantOrderDishAutoHuang";

            ///<summary>
            ///点菜时，是否显示预定信息
            ///</summary>
            public const string EnabledShowBook = "EnabledShowBook";

            ///<summary>
            ///开台时，选择台位自动开台
            ///</summary>
            public const string IsClickEmptyTableAutoOpenTable = "IsClickEmptyTableAutoOpenTable";

            ///<summary>
            ///加菜时，自动折扣
            ///</summary>
            public const string AddDishAutoDiscount = "AddDishAutoDiscount";

            /// <summary>
            /// 启动自动日结
            /// </summary>
            public const string EnabledAutoDaySettlement = "EnabledAutoDaySettlement";

            /// <summary>
            /// 启动退出打印要确认下退菜人的权限
            /// </summary>
            public const string EnabledExitKitPrintConfirmUser = "EnabledExitKitPrintConfirmUser";

            /// <summary>
            /// 自动日结模式（1-自动判断 2-间隔N天）
            /// </summary>
            public const string AutoDaySettlementDayType = "AutoDaySettlementDayType";

            /// <summary>
            /// 自动日结时间
            /// </summary>
            public const string AutoDaySettlementTime = "AutoDaySettlementTime";

            /// <summary>
            /// 卡内余额允许现金充值的最大金额
            /// </summary>
            public const string CardMoneyLimit = "CardMoneyLimit";

            /// <summary>
            /// 菜品类型统计方式（实点数 规范实点数）
            /// </summary>
            public const string DailyReportDishTypeStatisticsType = "DailyReportDishTypeStatisticsType";

            /// <summary>
            /// 优享卡默认方式开的退现
            /// </summary>
            public const string DefaultReturnAmount = "DefaultReturnAmount";

            /// <summary>
            /// 启动券码固定金额最大使用模式
            /// </summary>
            public const string ThirdFixedTicketIsMaxUse = "ThirdFixedTicketIsMaxUse";

            /// <summary>
            /// 可退商家标识 1 提:退卡金额提到营业收入里面; 2 退 会员退卡金额不提;'
            /// </summary>
            public const string ReturnCardMoneyBusinessType = "ReturnCardMoneyBusinessType";

            /// <summary>
            /// 销售排行统计次数(1-按份数 2-按次数)
            /// </summary>
            public const string SaleReportDishGroupType = "SaleReportDishGroupType";

            /// <summary>
            /// 启动券码支付确认后自动结账
            /// </summary>
            public const string AutoCloseForThirdFixedTicketPayment = "AutoCloseForThirdFixedTicketPayment";

            /// <summary>
            /// 启用菜谱做法协同
            /// </summary>
            public const string CohereDishCookings = "CohereDishCookings";

            /// <summary>
            /// 菜品做法必须有一个
            /// </summary>
            public const string EnableDishCookingMustChoice = "EnableDishCookingMustChoice";

            /// <summary>
            /// 团购券码不需要关联订单类型可以直接结账 0 不需要 1需要
            /// </summary>
            public const string GroupTicketNotAutoOrder = "GroupTicketNotAutoOrder";

            /// <summary>
            /// 启用菜品永久售完
            /// </summary>
            public const string EnableForeverSaleout = "EnableForeverSaleout";

            /// <summary>
            /// 点菜输入工号时是否扫码二维码弹窗
            /// </summary>
            public const string FindOrderScanFetchCode = "FindOrderScanFetchCode";

            /// <summary>
            /// 资料管理参数设置（菜品是否必须上传图片）
            /// </summary>
            public const string DataManageSetting = "DataManageSetting";

            ///<summary>
            ///自动结账定时任务是否启动
            ///</summary>
            public const string AutoSettleAfterPayNMinuteRunFlag = "AutoSettleAfterPayNMinuteRunFlag";

            ///<summary>
            ///预定后可修改时间
            ///</summary>
            public const string BookReserveMunites = "BookReserveMunites";

            ///<summary>
            ///启用结账后限制时间内不可重复支付结账
            ///</summary>
            public const string EnableNotAllowRePaymentAfterSettleSomeMinutes = "EnableNotAllowRePaymentAfterSettleSomeMinutes";

            ///<summary>
            ///限制时间
            ///</summary>
            public const string NotAllowRePaymentAfterSettleMinutes = "NotAllowRePaymentAfterSettleMinutes";

            ///<summary>
            ///会员充值支付方式是否限制
            ///</summary>
            public const string IsMemberRechargePaymentPatternLimit = "IsMemberRechargePaymentPatternLimit";

            ///<summary>
            ///会员充值支付方式限制
            ///</summary>
            public const string MemberRechargeLimitPaymentPatternIdList = "MemberRechargeLimitPaymentPatternIdList";

            ///<summary>
            ///预订仅可第一台位点菜
            ///</summary>
            public const string IsBookOnlyFirstTableAddDish = "IsBookOnlyFirstTableAddDish";

            /// <summary>
            /// 帮助中心是否展示
            /// </summary>
            public const string IS_DISPLAY_HELP_CENTER = "IS_DISPLAY_HELP_CENTER";

            ///<summary>
            ///pos后台菜是否展示 KDS
            ///</summary>
            public const string IS_DISPLAY_MERCHANT_BACKEND = "IS_DISPLAY_MERCHANT_BACKEND";

            /// <summary>
            /// 点菜前台开台工号设置为必填
            /// </summary>
            public const string WaiterRequiredByOpenTable = "WaiterRequiredByOpenTable";

            /// <summary>
            /// 是否允许KDS 前厅 后厨 跨单操作
            /// </summary>
            public const string EnableKdsCrossDishOperation = "EnableKdsCrossDishOperation";

            /// <summary>
            /// 预结后是否可以继续点菜
            /// </summary>
            public const string IsAllowOrderDishAfterPreSettle = "IsAllowOrderDishAfterPreSettle";

            // <summary>
            // KDS厨房大屏是否隐藏退菜
            // </summary>
            public const string HideReturnOrderDish = "HideReturnOrderDish";
        }

        /// <summary>
        /// Ipad独有配置项
        /// </summary>
        public sealed class IpadConfigKeys : BaseKeys
        {           
            /// <summary>
            /// 下单后是否需要检查应上数量
            /// </summary>
            public const string IPAD_VERIFY_ORDER_DISH = "ipad_verify_order_dish";

            /// <summary>
            /// 自助点菜(扫微信码)的时候,自动开台
            /// </summary>
            public const string IPAD_SELF_HELP_AUTO_OPEN_TABLE = "ipad_self_help_auto_open_table";

            /// <summary>
            /// 菜品排序字段
            /// </summary>
            public const string IPAD_DISH_SORT_BY_KEY = "ipad_dish_sort_by";

            /// <summary>
            /// 菜品排序方向
            /// </summary>
            public const string IPAD_DISH_SORT_DIRECTION_KEY = "ipad_dish_sort_Direction";

            /// <summary>
            /// Logo图标
            /// </summary>
            public const string IPAD_LOG_ICO_KEY = "ipad_log_ico";

            /// <summary>
            /// Logo图标2
            /// </summary>
            public const string IPAD_LOG_ICO_KEY2 = "ipad_log_ico2";

            /// <summary>
            /// 下单成功之后菜品的增量是否要汇总（厨打是否汇总）
            /// </summary>
            public const string IPAD_DISH_SUMMARY_KEY = "ipad_dish_summary";

            /// <summary>
            /// 扫码模式无开台点菜按照微信配置点菜（当台位被锁定和已经展位就不处理）
            /// </summary>
            public const string IPAD_ORDER_DISH_FOLLOW_OPEN_TABLE_KEY = "ipad_order_dish_follow_open_table";

            /// <summary>
            /// 打印Logo图片
            /// </summary>            
            public const string MposLogo = "MposLogo";
        }

        /// <summary>
        /// 短信模块配置
        /// </summary>
        public sealed class SmsConfigKeys : BaseKeys
        {

            /// <summary>
            /// 短信供应商
            /// </summary>
            public const string SMS_SUPPLIER = "sms_supplier";

            /// <summary>
            /// 短信签名
            /// </summary>
            public const string SMS_SIGNATURE = "sms_signature";

            /// <summary>
            /// 短信接口登录名
            /// </summary>
            public const string SMS_LOGIN_NAME = "sms_login_name";

            /// <summary>
            /// 短信接口登录密码
            /// </summary>
            public const string SMS_LOGIN_PWD = "sms_login_pwd";

            /// <summary>
            /// 短信接口地址（供应商网关服务地址）
            /// </summary>
            public const string SMS_GATEWAY_URL = "sms_gateway_url";

            /// <summary>
            /// 日结接收短信的号码
            /// </summary>
            public const string SMS_DAY_SETTLEMENT_PHONES = "sms_day_settlement_phones";

            /// <summary>
            /// 短信保存时间
            /// </summary>
            public const string SMS_RETAIN_MONTHS = "sms_retain_months";

            /// <summary>
            /// 预订提醒时间 分钟
            /// </summary>
            public const string SMS_BOOK_REMIND_MIN = "sms_book_remind_min";

            /// <summary>
            /// 查询频率 小时
            /// </summary>
            public const string SMS_QUERY_FREQUENCY = "sms_query_frequency";

            /// <summary>
            /// 供应商更新标识，程序使用
            /// </summary>
            public const string SMS_NEED_UPDATE_RESOURCE = "sms_need_update_resource";
        }

        /// <summary>
        /// 快餐营销系统
        /// </summary>
        public sealed class SnackKeys : BaseKeys
        {
            /// <summary>
            /// 快餐:手机点菜虚拟桌号
            /// </summary>
            public const string SNACK_DINING_TABLE = "snack_dining_table";

            /// <summary>
            /// 快餐:第三方外卖虚拟桌号
            /// </summary>
            public const string THIRD_TAKEOUT_DINING_TABLE = "WaimaiDiningTable";

            /// <summary>
            /// 是否快餐模式
            /// </summary>
            public const string IS_SNACK_MODE = "is_snack_mode";

            /// <summary>
            /// 快餐界面风格
            /// </summary>
            public const string SNACK_UI_STYLE = "SNACK_UI_STYLE";

            /// <summary>
            /// 是否启用桌号
            /// </summary>
            public const string IS_TABLE_NUMBER = "is_table_number";

            /// <summary>
            /// 启用外卖超时提醒
            /// </summary>
            public const string TAKEOUT_REMIND = "takeout_remind";

            /// <summary>
            /// 外卖超时提醒分钟数
            /// </summary>
            public const string TAKEOUT_REMIND_WARN = "takeout_Remind_Warn";

            /// <summary>
            /// 外卖可送餐开始时间
            /// </summary>
            public const string SEND_BEGIN_TIME = "send_begin_time";

            /// <summary>
            /// 外卖送餐结束时间
            /// </summary>
            public const string SEND_END_TIME = "send_end_time";

            /// <summary>
            /// 外卖付款后 是否打印现金小票
            /// </summary>
            public const string SEND_PRINT_CASH_BILL = "send_print_cash_bill";

            /// <summary>
            /// 快餐模式是否需要显示网点编号和网点名称
            /// </summary>
            public const string SHOW_BRANDNO_NAME = "show_brandNo_name";

            /// <summary>
            /// 快餐模式是否需要输入人数
            /// </summary>

            public const string SNACK_INPUT_PERSON_NUM = "snack_input_person_num";

            /// <summary>
            /// 快餐结账提示信息
            /// </summary>

            public const string SnackSettleMessage = "SnackSettleMessage";

        }

        /// <summary>
        /// 餐饮营销系统
        /// </summary>
        public sealed class DiningConfigKeys : BaseKeys
        {
            /// <summary>
            /// 是否启用较常用单品打折银台可选，显示最大(年份，金额设置)
            /// </summary>
            public const string often_discount = "often_discount";

            /// <summary>
            /// 线上预定最少提前X分钟才能预定
            /// </summary>
            public const string online_order_reserve_time = "online_order_reserve_time";


            /// <summary>
            /// 预定间隔时间（分钟）(占用他人）
            /// </summary>
            public const string allow_book_interval = "allow_book_interval";

            /// <summary>
            /// 顾客范式设置(当日期改变时如何处理)
            /// </summary>
            public const string cut_change_rule_type = "cut_change_rule_type";

            /// <summary>
            /// 具体的处理规则
            /// </summary>
            public const string cut_change_rule = "cut_change_rule";

            /// <summary>
            /// 自动修改顾客范式
            /// </summary>
            public const string is_auto_cut_change = "is_auto_cut_change";

            /// <summary>
            /// 自动清除超时台位
            /// </summary>
            public const string is_auto_clear_table = "is_auto_clear_table";

            /// <summary>
            /// 自动标记时价、称重菜为海鲜菜
            /// </summary>
            public const string is_mark_serving_dish = "is_mark_serving_dish";

            /// <summary>
            /// 低消费时服务费计入低清费
            /// </summary>
            public const string is_fee_in_min_charge = "is_fee_in_min_charge";

            /// <summary>
            /// 结算开始时间
            /// </summary>
            public const string settlement_begin_time = "settlement_begin_time";

            /// <summary>
            /// 结算结束时间
            /// </summary>
            public const string settlement_end_time = "settlement_end_time";

            /// <summary>
            /// 做法对价格的影响是否走折扣
            /// </summary>
            public const string CookingNotUseCanRateDiscount = "CookingNotUseCanRateDiscount";
        }

        /// <summary>
        /// 餐饮营销系统可修改配置项
        /// </summary>
        public sealed class DiningConfigCanUpKeys : BaseKeys
        {
            /// <summary>
            /// 营业日期
            /// </summary>
            public const string CurrentBusinessDate = "current_business_date";
        }

        /// <summary>
        /// 数据库备份
        /// </summary>
        public sealed class DataBaseBackupKeys : BaseKeys
        {
            /// <summary>
            /// 日结后是否立即备份
            /// </summary>
            public const string backup_daysettlement_isauto = "backup_daysettlement_isauto";

            /// <summary>
            /// 计时备份
            /// </summary>
            public const string backup_timer_setting = "backup_timer_setting";

            /// <summary>
            /// 备份路径
            /// </summary>
            public const string backup_path = "backup_path";

            /// <summary>
            /// 备份保留记录数
            /// </summary>
            public const string backup_keepnum = "backup_keepnum";
        }

        /// <summary>
        /// 会员设置
        /// </summary>
        public sealed class MemberKeys : BaseKeys
        {
            /// <summary>
            /// 会员充值后是否自动打印小票(YES/NO)
            /// </summary>
            public const string enable_recharge_auto_print = "enable_recharge_auto_print";

            /// <summary>
            /// 启动会员密码校验
            /// </summary>
            public const string enable_member_pwd_check = "enable_member_pwd_check";

            /// <summary>
            /// 允许非即时消费
            /// </summary>
            public const string enable_not_immediate_consumption = "enable_not_immediate_consumption";

            /// <summary>
            /// 启用操作员指定
            /// </summary>
            public const string enable_staff_selected = "enable_staff_selected";

            /// <summary>
            /// 0--写：将磁卡设置为‘密码’   1--不写：读磁卡密码和输入的密码进行对比
            /// </summary>
            public const string build_card_pwd_value = "build_card_pwd_value";

            /// <summary>
            /// 磁卡密码值
            /// </summary>
            public const string card_pwd_value = "card_pwd_value";

            /// <summary>
            /// 启用当前会员指定
            /// </summary>
            public const string enable_card_selected = "enable_card_selected";

            /// <summary>
            /// ‘读卡机’   ‘写卡机’
            /// </summary>
            public const string read_card_type_value = "read_card_type_value";

            /// <summary>
            /// 磁卡必须是以某字符开头 如果没有设置则为空，或者没有此键
            /// </summary>
            public const string magcard_mask_value = "magcard_mask_value";

            /// <summary>
            /// ’NO’ 会员消费 YES 非会员消费
            /// </summary>
            public const string member_pay_no_discount = "member_pay_no_discount";

            /// <summary>
            /// ’NO’客人与积分卡会员的信息自动关联
            /// </summary>
            public const string book_cus_to_member = "book_cus_to_member";

            /// <summary>
            /// 会员类型
            /// </summary>
            public const string member_type_id = "member_type_id";
        }

        /// <summary>
        /// 日报营业统计banner设置
        /// </summary>
        public sealed class DayReportSetKeys : BaseKeys
        {
            /// <summary>
            /// Every const in this block becomes one entry of DayReportSetKeys.Keys. Adding a
            /// banner item only needs a new public const here.
            /// </summary>
            public const string day_rpt_cash_show = "day_rpt_cash_show";
            public const string day_rpt_stl_cash_show = "day_rpt_stl_cash_show";
            public const string day_rpt_recharge_cash_show = "day_rpt_recharge_cash_show";
            public const string day_rpt_credit_cash_show = "day_rpt_credit_cash_show";
            public const string day_rpt_book_cash_show = "day_rpt_book_cash_show";
            public const string day_rpt_return_card_cash_show = "day_rpt_return_card_cash_show";
            public const string day_rpt_return_dish = "day_rpt_return_dish";
            public const string day_rpt_present_dish = "day_rpt_present_dish";
            public const string day_rpt_amount = "day_rpt_amount";
            public const string day_rpt_discount_amount = "day_rpt_discount_amount";
            public const string day_rpt_manual_cut_amount = "day_rpt_manual_cut_amount";
            public const string day_rpt_small_amount = "day_rpt_small_amount";
            public const string day_rpt_dish_amount = "day_rpt_dish_amount";
            public const string day_rpt_time_out_amount = "day_rpt_time_out_amount";
            public const string day_rpt_fill_minimum_charge = "day_rpt_fill_minimum_charge";
            public const string day_rpt_free_fill_minimum_charge = "day_rpt_free_fill_minimum_charge";
            public const string day_rpt_service_fee = "day_rpt_service_fee";
            public const string day_rpt_free_service_fee = "day_rpt_free_service_fee";
            public const string day_rpt_time_charge = "day_rpt_time_charge";
            public const string day_rpt_should_pay = "day_rpt_should_pay";
            public const string day_rpt_fact_pay = "day_rpt_fact_pay";
            public const string day_rpt_virtual_pay = "day_rpt_virtual_pay";
            public const string day_rpt_bill_count = "day_rpt_bill_count";
            public const string day_rpt_per_bill_amount = "day_rpt_per_bill_amount";
            public const string day_rpt_per_bill_fact_amount = "day_rpt_per_bill_fact_amount";
            public const string day_rpt_per_bill_should_pay = "day_rpt_per_bill_should_pay";
            public const string day_rpt_person_count = "day_rpt_person_count";
            public const string day_rpt_per_person_amount = "day_rpt_per_person_amount";
            public const string day_rpt_per_person_fact_amount = "day_rpt_per_person_fact_amount";
            public const string day_rpt_per_person_should_pay = "day_rpt_per_person_should_pay";
            public const string day_rpt_no_show_zearo = "day_rpt_no_show_zearo";
            public const string day_rpt_show_percent = "day_rpt_show_percent";

        }

        /// <summary>
        /// 餐饮点菜时独有的全局可修改配置项
        /// </summary>
        public sealed class OrderDishConfigKeys : BaseKeys
        {

            /// <summary>
            /// ‘是’ 或 ‘否’开台时是否合并台位推送
            /// </summary>
            public const string MERGE_TABLE_WITH_VIRTUAL = "MERGE_TABLE_WITH_VIRTUAL";

            /// <summary>
            /// 是否启动计时费服务
            /// </summary>
            public const string ENABLED_TIMER_CHARGE = "ENABLED_TIMER_CHARGE";

            /// <summary>
            /// 计时费计入最低消费
            /// </summary>
            public const string IS_TIMER_CHARGE_IN_MIN_CHARGE = "IS_TIMER_CHARGE_IN_MIN_CHARGE";

            /// <summary>
            /// pad点菜服务员检查  0不检查  1检查点菜账号否一个在职员工  2检查 1 + 保险单保存校验服务员
            /// </summary>
            public const string INPUT_WAITER_TYPE = "INPUT_WAITER_TYPE";

            /// <summary>
            /// 发酒时是否需要扫码校验
            /// </summary>
            public const string IsFetchWineValidSms = "IsFetchWineValidSms";

            /// <summary>
            /// '点菜时时价菜、被抹菜标记菜不允许自动确认'
            /// </summary>
            public const string RANDOM_PRICE_DISH_CONFIRM = "RANDOM_PRICE_DISH_CONFIRM";

            /// <summary>
            /// 是否启用每桌特价菜最大数量
            /// </summary>
            public const string IS_MAX_SPECIAL_NUM_PER_TABLE = "IS_MAX_SPECIAL_NUM_PER_TABLE";

            /// <summary>
            /// 每桌特价菜最大数量
            /// </summary>
            public const string MAX_SPECIAL_NUM_PER_TABLE = "MAX_SPECIAL_NUM_PER_TABLE";

            /// <summary>
            /// 菜品系列是否强制匹配计划方案
            /// </summary>
            public const string IS_DISH_SERIAL_DCB_RULE = "IS_DISH_SERIAL_DCB_RULE";

            /// <summary>
            /// 启动班次预计金额
            /// </summary>
            public const string IS_ENABLE_SHIFT_ESTIMATED_AMOUNT = "IS_ENABLE_SHIFT_ESTIMATED_AMOUNT";

            /// <summary>
            /// ’是’ 或 ‘否’ 是否允许开台合并
            /// </summary>
            public const string IS_ALLOW_MERGE_WHEN_EXISTS_OTHER_OPERATOR = "IS_ALLOW_MERGE_WHEN_EXISTS_OTHER_OPERATOR";


            /// <summary>
            /// 启用催菜提醒
            /// </summary>
            public const string ENABLE_REMIND_TABLE_TAKEN = "ENABLE_REMIND_TABLE_TAKEN";

            /// <summary>
            /// 催菜提醒方式 厨打还是语音
            /// </summary>
            public const string REMIND_TABLE_TAKEN_TYPE = "REMIND_TABLE_TAKEN_TYPE";

            /// <summary>
            /// 催菜提醒时间
            /// </summary>
            public const string REMIND_TABLE_TAKEN_MUNITE = "REMIND_TABLE_TAKEN_MUNITE";

            /// <summary>
            /// 催菜提醒间隔时间
            /// </summary>
            public const string REMIND_TABLE_TAKEN_INTERVAL_MUNITE = "REMIND_TABLE_TAKEN_INTERVAL_MUNITE";

            /// <summary>
            /// 计重获取数量
            /// </summary>
            public const string CONFIRM_WEIGHT_DISH_NUM = "CONFIRM_WEIGHT_DISH_NUM";

            /// <summary>
            /// 点单时先确认重量 不需要输入数量
            /// </summary>
            public const string CONFIRM_WEIGHT_BEFORE_ORDER_DISH = "CONFIRM_WEIGHT_BEFORE_ORDER_DISH";

            /// <summary>
            /// 日结时清空沽清菜品
            /// </summary>
            public const string DAY_SETTLE_CLEAR_SALEOUT = "DAY_SETTLE_CLEAR_SALEOUT";

            /// <summary>
            /// 点菜后进入小结单是否该显示小类页面(IPAD)
            /// </summary>
            public const string IS_SHOW_DISH_TYPE_COOKIE_AFTER_ORDER = "IS_SHOW_DISH_TYPE_COOKIE_AFTER_ORDER";

            /// <summary>
            /// 点菜界面，默认多菜单单位选择:1 主单位 2 辅助单位
            /// </summary>
            public const string MULTI_DISH_UNIT_CHOICE_DEFAULT = "MULTI_DISH_UNIT_CHOICE_DEFAULT";

            /// <summary>
            /// 点菜后进入小结单是否该显示做法页面(IPAD)
            /// </summary>
            public const string IS_SHOW_DISH_COOKIE_AFTER_ORDER = "IS_SHOW_DISH_COOKIE_AFTER_ORDER";

            /// <summary>
            /// 班次切换的方式（是自动切换还是手动切换-0、自动/1、手动/2、混合/3、启动切换前模态窗口询问/4、取消切换功能 -->）
            /// </summary>
            public const string SHIFT_EXCHANGE_TYPE = "SHIFT_EXCHANGE_TYPE";

            /// <summary>
            /// 服务费的计算方式（0、开台单，1结账单/2、每个菜品）
            /// </summary>
            public const string SERVICE_FEE_WAY = "SERVICE_FEE_WAY";

            /// <summary>
            /// 台位界面风格（0-传统，1-新界面）
            /// </summary>
            public const string DINING_TABLE_UI_MODEL = "DINING_TABLE_UI_MODEL";

            /// <summary>
            /// 班次开始时间
            /// </summary>
            public const string ShiftStartTime = "ShiftStartTime";

            /// <summary>
            /// '门店点餐品牌1启用0关闭'
            /// </summary>
            public const string ENABLE_BRAND = "ENABLE_BRAND";

            /// <summary>
            /// '点菜界面显示账单品牌名称'
            /// </summary>
            public const string SHOW_BRAND_WHEN_PAY = "SHOW_BRAND_WHEN_PAY";

            /// <summary>
            /// '多次下单累计显示'
            /// </summary>
            public const string ORDER_DISH_ADD_UP = "ORDER_DISH_ADD_UP";


            /// <summary>
            /// 启用菜品抹零
            /// </summary>
            public const string ENABLED_DISH_SMALL_AMOUNT = "ENABLED_DISH_SMALL_AMOUNT";

            /// <summary>
            /// 菜品抹零方式
            /// </summary>
            public const string DISH_SMALL_AMOUNT_TYPE = "DISH_SMALL_AMOUNT_TYPE";

            /// <summary>
            /// 存入库操作是否补充菜品数量
            /// </summary>

            public const string IntoStockIsSupplyDishNumber = "IntoStockIsSupplyDishNumber";
            /// <summary>
            /// 各界面是否隐藏菜品价格
            /// </summary>

            public const string IS_HIDE_DISH_PRICE = "IS_HIDE_DISH_PRICE";
            /// <summary>
            /// 各界面是否隐藏菜品编码
            /// </summary>

            public const string IS_HIDE_DISH_CODE = "IS_HIDE_DISH_CODE";

            /// <summary>
            /// 点菜界面是否自动组合套餐
            /// </summary>

            public const string AutoCombinationPackage = "AutoCombinationPackage";
            
            /// <summary>
            /// 会员修改手机号是否需要短信验证码
            /// </summary>
            public const string IsMemberModifyPhoneValidSms = "IsMemberModifyPhoneValidSms";
        }

        /// <summary>
        /// 打印模块配置信息的键
        /// </summary>
        public sealed class PrintCenterSettingKeys : BaseKeys
        {

            /// <summary>
            /// This key is returned by PrintCenterSettingKeys.Keys together with LogLevel, whose
            /// stored value is "PrintCenterLogLevel".
            /// </summary>
            public const string AutoCheckPrinter = "AutoCheckPrinter";

            /// <summary>
            /// 日志异常级别
            /// </summary>
            public const string LogLevel = "PrintCenterLogLevel";
        }

        /// <summary>
        /// 超级多菜客户端设置
        /// </summary>
        public sealed class DCBSettingKeys : BaseKeys
        {
            /// <summary>
            /// 日志异常级别
            /// </summary>
            public const string LogLevel = "DCBLogLevel";
        }

        /// <summary>
        /// 套机管理系统客户端配置信息
        /// </summary>
        public sealed class BMSettingKeys : BaseKeys
        {
            /// <summary>
            /// 日志异常级别
            /// </summary>
            public const string LogLevel = "BMLogLevel";
        }

        /// <summary>
        /// 点餐营销系统设置信息
        /// </summary>
        public sealed class POSSettingKeys : BaseKeys
        {
            /// <summary>
            /// 日志异常级别
            /// </summary>
            public const string LogLevel = "POSLogLevel";
        }

        /// <summary>
        /// API接口系统客户端配置信息
        /// </summary>
        public sealed class APISettingKeys : BaseKeys
        {
            /// <summary>
            /// 日志异常级别
            /// </summary>
            public const string LogLevel = "APILogLevel";

            /// <summary>
            /// 会员充值后是否自动打印小票(YES/NO)
            /// </summary>
            public const string enable_recharge_auto_print = "enable_recharge_auto_print";

            /// <summary>
            /// 启动会员密码校验
            /// </summary>
            public const string enable_member_pwd_check = "enable_member_pwd_check";

            /// <summary>
            /// 允许非即时消费
            /// </summary>
            public const string enable_not_immediate_consumption = "enable_not_immediate_consumption";

            /// <summary>
            /// 启用操作员指定
            /// </summary>
            public const string enable_staff_selected = "enable_staff_selected";

            /// <summary>
            /// 启用当前会员指定
            /// </summary>
            public const string enable_card_selected = "enable_card_selected";

            /// <summary>
            /// ‘读卡机’   ‘写卡机’
            /// </summary>
            public const string read_card_type_value = "read_card_type_value";

            /// <summary>
            /// 磁卡必须是以某字符开头 如果没有设置则为空，或者没有此键
            /// </summary>
            public const string magcard_mask_value = "magcard_mask_value";

            /// <summary>
            /// ’NO’ 会员消费 YES 非会员消费
            /// </summary>
            public const string member_pay_no_discount = "member_pay_no_discount";

            /// <summary>
            /// ’NO’客人与积分卡会员的信息自动关联
            /// </summary>
            public const string book_cus_to_member = "book_cus_to_member";

            /// <summary>
            /// 会员类型
            /// </summary>
            public const string member_type_id = "member_type_id";
        }

        /// <summary>
        /// 独立请求退款必传的原因权限
        /// </summary>
        public sealed class ReasonInputRequestKeys : BaseKeys
        {
            /// <summary>
            /// 退菜
            /// </summary>
            public const string ReturnDish = "ReturnDish";

            /// <summary>
            /// 赠送
            /// </summary>
            public const string Present = "Present";

            /// <summary>
            /// 折扣
            /// </summary>
            public const string Discount = "Discount";

            /// <summary>
            /// 预定退单
            /// </summary>
            public const string BookCancel = "BookCancel";

            /// <summary>
            /// 反支付
            /// </summary>
            public const string AntiPayment = "AntiPayment";

            /// <summary>
            /// 改价
            /// </summary>
            public const string ChangePrice = "ChangePrice";

            /// <summary>
            /// 反结算
            /// </summary>
            public const string AntiDaySettlement = "AntiDaySettlement";

            /// <summary>
            /// 状态调整
            /// </summary>
            public const string StatusAdjust = "StatusAdjust";

            /// <summary>
            /// 退卡
            /// </summary>
            public const string BackCard = "BackCard";

            /// <summary>
            /// 充值调整
            /// </summary>
            public const string RechargeAdjust = "RechargeAdjust";
        }

        /// <summary>
        /// This is a plain serializable settings record, not a BaseKeys subclass, so it contributes
        /// nothing to any Keys list. A BusinessTimespanId of 0 stands for all timespans per its own
        /// description.
        /// </summary>
        [Serializable]
        public class StaffBusinessTimespanConfig
        {
            /// <summary>
            /// 员工编号
            /// </summary>
            public int StaffId { get; set; }

            /// <summary>
            /// 已停营业时间段编号 0-所有 1- 午市 2- 晚市
            /// </summary>
            public int BusinessTimespanId { get; set; }
        }
    }
}
