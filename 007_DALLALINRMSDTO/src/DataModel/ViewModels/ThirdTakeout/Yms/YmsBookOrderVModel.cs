using System;
using System.Collections.Generic;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yms
{
    /// <summary>
    /// Package line as sent by the booking platform. It mirrors YidingBookOrderPackageDishVModel
    /// field for field, so a change to one usually belongs in the other too.
    /// </summary>
    [Serializable]
    public class YmsBookOrderPackageDishVModel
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
        public List<YmsBookOrderPackageDishVModel_PackageDetail>? pkgDetail { get; set; }

        /// <summary>
        /// One dish inside a package. The per-dish qty and price sit beside the package-level qty
        /// and price on the outer class.
        /// </summary>
        public class YmsBookOrderPackageDishVModel_PackageDetail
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
    /// Reservation order pushed by the booking platform. Dates and times arrive as strings and
    /// become DateTime only in ToYmsOrderDataModel.
    /// </summary>
    [Serializable]
    public class YmsBookOrderVModel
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
        public List<YmsBookOrderDepositVModel>? deposit_detail { get; set; }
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
        /// Builds the internal order record from this reservation. Deposit fields, area meeting
        /// type and dish_standard are not carried over, and dishes are not carried either, because
        /// Detail is left empty.
        /// </summary>
        public YmsOrderInfo ToYmsOrderDataModel()
        {
            // The date and time strings are joined with one space before parsing, e.g.
            // "2024-05-01" + " " + "18:30". If the result cannot be parsed, DateTime.MinValue is
            // passed as the fallback, so a bad value does not stop the conversion. The int codes
            // are cast to sbyte, which holds only -128..127. The documented codes (0–2) fit that
            // range. StatusCode starts at 1, and OrderConfirmTime stays null until the order is
            // confirmed elsewhere.
            return new YmsOrderInfo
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
    /// One deposit payment. Here the amount is a decimal, while the order-level deposit_amount
    /// total is a string.
    /// </summary>
    [Serializable]
    public class YmsBookOrderDepositVModel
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
    /// Update request for an existing reservation, carrying bills and their dish lines. requestId
    /// selects the kind of update.
    /// </summary>
    [Serializable]
    public class YmsBookOrderForUpdateVModel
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
        public List<YmsBookOrderForUpdateVModel_Bill>? bills { get; set; }


        /// <summary>
        /// Bill attached to the update. Here phone is declared non-nullable, unlike the Yiding
        /// copy, so serializers and null checks treat the two differently.
        /// </summary>
        public class YmsBookOrderForUpdateVModel_Bill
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
            public string phone { get; set; } = null!;
            /// <summary>
            /// 交班日期 必填
            /// </summary>
            public string bbrq { get; set; } = null!;
            /// <summary>
            /// 账单明细
            /// </summary>
            public List<YmsBookOrderForUpdateVModel_Bill_Dish>? mx { get; set; }

        }
        /// <summary>
        /// Bill line. zdbh repeats the parent bill's number so that a line can be matched to its
        /// bill once the lines are flattened.
        /// </summary>
        public class YmsBookOrderForUpdateVModel_Bill_Dish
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
    public class YmsBookOrderUploadResult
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
        /// Left null when the platform sends no data block, for example alongside a non-zero
        /// error_code, so check for null before reading it.
        /// </summary>
        public ResultData? data { get; set; }

        /// <summary>
        /// Payload of a successful upload. Here orders is one object, not a list.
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
            /// Echo of the uploaded order. Here resv_num is a string, while it is an int on the
            /// inbound models.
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
    /// Credentials used to call the platform. Password is stored already hashed, as the comment
    /// below says, so it must not be hashed again before sending.
    /// </summary>
    [Serializable]
    public class YmsSettingVModel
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
    }

}
