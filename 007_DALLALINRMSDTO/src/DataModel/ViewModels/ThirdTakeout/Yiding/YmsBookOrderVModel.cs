using System;
using System.Collections.Generic;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yiding
{
    /// <summary>
    /// Dishes for one reservation, split into ordinary items and packages. Either list may be null
    /// when the order has none of that kind.
    /// </summary>
    [Serializable]
    public class YidingBookOrderDishVModel
    {
        /// <summary>
        /// 预订单号
        /// </summary>
        public string resv_order { get; set; } = null!;
        /// <summary>
        /// 菜品详情
        /// </summary>
        public List<YidingBookOrderNormalDishVModel>? items { get; set; }
        /// <summary>
        /// 出品详情
        /// </summary>
        public List<YidingBookOrderPackageDishVModel>? pkgList { get; set; }
    }
    /// <summary>
    /// Ordinary dish line. method_names lists extra preparation methods by name only, with no ids
    /// or prices.
    /// </summary>
    [Serializable]
    public class YidingBookOrderNormalDishVModel
    {
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string item_id { get; set; } = null!;
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string item_name { get; set; } = null!;
        /// <summary>
        /// 菜品单位
        /// </summary>
        public string unit_name { get; set; } = null!;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty { get; set; }
        /// <summary>
        /// 售价
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string? remark { get; set; }
        /// <summary>
        /// 附加做法
        /// </summary>
        public List<string>? method_names { get; set; }


    }
    /// <summary>
    /// Package line with its component dishes in pkgDetail.
    /// </summary>
    [Serializable]
    public class YidingBookOrderPackageDishVModel
    {
        /// <summary>
        /// 套餐编号
        /// </summary>
        public string pkgId { get; set; } = null!;
        /// <summary>
        /// 套餐名称
        /// </summary>
        public string pkgName { get; set; } = null!;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty { get; set; }
        /// <summary>
        /// 售价
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string? remark { get; set; }
        /// <summary>
        /// 套餐明细
        /// </summary>
        public List<YidingBookOrderPackageDishVModel_PackageDetail>? pkgDetail { get; set; }

        /// <summary>
        /// Component dish of a package. It has the same shape as YidingBookOrderNormalDishVModel
        /// but is declared separately.
        /// </summary>
        public class YidingBookOrderPackageDishVModel_PackageDetail
        {

            /// <summary>
            /// 菜品编号
            /// </summary>
            public string item_id { get; set; } = null!;
            /// <summary>
            /// 菜品名称
            /// </summary>
            public string item_name { get; set; } = null!;
            /// <summary>
            /// 菜品单位
            /// </summary>
            public string unit_name { get; set; } = null!;
            /// <summary>
            /// 数量
            /// </summary>
            public decimal qty { get; set; }
            /// <summary>
            /// 售价
            /// </summary>
            public decimal price { get; set; }
            /// <summary>
            /// 附加做法
            /// </summary>
            public List<string>? method_names { get; set; }
            /// <summary>
            /// 备注
            /// </summary>
            public string? remark { get; set; }

        }
    }
    /// <summary>
    /// Reservation order from this platform. It is the same contract as YmsBookOrderVModel but
    /// converts to YidingOrderInfo.
    /// </summary>
    [Serializable]
    public class YidingBookOrderVModel
    {
        /// <summary>
        /// 预订单号
        /// </summary>
        public string resv_order { get; set; } = null!;
        /// <summary>
        /// 预订日期
        /// </summary>
        public string resv_date { get; set; } = null!;
        /// <summary>
        /// 包房编码
        /// </summary>
        public string area_code { get; set; } = null!;
        /// <summary>
        /// 桌台编码
        /// </summary>
        public string table_code { get; set; } = null!;
        /// <summary>
        /// 预订人数
        /// </summary>
        public int resv_num { get; set; }
        /// <summary>
        /// 订餐人手机号
        /// </summary>
        public string vip_phone { get; set; } = null!;
        /// <summary>
        /// 订餐人姓名
        /// </summary>
        public string vip_name { get; set; } = null!;
        /// <summary>
        /// 客人性别：0 - 未知，1 - 男，2 - 女
        /// </summary>
        public string vip_sex { get; set; } = null!;
        /// <summary>
        /// 就餐方式编码
        /// </summary>
        public string meal_type_code { get; set; } = null!;
        /// <summary>
        /// 就餐方式名称
        /// </summary>
        public string meal_type_name { get; set; } = null!;
        /// <summary>
        /// 接单员编码（PAD软件帐号）
        /// </summary>
        public string app_user_code { get; set; } = null!;
        /// <summary>
        /// 接单员姓名
        /// </summary>
        public string app_user_name { get; set; } = null!;
        /// <summary>
        /// 到店时间
        /// </summary>
        public string dest_time { get; set; } = null!;
        /// <summary>
        /// 客人备注
        /// </summary>
        public string remark { get; set; } = null!;
        /// <summary>
        /// 是否点菜：0 - 否，1 - 含桌菜
        /// </summary>
        public int is_dish { get; set; }
        /// <summary>
        /// 是否缴纳定金：0 - 否，1 - 是
        /// </summary>
        public int deposit { get; set; }
        /// <summary>
        /// 收据号（第三方预约单号）
        /// </summary>
        public string receipt_no { get; set; } = null!;
        /// <summary>
        /// 缴纳定金金额总和
        /// </summary>
        public string deposit_amount { get; set; } = null!;
        /// <summary>
        /// 缴纳定金明细
        /// </summary>
        public List<YidingBookOrderDepositVModel>? deposit_detail { get; set; }
        /// <summary>
        /// 订单类型：1 - 非会议预定，2 - 会议预定
        /// </summary>
        public int order_type { get; set; }
        /// <summary>
        /// 付款类型：0 - 不限，1 - 先付，2 - 到时付
        /// </summary>
        public int pay_type { get; set; } = 0;
        /// <summary>
        /// 会议包房订单类型：1 - 原订包房，2 - 加订包房
        /// </summary>
        public int resv_meeting_order_type { get; set; }
        /// <summary>
        /// 就餐标准 DINING_LEVEL
        /// </summary>
        public int dish_standard { get; set; }
        /// <summary>
        /// 订单状态：0 - 待确认；1 - 已确认；2 - 已取消
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 接单时间
        /// </summary>
        public string created_at { get; set; } = null!;

        /// <summary>
        /// Maps this reservation to the internal order record. The deposit details, meeting type
        /// and dish_standard are not copied, and Detail is left empty.
        /// </summary>
        public YidingOrderInfo ToYidingOrderDataModel()
        {
            // ResvDate parses resv_date + " " + dest_time, e.g. "2024-05-01 18:30", and falls back
            // to DateTime.MinValue when the text is unparseable. The code fields are narrowed to
            // sbyte, so only values -128..127 survive unchanged. StatusCode is always set to 1
            // here.
            return new YidingOrderInfo
            {
                ResvOrder = this.resv_order,
                ResvDate = TryConvertUtil.ToDateTime(this.resv_date + " " + this.dest_time, DateTime.MinValue),
                AreaCode = this.area_code,
                TableCode = this.table_code,
                ResvNum = this.resv_num,
                VipPhone = this.vip_phone,
                VipName = this.vip_name,
                VipSex = this.vip_sex,
                Remark = this.remark,
                IsDish = (sbyte)this.is_dish,
                OrderType = (sbyte)this.order_type,
                PayType = (sbyte)this.pay_type,
                MealTypeCode = this.meal_type_code,
                MealTypeName = this.meal_type_name,
                AppUserCode = this.app_user_code,
                AppUserName = this.app_user_name,
                Detail = "",
                OrderCreateTime = TryConvertUtil.ToDateTime(this.created_at, DateTime.MinValue),
                OrderConfirmTime = null,
                OrderStatus = (sbyte)this.status,
                StatusCode = 1
            };
        }
    }
    /// <summary>
    /// One deposit payment. Sort gives its position among the order's deposit_detail entries.
    /// </summary>
    [Serializable]
    public class YidingBookOrderDepositVModel
    {
        /// <summary>
        /// 定金金额
        /// </summary>
        public decimal deposit_amount { get; set; }
        /// <summary>
        /// 定金类型
        /// </summary>
        public int deposit_type { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public int pay_type { get; set; }
        /// <summary>
        /// 支付收据
        /// </summary>
        public string receipt_no { get; set; } = null!;
        /// <summary>
        /// 排序
        /// </summary>
        public int sort { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public string created_at { get; set; } = null!;
    }

    /// <summary>
    /// Update request carrying the bills for a reservation. order_type here means the operation
    /// mode, not the meeting type used on YidingBookOrderVModel.
    /// </summary>
    [Serializable]
    public class YidingBookOrderForUpdateVModel
    {
        /// <summary>
        /// 订单标识
        /// </summary>
        public string access_token { get; set; } = null!;
        /// <summary>
        /// 类型标识
        /// </summary>
        public int requestId { get; set; }
        /// <summary>
        /// 预订单号
        /// </summary>
        public string resv_order { get; set; } = null!;
        /// <summary>
        /// 预订日期
        /// </summary>
        public string resv_date { get; set; } = null!;
        /// <summary>
        /// 接单员编码（PAD软件帐号）
        /// </summary>
        public string app_user_code { get; set; } = null!;
        /// <summary>
        /// 接单员姓名
        /// </summary>
        public string app_user_name { get; set; } = null!;
        /// <summary>
        /// 桌台编码
        /// </summary>
        public string table_code { get; set; } = null!;
        /// <summary>
        /// 预订人数
        /// </summary>
        public int resv_num { get; set; }
        /// <summary>
        /// 订餐人手机号
        /// </summary>
        public string vip_phone { get; set; } = null!;
        /// <summary>
        /// 订餐人姓名
        /// </summary>
        public string vip_name { get; set; } = null!;
        /// <summary>
        /// 客人性别：0 - 未知，1 - 男，2 - 女
        /// </summary>
        public string vip_sex { get; set; } = null!;
        /// <summary>
        /// 就餐方式编码
        /// </summary>
        public string meal_type_code { get; set; } = null!;
        /// <summary>
        /// 就餐方式名称
        /// </summary>
        public string meal_type_name { get; set; } = null!;
        /// <summary>
        /// 接单时间
        /// </summary>
        public string created_at { get; set; } = null!;
        /// <summary>
        /// 操作方式 0:用餐点菜 1:预结点菜
        /// </summary>
        public int order_type { get; set; }
        /// <summary>
        /// 预结方式支付金额
        /// </summary>
        public decimal payamount { get; set; }
        /// <summary>
        /// 预结方式支付手机号 不传则不开发票
        /// </summary>
        public string? billPhone { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string? remark { get; set; }
        /// <summary>
        /// 订单状态：0 - 待确认；1 - 已确认；2 - 已取消
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 账单列表
        /// </summary>
        public List<YidingBookOrderForUpdateVModel_Bill>? bills { get; set; }


        /// <summary>
        /// Bill in the update. Here phone is nullable, and an empty phone means no invoice is
        /// issued.
        /// </summary>
        public class YidingBookOrderForUpdateVModel_Bill
        {
            /// <summary>
            /// 包房编号
            /// </summary>
            public string area_code { get; set; } = null!;
            /// <summary>
            /// 桌台编号
            /// </summary>
            public string table_code { get; set; } = null!;
            /// <summary>
            /// 交班班次 必填
            /// </summary>
            public string bbbc { get; set; } = null!;
            /// <summary>
            /// 账单编号 必填
            /// </summary>
            public string zdbh { get; set; } = null!;
            /// <summary>
            /// 账单实收金额 必填
            /// </summary>
            public decimal sjje { get; set; }
            /// <summary>
            /// 顾客会员手机号：为空则认为未开发票，设置非空退菜不会触发会员积分扣减，注意不要传顾客的桌台手机号
            /// </summary>
            public string? phone { get; set; }
            /// <summary>
            /// 交班日期 必填
            /// </summary>
            public string bbrq { get; set; } = null!;
            /// <summary>
            /// 账单明细
            /// </summary>
            public List<YidingBookOrderForUpdateVModel_Bill_Dish>? mx { get; set; }

        }
        /// <summary>
        /// Bill line, matched to its bill by zdbh.
        /// </summary>
        public class YidingBookOrderForUpdateVModel_Bill_Dish
        {
            /// <summary>
            /// 账单编号
            /// </summary>
            public string zdbh { get; set; } = null!;
            /// <summary>
            /// 菜品编号
            /// </summary>
            public string cmbh { get; set; } = null!;
            /// <summary>
            /// 菜品数量
            /// </summary>
            public decimal cmsl { get; set; }
            /// <summary>
            /// 菜品名称
            /// </summary>
            public string cmmc { get; set; } = null!;
            /// <summary>
            /// 菜品金额
            /// </summary>
            public decimal sjje { get; set; }
            /// <summary>
            /// 未点菜标识：特殊类型菜品用来生成系统追加账单的明细而增加的，用于区分已点菜还是未点菜
            /// </summary>
            public string? wdbz { get; set; }

        }

    }

    /// <summary>
    /// Post方式，Body传DownloadResult
    /// </summary>
    public class YidingBookOrderUploadResult
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public int error_code { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string error_msg { get; set; } = null!;
        /// <summary>
        /// Null when the response carries no data block.
        /// </summary>
        public ResultData? data { get; set; }

        /// <summary>
        /// Result body. orders holds a single order object.
        /// </summary>
        public class ResultData
        {
            /// <summary>
            /// 订单状态
            /// </summary>
            public int status { get; set; }
            /// <summary>
            /// 订单数据
            /// </summary>
            public ResultDataOrder orders { get; set; } = null!;

            /// <summary>
            /// Echoed order summary. Numeric values such as resv_num come back as strings.
            /// </summary>
            public class ResultDataOrder
            {
                /// <summary>
                /// 批次号
                /// </summary>
                public string batch_no { get; set; } = null!;
                /// <summary>
                /// 预订单号
                /// </summary>
                public string resv_order { get; set; } = null!;
                /// <summary>
                /// 预订日期
                /// </summary>
                public string resv_date { get; set; } = null!;
                /// <summary>
                /// 桌台编码
                /// </summary>
                public string table_code { get; set; } = null!;
                /// <summary>
                /// 预订人数
                /// </summary>
                public string resv_num { get; set; } = null!;
                /// <summary>
                /// 订餐人手机号
                /// </summary>
                public string vip_phone { get; set; } = null!;
                /// <summary>
                /// 订餐人姓名
                /// </summary>
                public string vip_name { get; set; } = null!;
                /// <summary>
                /// 就餐方式编码
                /// </summary>
                public string meal_type_code { get; set; } = null!;
                /// <summary>
                /// 就餐方式名称
                /// </summary>
                public string meal_type_name { get; set; } = null!;
                /// <summary>
                /// 接单时间
                /// </summary>
                public string created_at { get; set; } = null!;

            }
        }
    }

    /// <summary>
    /// Platform credentials plus SettleAmountType. SettleAmountType is the only field this copy has
    /// that YmsSettingVModel lacks.
    /// </summary>
    [Serializable]
    public class YidingSettingVModel
    {
        /// <summary>
        /// 应用编码，重要，对应接入文档字段：appId
        /// </summary>
        public string AppId { get; set; } = null!;
        /// <summary>
        /// 密钥，重要，对应接入文档字段：secret
        /// </summary>
        public string Secret { get; set; } = null!;
        /// <summary>
        /// 就餐宝登录账号，重要，对应接入文档字段：userName
        /// </summary>
        public string UserName { get; set; } = null!;
        /// <summary>
        /// 就餐宝登录密码（MD5加密），重要，对应接入文档字段：password
        /// </summary>
        public string Password { get; set; } = null!;
        /// <summary>
        /// 设备标识，对应接入文档字段：device
        /// </summary>
        public string Device { get; set; } = null!;
        /// <summary>
        /// 注册机构编码，对应接入文档字段：orgCode
        /// </summary>
        public string OrgCode { get; set; } = null!;
        /// <summary>
        /// 实收金额查询方式数换
        /// </summary>
        public int SettleAmountType { get; set; }
    }

}
