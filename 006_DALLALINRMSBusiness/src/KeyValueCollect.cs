/*
 * Typed configuration dictionaries, one class per DictionaryDataTypeEnums category, all built on
 * ConfigKeyValueCollect. Each class names its category through the DataType override and fills the
 * inherited listKey in SetListKey with the keys it accepts. Values are read as strings through the
 * indexer. SystemKeyValueCollect, OrderDishConfigKeyValueCollect and the API and POS settings
 * classes add getters that turn those strings into ints, bools, enums, tuples, lists or JSON
 * objects. Several getters write a default or clamped value back through the same indexer when the
 * stored text is blank or out of range, and the API and POS log-level getters use a pipe-joined
 * string that their SetLogLevel methods produce.
 */
using System;
using System.Collections.Generic;

using Evt.Framework;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

using DALLALIN.RMS.DTO;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using Newtonsoft.Json;
using static DALLALIN.RMS.DTO.DictionaryDataKeys;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 开单字典代表
    /// </summary>
    [Serializable]
    public class OrderDishConfigKeyValueCollect : ConfigKeyValueCollect
    {
        /// <summary>
        /// 配置类型
        /// </summary>
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                // Each class in this file returns a different DictionaryDataTypeEnums member here,
                // and for the plain classes this member and the key list are the only things that
                // set one apart from another.
                return DictionaryDataTypeEnums.OrderDish;
            }
        }

        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // A new OrderDishConfigKeys object is created on every call, and its Keys are appended
            // to listKey, so the accepted keys are exactly what that object lists.
            listKey.AddRange(new OrderDishConfigKeys().Keys);
        }

        /// <summary>
        /// 多规格选择默认值
        /// </summary>
        public bool MultiUnitChoiceDefault
        {
            get
            {
                // This uses plain string equality, so only the exact text "1" turns it on; "01", "
                // 1" or a missing value all read as false, unlike the ToInt-based flags elsewhere.
                return this["MULTI_DISH_UNIT_CHOICE_DEFAULT"] == "1";
            }
        }
    }

    /// <summary>
    /// 系统字典代表
    /// </summary>
    [Serializable]
    public class SystemKeyValueCollect : ConfigKeyValueCollect
    {
        /// <summary>
        /// 读取当前系统配置（每次取用都读最新的字典数据）
        /// </summary>
        public static SystemKeyValueCollect Instance
        {
            get
            {
                // Every access constructs a separate object, so code that reads several settings
                // can keep one instance in a local rather than building a new one for each read.
                return new SystemKeyValueCollect();
            }
        }

        /// <summary>
        /// 配置类型
        /// </summary>
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                // Selects the System category, whose accepted keys come from SystemKeys in
                // SetListKey below.
                return DictionaryDataTypeEnums.System;
            }
        }

        /// <summary>
        /// 获取日志文件保留天数
        /// </summary>
        /// <returns></returns>
        public int GetLogFilesReserveDay()
        {
            // Blank or whitespace text is replaced by 30, which is written back through the
            // indexer before it is returned. A non-blank value is converted with ToInt and
            // returned with no range check, so a stored 0 or a negative number is passed through
            // unchanged.
            string str = this["LogFilesReserveDay"];
            const int defVal = 30;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["LogFilesReserveDay"] = defVal.ToString();
                return defVal;
            }
            else
            {
                return str.ToInt(defVal);
            }
        }

        //获取http并发数量
        public int GetHttpConcurrencyCount()
        {
            // Same pattern with 2: an empty entry returns 2 and stores "2" through the indexer,
            // while a non-blank value is converted and returned without bounds.
            var str = this["http_concurrency_count"];
            const int defVal = 2;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["http_concurrency_count"] = defVal.ToString();
                return defVal;
            }
            else
            {
                return str.ToInt(defVal);
            }
        }

        /// <summary>
        /// 上传数据，每批次上传的条数
        /// </summary>
        /// <returns></returns>
        public int GetUploadPerDataCount()
        {
            // Batch size follows the same blank-means-20 rule, and the 20 is written back;
            // non-blank numbers are not limited.
            var str = this["datasync_upload_per_data_count"];
            const int defVal = 20;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["datasync_upload_per_data_count"] = defVal.ToString();
                return defVal;
            }
            else
            {
                return str.ToInt(defVal);
            }
        }

        /// <summary>
        /// 上传定时器间隔时间
        /// </summary>
        /// <returns></returns>
        public int GetUploadTimerInterval()
        {
            // Blank text yields 20, and that 20 is stored. Non-blank text is converted first and
            // then range-checked in the inner block.
            var str = this["datasync_upload_timer_interval"];
            const int defVal = 20;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["datasync_upload_timer_interval"] = defVal.ToString();
                return defVal;
            }
            else
            {
                var val = str.ToInt(defVal);
                {
                    // Out-of-range values fall back to the default 20 instead of being clamped,
                    // and the 20 is written back. For example, "-5" returns 20, "3000000" returns
                    // 20, and "2147483" passes unchanged.
                    if (val < 0 || val > 2147483)
                    {
                        val = defVal;
                        this["datasync_upload_timer_interval"] = defVal.ToString();
                    }
                }
                return val;
            }
        }

        /// <summary>
        /// 下载定时器间隔时间
        /// </summary>
        /// <returns></returns>
        public int GetDownloadTimerInterval()
        {
            var str = this["datasync_download_timer_interval"];
            const int defVal = 20;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["datasync_download_timer_interval"] = defVal.ToString();
                return defVal;
            }
            else
            {
                var val = str.ToInt(defVal);
                // Same bounds and fallback as the upload interval: anything outside 0..2147483 is
                // reset to 20 and stored, while in-range values such as "60" are returned as is.
                if (val < 0 || val > 2147483)
                {
                    val = defVal;
                    this["datasync_download_timer_interval"] = defVal.ToString();
                }
                return val;
            }
        }

        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // Accepted system keys come from a new SystemKeys object's Keys list.
            listKey.AddRange(new SystemKeys().Keys);
        }

        /// <summary>
        /// 堂食订单上传间隔
        /// </summary>
        /// <returns></returns>
        public int GetDiningOrderUploadInterval()
        {
            // A blank entry gives 500, which is written back.
            var str = this["DiningOrderUploadInterval"];
            const int defVal = 500;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["DiningOrderUploadInterval"] = defVal.ToString();
                return defVal;
            }
            else
            {
                var val = str.ToInt(defVal);
                // Unlike the timer intervals, a value below the floor is raised to 100, not reset
                // to the default 500, and the floor is stored. For example, "40" gives 100 and
                // "800" gives 800; there is no upper limit.
                if (val < 100)
                {
                    val = 100;
                    this["DiningOrderUploadInterval"] = val.ToString();
                }
                return val;
            }
        }

        /// <summary>
        /// 下载在线订单间隔
        /// </summary>
        /// <returns></returns>
        public int GetDownloadOnlineOrderInterval()
        {
            var str = this["DownloadOnlineOrderInterval"];
            // A blank entry gives 20000, which is written back through the indexer.
            const int defVal = 20000;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["DownloadOnlineOrderInterval"] = defVal.ToString();
                return defVal;
            }
            else
            {
                var val = str.ToInt(defVal);
                // Values under 2000 are raised to 2000 and stored. For example, "500" becomes
                // 2000, while "30000" is kept.
                if (val < 2000)
                {
                    val = 2000;
                    this["DownloadOnlineOrderInterval"] = val.ToString();
                }
                return val;
            }
        }

        /// <summary>
        /// 微信扫码商家交易，查询微信订单信息的间隔，单位：ms
        /// </summary>
        /// <returns></returns>
        public int GetWXBusinessScanInterval()
        {
            var str = this["WXBusinessScanInterval"];
            // The default 2000 is returned and stored when the entry is blank.
            const int defVal = 2000;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["WXBusinessScanInterval"] = defVal.ToString();
                return defVal;
            }
            else
            {
                var val = str.ToInt(defVal);
                // The floor is 1000, so "300" is raised to 1000 and written back; larger values
                // pass unchanged.
                if (val < 1000)
                {
                    val = 1000;
                    this["WXBusinessScanInterval"] = val.ToString();
                }
                return val;
            }
        }

        /// <summary>
        /// 外卖业务处理定时器间隔
        /// </summary>
        /// <returns></returns>
        public int GetTakeoutBusinessInterval()
        {
            var str = this["TakeoutBusinessInterval"];
            // The default 60000 applies only to blank text and is written back.
            const int defVal = 60000;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["TakeoutBusinessInterval"] = defVal.ToString();
                return defVal;
            }
            else
            {
                var val = str.ToInt(defVal);
                // Anything below 5000 is lifted to 5000 and stored, so "1000" returns 5000 and
                // "90000" returns 90000.
                if (val < 5000)
                {
                    val = 5000;
                    this["TakeoutBusinessInterval"] = val.ToString();
                }
                return val;
            }
        }

        /// <summary>
        /// 记录接口请求日志的时间间隔
        /// </summary>
        /// <returns></returns>
        public int GetWriteApiRequestLogTime()
        {
            var str = this["WriteApiRequestLogTime"];
            // Blank text yields 100, which is stored.
            const int defVal = 100;
            if (string.IsNullOrWhiteSpace(str))
            {
                this["WriteApiRequestLogTime"] = defVal.ToString();
                return defVal;
            }
            else
            {
                var val = str.ToInt(defVal);
                // Values below 50 become 50 and are written back, so "10" returns 50; there is no
                // ceiling.
                if (val < 50)
                {
                    val = 50;
                    this["WriteApiRequestLogTime"] = val.ToString();
                }
                return val;
            }
        }

        /// <summary>
        /// 外卖下单确认时是否立即结账
        /// </summary>
        /// <returns></returns>
        public bool IsTakeoutSettleForSent()
        {
            // Flag getters of this form are true only when the value converts to exactly 1, so "2"
            // reads as off. Unlike the interval getters, nothing is written back for a blank
            // entry.
            return this["TakeoutSettleForSent"].ToInt(0) == 1;
        }

        /// <summary>
        /// 提前结账分钟数
        /// </summary>
        /// <returns></returns>
        public int BookTakeoutSettleBeforeHandMinutes()
        {
            // The converted minutes are returned with no sign or range check.
            return this["BookTakeoutSettleBeforeHandMinutes"].ToInt(0);
        }

        /// <summary>
        /// 外卖小票是否显示优惠信息
        /// </summary>
        /// <returns></returns>
        public bool TakeoutPrintNoPreferential()
        {
            // The key read here is TakeoutPrintPreferential, and the result is true when that key
            // holds 1.
            return this["TakeoutPrintPreferential"].ToInt(0) == 1;
        }

        /// <summary>
        /// 外卖操作时是否不打印包装费
        /// </summary>
        /// <returns></returns>
        public bool TakeoutNotPrintPackageBox()
        {
            return this["TakeoutNotPrintPackageBox"].ToInt(0) == 1;
        }

        /// <summary>
        /// 自动导入菜品后是否自动开台
        /// </summary>
        /// <returns></returns>
        public bool OpenTableAfterAutoImport()
        {
            return this["OpenTableAfterAutoImport"].ToInt(0) == 1;
        }

        /// <summary>
        /// 导入菜品时是否播报语音
        /// </summary>
        /// <returns></returns>
        public bool AutoPlayImportOnlineDishVoice()
        {
            return this["AutoPlayImportOnlineDishVoice"].ToInt(0) == 1;
        }

        /// <summary>
        /// 扫码支付页面提示做菜
        /// </summary>
        /// <returns></returns>
        public bool SnackScanPayPageVoiceReminder()
        {
            return this["SnackScanPayPageVoiceReminder"].ToInt(0) == 1;
        }

        /// <summary>
        ///空台占位是否自动打单
        /// </summary>
        /// <returns></returns>
        public bool TableTakeupEnablePrint()
        {
            return this["TableTakeupEnablePrint"].ToInt(0) == 1;
        }

        /// <summary>
        ///TableTakeupSelectPrinters
        /// </summary>
        /// <returns></returns>
        public string TableTakeupSelectPrinters()
        {
            // The printer selection comes back as text, with "" given to TryConvertUtil.ToString;
            // any list format inside it is left for callers to parse.
            return TryConvertUtil.ToString(this["TableTakeupSelectPrinters"], "");
        }

        /// <summary>
        /// 后厨跨单流程类型
        /// </summary>
        /// <returns></returns>
        public CrossDishFlowType CrossDishFlowType()
        {
            // The number is cast straight to CrossDishFlowType. C# does not check that the number
            // matches a declared member, so an unlisted number produces an undeclared enum value.
            return (CrossDishFlowType)this["CrossDishFlow"].ToInt(0);
        }

        /// <summary>
        /// 开卡时是否强制录入手机号
        /// </summary>
        /// <returns></returns>
        public bool SendCardMobileRequired()
        {
            return this["SendCardMobileRequired"].ToInt(0) == 1;
        }

        /// <summary>
        /// 会员储值充值是否需要二次确认充值金额
        /// </summary>
        /// <returns></returns>
        public bool MemberRechargeNeedConfirmAmt()
        {
            return this["MemberRechargeNeedConfirmAmt"].ToInt(0) == 1;
        }

        /// <summary>
        /// 开卡时是否通过手机号自动提取卡号
        /// </summary>
        /// <returns></returns>
        public bool SendCardNoByMobile()
        {
            return this["SendCardNoByMobile"].ToInt(0) == 1;
        }

        /// <summary>
        /// 开卡时是否允许修改卡业务编号
        /// </summary>
        /// <returns></returns>
        public bool SendCardCardFaceNumberAllowEdit()
        {
            // 1 is passed to ToInt here, where most flags pass 0, so this flag reads as on
            // whenever ToInt falls back to its argument.
            return this["SendCardCardFaceNumberAllowEdit"].ToInt(1) == 1;
        }

        /// <summary>
        /// 是否强制做法选择
        /// </summary>
        /// <returns></returns>
        public bool EnableDishCookingMustChoice()
        {
            return this["EnableDishCookingMustChoice"].ToInt(0) == 1;
        }

        /// <summary>
        ///仅第一桌台可点菜 
        /// </summary>
        /// <returns></returns>
        public int IsBookOnlyFirstTableAddDish()
        {
            // The converted number is returned rather than a bool, and callers decide how to
            // compare it.
            return this["IsBookOnlyFirstTableAddDish"].ToInt(0);
        }

        /// <summary>
        /// 外卖团购票是否自动下单
        /// </summary>
        /// <returns></returns>
        public bool GroupTicketNotAutoOrder()
        {
            return this["GroupTicketNotAutoOrder"].ToInt(0) == 1;
        }

        /// <summary>
        /// 收银界面是否显示桌台总额
        /// </summary>
        /// <returns></returns>
        public bool ShowTableTotalAmount()
        {
            // Like SendCardCardFaceNumberAllowEdit, this passes 1 to ToInt, so the fallback case
            // counts as showing the total.
            return this["ShowTableTotalAmount"].ToInt(1) == 1;
        }

        /// <summary>
        /// 收银界面显示桌台总额类型
        /// </summary>
        /// <returns></returns>
        public int TableShowAmountType()
        {
            return this["TableShowAmountType"].ToInt(0);
        }

        /// <summary>
        /// 微信付款页面支付使用微信会员类型
        /// </summary>
        /// <returns></returns>
        public int WxPayPageUseWxMemberType()
        {
            // The type number uses 1 as its ToInt argument and is returned without a range check.
            return this["WxPayPageUseWxMemberType"].ToInt(1);
        }

        /// <summary>
        /// 美团默认菜品
        /// </summary>
        /// <returns></returns>
        public Tuple<int, int> MeituanDefaultProduct()
        {
            var val = this["MeituanDefaultProduct"];
            if (!string.IsNullOrWhiteSpace(val))
            {
                // A non-blank value must have the form "a_b" so that index 1 exists; for example,
                // "12_3" gives (12, 3). Only the first two parts are read. A blank value gives (0,
                // 0).
                return new Tuple<int, int>(val.Split('_')[0].ToInt(), val.Split('_')[1].ToInt());
            }
            return new Tuple<int, int>(0, 0);
        }

        /// <summary>
        /// 获取小吃点单模式下默认的押金菜品
        /// </summary>
        /// <returns></returns>
        public Tuple<int, int> GetSnackDepositProduct()
        {
            var depositDish = this["SnackDepositDish"];
            if (!string.IsNullOrWhiteSpace(depositDish))
            {
                // Same "a_b" layout as MeituanDefaultProduct, but each part is converted with 0 as
                // the ToInt argument; blank text still yields (0, 0).
                return new Tuple<int, int>(depositDish.Split('_')[0].ToInt(0), depositDish.Split('_')[1].ToInt(0));
            }

            return new Tuple<int, int>(0, 0);
        }

        /// <summary>
        /// 是否开启kds
        /// </summary>
        /// <returns></returns>
        public bool EnabledKds()
        {
            return this["EnableKds"].ToInt(0) == 1;
        }

        /// <summary>
        /// 抖音默认菜品
        /// </summary>
        /// <returns></returns>
        public Tuple<int, int> DouyinTakeoutDefaultProduct()
        {
            var val = this["DouyinTakeoutDefaultProduct"];
            if (!string.IsNullOrWhiteSpace(val))
            {
                // Same "a_b" parsing as MeituanDefaultProduct, read from the
                // DouyinTakeoutDefaultProduct key.
                return new Tuple<int, int>(val.Split('_')[0].ToInt(), val.Split('_')[1].ToInt());
            }
            return new Tuple<int, int>(0, 0);
        }

        /// <summary>
        /// 同时就餐，隐藏其他订单的金额
        /// </summary>
        /// <returns></returns>
        public bool HideTableOrderAmount()
        {
            return this["HideTableOrderAmount"].ToInt(0) == 1;
        }

        /// <summary>
        /// 外卖订单重新打印取本地缓存
        /// </summary>
        /// <returns></returns>
        public bool TakeoutRePrintByLocal()
        {
            return this["TakeoutRePrintByLocal"].ToInt(0) == 1;
        }

        /// <summary>
        /// 存酒过期的剩余提醒天数
        /// </summary>
        /// <returns></returns>
        public string StoreWineExpiredRemainDays()
        {
            // The day count is returned as text, not a number, with "" passed to
            // TryConvertUtil.ToString.
            return TryConvertUtil.ToString(this["StoreWineExpiredRemainDays"], "");
        }

        /// <summary>
        /// 在线支付自动结账
        /// </summary>
        /// <returns></returns>
        public bool AutoSettleForOnlinePay()
        {
            return this["AutoSettleForOnlinePay"].ToInt(0) == 1;
        }

        /// <summary>
        /// 日结报表菜品分类统计类型
        /// </summary>
        /// <returns></returns>
        public int DailyReportDishTypeStatisticsType()
        {
            return this["DailyReportDishTypeStatisticsType"].ToInt(1);
        }

        /// <summary>
        /// 销量分析报表菜品组由大类还是中类
        /// </summary>
        /// <returns></returns>
        public int SaleReportDishGroupType()
        {
            // A converted value of zero or below is replaced by 1, so "0" or "-2" both give 1.
            // This replacement is not written back.
            var val = this["SaleReportDishGroupType"].ToInt(1);
            if (val <= 0)
            {
                val = 1;
            }
            return val;
        }

        /// <summary>
        /// 获取退卡金额的业务类型
        /// </summary>
        /// <returns></returns>
        public int GetReturnCardMoneyBusinessType()
        {
            return this["ReturnCardMoneyBusinessType"].ToInt(1);
        }

        /// <summary>
        /// 送菜是否确认后自动开单
        /// </summary>
        /// <returns></returns>
        public bool AutoConfirmGiveDish()
        {
            return this["AutoConfirmGiveDish"].ToInt(0) == 1;
        }

        /// <summary>
        /// 桌台超时：分钟
        /// </summary>
        /// <returns></returns>
        public int TableOutOfTimeMinutes()
        {
            return this["TableOutOfTimeMinutes"].ToInt(0);
        }

        /// <summary>
        /// 扫码支付成功后自动结账
        /// </summary>
        /// <returns></returns>
        public bool AutoSettledForScanPay()
        {
            return this["AutoSettleForScanPay"].ToInt(0) == 1;
        }

        /// <summary>
        /// 会员支付成功后自动结账
        /// </summary>
        /// <returns></returns>
        public bool AutoSettledForMemberPay()
        {
            return this["AutoSettleForMemberPay"].ToInt(0) == 1;
        }

        /// <summary>
        /// 小吃支付成功后自动结账
        /// </summary>
        /// <returns></returns>
        public bool SnackAutoSettledForMemberPay()
        {
            return this["SnackAutoSettleForMemberPay"].ToInt(0) == 1;
        }

        /// <summary>
        /// 小吃打单堂食显示方式
        /// </summary>
        /// <returns></returns>
        public int SnackRoomEatShowMode()
        {
            return this["SnackRoomEatShowMode"].ToInt(1);
        }

        /// <summary>
        /// 团购券自动关闭订单
        /// </summary>
        /// <returns></returns>
        public bool AutoCloseForThirdFixedTicketPayment()
        {
            return this["AutoCloseForThirdFixedTicketPayment"].ToInt(0) == 1;
        }

        /// <summary>
        /// 使用手动输入
        /// </summary>
        public bool RfidUseManual()
        {
            return this["RfidUseManual"].ToInt(0) == 1;
        }

        /// <summary>
        /// 开启Rfid绑定成功后自动打开台桌
        /// </summary>
        public bool RfidBindSuccessRemind()
        {
            return this["RfidBindSuccessRemind"].ToInt(0) == 1;
        }

        /// <summary>
        /// 允许支付完成后自动跳转结账
        /// </summary>
        public bool AutoSettleAfterPay()
        {
            return this["AutoSettleAfterPay"].ToInt(0) == 1;
        }

        /// <summary>
        /// 销售日报是否隐藏金额
        /// </summary>
        public bool SaleReportHideAmout()
        {
            return this["SaleReportHideAmout"].ToInt(0) == 1;
        }

        /// <summary>
        /// 开启自动选择指定支付方式结算式样
        /// </summary>
        public int AutoSettleCashSaler()
        {
            return this["AutoSettleCashSaler"].ToInt(0);
        }

        /// <summary>
        /// 小吃模式下开启自动选择指定支付方式结算式样
        /// </summary>
        public int SnackAutoSettlePayment()
        {
            return this["SnackAutoSettlePayment"].ToInt(0);
        }

        /// <summary>
        /// 当班时间跨天订单归属规则
        /// </summary>
        public OrderBusinessTimespanBelongRuleType OrderBusinessTimespanBelongRule()
        {
            // The number is cast to OrderBusinessTimespanBelongRuleType without a check that it
            // names a declared member.
            return (OrderBusinessTimespanBelongRuleType)this["OrderBusinessTimespanBelongRule"].ToInt(0);
        }

        /// <summary>
        /// 当班时间跨天订单归属配置
        /// </summary>
        public List<StaffBusinessTimespanConfig> OrderBusinessTimespanBelongRuleConfig()
        {
            // The stored text is parsed as a JSON array of StaffBusinessTimespanConfig. A null
            // result from deserialization is replaced with an empty list, so a successful call
            // never returns null.
            var val = JsonConvert.DeserializeObject<List<StaffBusinessTimespanConfig>>(this["OrderBusinessTimespanBelongRuleConfig"]);
            if (null == val)
            {
                val = new List<StaffBusinessTimespanConfig>();
            }
            return val;
        }

        /// <summary>
        /// 获取来店支付的支付方式ID
        /// </summary>
        /// <returns></returns>
        public int GetCanDaoPaymentId()
        {
            return this["CanDaoPaymentId"].ToInt(0);
        }

        /// <summary>
        /// 不支持使用整单优惠（计价）的支付方式Ids
        /// </summary>
        /// <returns></returns>
        public string NoDiscountPaymentIds()
        {
            // The id list is returned as the raw stored text, with no parsing; splitting it is up
            // to callers.
            return this["NoDiscountPaymentIds"];
        }

        /// <summary>
        /// 不支持使用会员优惠的支付方式Ids
        /// </summary>
        /// <returns></returns>
        public string NoMemberPreferentialPaymentIds()
        {
            return this["NoMemberPreferentialPaymentIds"];
        }

        /// <summary>
        /// 获取应退金额的默认值
        /// </summary>
        /// <returns></returns>
        public decimal GetDefaultReturnAmount()
        {
            // The amount is converted with ToDecimal and no explicit fallback argument, and it is
            // not range-checked.
            return this["DefaultReturnAmount"].ToDecimal();
        }

        /// <summary>
        /// 三方券金额是否最大金额
        /// </summary>
        /// <returns></returns>
        public bool ThirdFixedTicketIsMaxUse()
        {
            return this["ThirdFixedTicketIsMaxUse"].ToInt(0) == 1;
        }

        /// <summary>
        /// 启用会员额度不能低于制卡面值
        /// </summary>
        /// <returns></returns>
        public bool EnabledCardMoneyLimit()
        {
            // This flag and the ones that follow compare a decimal with 1 instead of using ToInt,
            // so any text that ToDecimal reads as exactly 1 turns them on.
            return this["EnabledCardMoneyLimit"].ToDecimal() == 1;
        }

        /// <summary>
        /// 开单后料理是否需要再次发送提醒错号
        /// </summary>
        /// <returns></returns>
        public bool EnabledOrderManyTimesRemind()
        {
            return this["EnabledOrderManyTimesRemind"].ToDecimal() == 1;
        }

        /// <summary>
        /// 开单激活后是否一键导入包装费菜品
        /// </summary>
        /// <returns></returns>
        public bool OrderDishAutoImportPackageBox()
        {
            return this["OrderDishAutoImportPackageBox"].ToDecimal() == 1;
        }

        /// <summary>
        /// 关闭餐厅点单时，自动打勾点单菜品
        /// </summary>
        /// <returns></returns>
        public bool CloseRestaurantOrderDishAutoHuang()
        {
            return this["CloseRestaurantOrderDishAutoHuang"].ToDecimal() == 1;
        }

        /// <summary>
        /// 是否启用显示预订
        /// </summary>
        /// <returns></returns>
        public bool EnabledShowBook()
        {
            return this["EnabledShowBook"].ToDecimal() == 1;
        }

        /// <summary>
        /// 点击空闲桌台是否自动打开桌台
        /// </summary>
        /// <returns></returns>
        public bool IsClickEmptyTableAutoOpenTable()
        {
            return this["IsClickEmptyTableAutoOpenTable"].ToDecimal() == 1;
        }

        /// <summary>
        /// 开启点单后菜品是否自动按照会员价打折
        /// </summary>
        /// <returns></returns>
        public bool AddDishAutoDiscount()
        {
            return this["AddDishAutoDiscount"].ToDecimal() == 1;
        }

        /// <summary>
        /// 是否启用日结后，自动出日结报表
        /// </summary>
        /// <returns></returns>
        public bool EnabledAutoDaySettlement()
        {
            return this["EnabledAutoDaySettlement"].ToInt(0) == 1;
        }

        /// <summary>
        /// 退菜和划菜通知厨房是否需要确认
        /// </summary>
        /// <returns></returns>
        public int EnabledExitKitPrintConfirmUser()
        {
            return this["EnabledExitKitPrintConfirmUser"].ToInt(1);
        }

        /// <summary>
        /// 自动出日结报表的时间
        /// </summary>
        /// <returns></returns>
        public string AutoDaySettlementTime()
        {
            var value = this["AutoDaySettlementTime"];
            // A blank entry falls back to "04:00" without storing it, unlike the interval getters.
            // Non-blank text is returned without checking its time format.
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            return "04:00";
        }

        /// <summary>
        /// 自动出日结报表的时间类型
        /// </summary>
        /// <returns></returns>
        public int AutoDaySettlementDayType()
        {
            // The day type uses 1 as its ToInt argument and is returned unchecked.
            return this["AutoDaySettlementDayType"].ToInt(1);
        }

        /// <summary>
        /// 卡面银额
        /// </summary>
        /// <returns></returns>
        public decimal CardMoneyLimit()
        {
            return this["CardMoneyLimit"].ToDecimal();
        }

        /// <summary>
        /// 是否启用水牌-永久沽清
        /// </summary>
        /// <returns></returns>
        public bool EnableForeverSaleout()
        {
            return this["EnableForeverSaleout"].ToInt(0) == 1;
        }

        /// <summary>
        /// 是否开启查单扫描取餐码
        /// </summary>
        /// <returns></returns>
        public bool FindOrderScanFetchCode()
        {
            return this["FindOrderScanFetchCode"].ToInt(0) == 1;
        }

        /// <summary>
        /// 数据管理设置
        /// </summary>
        /// <returns></returns>
        public DataManageSetting DataManageSetting()
        {
            var val = this["DataManageSetting"];
            try
            {
                // The stored text is parsed as JSON into a DataManageSetting; a JSON null yields
                // null.
                return JsonConvert.DeserializeObject<DataManageSetting>(val);
            }
            catch (Exception ex)
            {
                // Any parse failure is logged and turned into null, so callers must handle null
                // both here and when the JSON itself is null.
                LogUtil.Error("获取数据管理配置失败", ex);
                return null;
            }
        }

        /// <summary>
        /// 预定超时自动取消的时间，如果是0则不自动取消
        /// 单位为分钟
        /// </summary>
        /// <returns></returns>
        public int BookReserveMunites()
        {
            // The decimal, with 15 passed to ToDecimal, is cast to int and its fraction dropped,
            // so "30.9" gives 30; 0 means no automatic cancellation.
            return (int)this["BookReserveMunites"].ToDecimal(15);
        }

        /// <summary>
        /// 是否启用订单结账后，在XX分钟内不能重复结账
        /// </summary>
        /// <returns></returns>
        public bool EnableNotAllowRePaymentAfterSettleSomeMinutes()
        {
            // The decimal is truncated before the comparison, so a stored 1.5 becomes 1 and counts
            // as enabled.
            return (int)this["EnableNotAllowRePaymentAfterSettleSomeMinutes"].ToDecimal() == 1;
        }

        /// <summary>
        /// 订单结账后，不能重复结账的分钟数
        /// </summary>
        /// <returns></returns>
        public int NotAllowRePaymentAfterSettleMinutes()
        {
            // The minute count is truncated to int the same way, with no lower bound.
            return (int)this["NotAllowRePaymentAfterSettleMinutes"].ToDecimal();
        }

        /// <summary>
        /// 充值的支付方式是否限制
        /// </summary>
        /// <returns></returns>
        public bool IsMemberRechargePaymentPatternLimit()
        {
            // Truncation before the comparison means any value from 1 up to but not including 2
            // enables the limit.
            return (int)this["IsMemberRechargePaymentPatternLimit"].ToDecimal() == 1;
        }

        /// <summary>
        /// 会员充值可用的支付方式
        /// </summary>
        /// <returns></returns>
        public List<int> MemberRechargeLimitPaymentPatternIdList()
        {
            var val = this["MemberRechargeLimitPaymentPatternIdList"];
            if (string.IsNullOrWhiteSpace(val))
            {
                return new List<int>();
            }
            // Non-blank text must be a JSON array of integers such as "[1,4]"; blank text gives an
            // empty list without touching JSON.
            return JsonConvert.DeserializeObject<List<int>>(val);
        }

        /// <summary>
        /// 开台是否必须选择服务员
        /// </summary>
        /// <returns></returns>
        public bool? WaiterRequiredByOpenTable()
        {
            // A tri-state result: null means the key holds no value, which lets callers tell "not
            // configured" apart from an explicit off.
            var val = this["WaiterRequiredByOpenTable"];
            if (string.IsNullOrWhiteSpace(val))
            {
                return null;
            }
            // Any non-blank value other than one that converts to 1 reads as false.
            return val.ToInt(0) == 1 ? true : false;
        }

        /// <summary>
        /// 是否隐藏退菜数据
        /// </summary>
        /// <returns></returns>
        public bool HideReturnOrderDish()
        {
            // The stored value is truncated to int before the comparison with 1.
            return (int)this["HideReturnOrderDish"].ToDecimal() == 1;
        }

        /// <summary>
        /// 启用后厨菜品点击操作
        /// </summary>
        /// <returns></returns>
        public bool EnableKdsCrossDishOperation()
        {
            // Same truncate-then-compare rule as HideReturnOrderDish.
            return (int)this["EnableKdsCrossDishOperation"].ToDecimal() == 1;
        }

        public bool IsAllowOrderDishAfterPreSettle()
        {
            // 1 is passed to ToDecimal here, so the result is true whenever ToDecimal falls back
            // to that argument; the decimal is truncated to int before the comparison.
            return (int)this["IsAllowOrderDishAfterPreSettle"].ToDecimal(1) == 1;
        }
    }

    /// <summary>
    /// 小吃字典代表
    /// </summary>
    [Serializable]
    public class SnackKeyValueCollect : ConfigKeyValueCollect
    {
        /// <summary>
        /// 配置类型
        /// </summary>
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                return DictionaryDataTypeEnums.Snack;
            }
        }

        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // Accepted snack keys come from a new SnackKeys object's Keys list.
            listKey.AddRange(new SnackKeys().Keys);
        }
    }
    /// <summary>
    /// 打印模板参数字典代表
    /// </summary>
    public class PrtParameterKeyValueCollect : ConfigKeyValueCollect
    {
        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // The printing-template keys are listed inline here instead of coming from a keys
            // class, so adding a template parameter means adding its string to this list.
            List<string> strList = new List<string>()
            {"format_change_dish_table",
    "format_call_up_all",
    "format_swap_table",
    "HideSubPackageDishOrgAmount",
    "kit_auto_print_table",
    "Kit_Single_DishSerialNo_By_Real_DishNum",
    "kit_single_multi_table",
    "kit_single_package_detail",
    "kit_single_red_mult_dish",
    "kit_single_with_no_package_main",
    "kit_table_bill_group",
    "kit_table_dish_add",
    "kit_table_dish_return",
    "kit_table_number",
    "kit_table_package_detail",
    "kit_table_print_monent",
    "kit_table_return_enable",
    "kit_total_group",
    "kit_total_multi_table",
    "kit_total_package_detail",
    "MergeTableBill",
    "PackageSubDishOrderType",
    "pos_book_group",
    "pos_book_group_money_type",
    "pos_cook_with_price",
    "pos_dish_add",
    "pos_group_detail",
    "pos_group_money_type",
    "pos_package_detail",
    "pos_print_by_dish_or_type",
    "pos_print_group",
    "pos_return_dish_detail",
    "PRICECOOKING_PRINT_NEWLINE",
    "PRINT_DEFAULT_SHOP_NAME",
    "PRINT_READYPAY_BILL_TYPE",
    "PRINT_BILL_TIMER_PRICE_SHOW",
    "PRINT_BILL_TIMER_UNIT_SHOW"};
            // Every string above becomes an accepted key for the PrtParaSet category.
            listKey.AddRange(strList);
        }

        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                // Selects the PrtParaSet category for the keys listed in SetListKey above.
                return DictionaryDataTypeEnums.PrtParaSet;
            }
        }
    }


    /// <summary>
    /// 数据备份
    /// </summary>
    public class DataBaseBackupKeyValueCollect : ConfigKeyValueCollect
    {
        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // Accepted backup keys come from a new DataBaseBackupKeys object's Keys list.
            listKey.AddRange(new DataBaseBackupKeys().Keys);
        }

        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                // Selects the DatabaseBackup category.
                return DictionaryDataTypeEnums.DatabaseBackup;
            }
        }
    }

    /// <summary>
    /// 会员设置
    /// </summary>
    public class MemberKeyValueCollect : ConfigKeyValueCollect
    {
        /// <summary>
        /// 配置类型
        /// </summary>
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                return DictionaryDataTypeEnums.MemberSet;
            }
        }

        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // Accepted member keys come from a new MemberKeys object's Keys list.
            listKey.AddRange(new MemberKeys().Keys);
        }
    }

    public class APISettingKeyValueCollect : ConfigKeyValueCollect
    {
        /// <summary>
        /// 配置类型
        /// </summary>
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                // Selects the APISetting category, whose keys include the APILogLevel entry read
                // by GetLogLevel.
                return DictionaryDataTypeEnums.APISetting;
            }
        }

        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // Accepted API keys come from a new APISettingKeys object's Keys list.
            listKey.AddRange(new APISettingKeys().Keys);
        }

        public Tuple<bool, bool, bool> GetLogLevel(string logKey)
        {
            // Only the key "APILogLevel" is accepted; any other string raises MessageException
            // before anything is read.
            if (logKey != "APILogLevel")
            {
                throw new Evt.Framework.Common.MessageException("日志级别Key错误");
            }

            var val = this[logKey];
            // The value is split on '|' into debug, info and warn parts in that order. Parts that
            // are missing leave their flag at true, so "1|0" gives debug on, info off and warn on;
            // parts beyond the third are ignored.
            var splByVal = val.Split('|');

            bool debug = true;
            bool info = true;
            bool warn = true;

            if (splByVal.Length > 0)
            {
                // Each present part counts as on only when it converts to exactly 1, with 0 passed
                // to ToInt.
                debug = splByVal[0].ToInt(0) == 1;
            }

            if (splByVal.Length > 1)
            {
                info = splByVal[1].ToInt(0) == 1;
            }
            if (splByVal.Length > 2)
            {
                warn = splByVal[2].ToInt(0) == 1;
            }

            // This write-back runs after parsing. A blank value splits into one empty element, so
            // debug comes from converting that empty text while info and warn stay true, and those
            // three flags are stored.
            if (string.IsNullOrWhiteSpace(val))
            {
                // Flags are written as "1" or "0" joined by '|', the same layout SetLogLevel
                // produces and the split above reads.
                this[logKey] = string.Format("{0}|{1}|{2}", debug ? "1" : "0", info ? "1" : "0", warn ? "1" : "0");
            }
            return Tuple.Create(debug, info, warn);
        }

        public void SetLogLevel(bool enabledDebug, bool enabledInfo, bool enabledWarn)
        {
            string logKey = "APILogLevel";
            // Writes the three flags in debug|info|warn order, so GetLogLevel("APILogLevel") reads
            // them back the same way; for example, (true, false, true) stores "1|0|1".
            this[logKey] = string.Format("{0}|{1}|{2}", enabledDebug ? "1" : "0", enabledInfo ? "1" : "0", enabledWarn ? "1" : "0");
        }
    }

    /// <summary>
    /// 短信参数配置
    /// </summary>
    public class SmsConfigKeyValueCollect : ConfigKeyValueCollect
    {

        /// <summary>
        /// 配置类型
        /// </summary>
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                return DictionaryDataTypeEnums.Sms;
            }
        }

        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // Accepted SMS keys come from a new SmsConfigKeys object's Keys list.
            listKey.AddRange(new SmsConfigKeys().Keys);
        }
    }

    /// <summary>
    /// 进销存
    /// </summary>
    public class DiningConfigKeyValueCollect : ConfigKeyValueCollect
    {

        /// <summary>
        /// 配置类型
        /// </summary>
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                return DictionaryDataTypeEnums.DiningConfig;
            }
        }

        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // Accepted keys for the DiningConfig category come from a new DiningConfigKeys
            // object's Keys list.
            listKey.AddRange(new DiningConfigKeys().Keys);
        }
    }

    public class POSSettingKeyValueCollect : ConfigKeyValueCollect
    {

        /// <summary>
        /// 配置类型
        /// </summary>
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                return DictionaryDataTypeEnums.POSSetting;
            }
        }

        /// <summary>
        /// 设置允许Key列表
        /// </summary>
        protected override void SetListKey()
        {
            // Accepted POS keys come from a new POSSettingKeys object's Keys list.
            listKey.AddRange(new POSSettingKeys().Keys);
        }

        /// <summary>
        /// 获取POS日志级别
        /// </summary>
        /// <returns></returns>
        public Tuple<bool, bool, bool> GetLogLevel()
        {
            // The POSLogLevel key is fixed, so unlike the API version there is no key argument to
            // validate.
            string logKey = "POSLogLevel";
            var val = this[logKey];
            var splByVal = val.Split('|');

            bool debug = true;
            bool info = true;
            bool warn = true;

            if (splByVal.Length > 0)
            {
                // Unlike the API getter, each part is converted with 1 as the ToInt argument, so a
                // part that ToInt falls back on counts as enabled rather than disabled.
                debug = splByVal[0].ToInt(1) == 1;
            }

            if (splByVal.Length > 1)
            {
                info = splByVal[1].ToInt(1) == 1;
            }
            if (splByVal.Length > 2)
            {
                warn = splByVal[2].ToInt(1) == 1;
            }

            // For a blank value the three derived flags are written back in the same "x|y|z" form
            // that SetLogLevel uses.
            if (string.IsNullOrWhiteSpace(val))
            {
                this[logKey] = string.Format("{0}|{1}|{2}", debug ? "1" : "0", info ? "1" : "0", warn ? "1" : "0");
            }
            return Tuple.Create(debug, info, warn);
        }

        /// <summary>
        /// 设置POS日志级别
        /// </summary>
        public void SetLogLevel(bool enabledDebug, bool enabledInfo, bool enabledWarn)
        {
            string logKey = "POSLogLevel";
            // Stores the flags as "1" or "0" in debug|info|warn order, matching the split in
            // GetLogLevel; (false, true, true) becomes "0|1|1".
            this[logKey] = string.Format("{0}|{1}|{2}", enabledDebug ? "1" : "0", enabledInfo ? "1" : "0", enabledWarn ? "1" : "0");
        }
    }
}
