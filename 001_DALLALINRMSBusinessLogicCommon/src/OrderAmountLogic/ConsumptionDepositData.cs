using KellermanSoftware.CompareNetObjects;
using Mapster;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// Deposit record linked to a bill through ConsumptionId and ConsumptionSerialNumber. Extra
    /// details live as JSON text in BizExtra and are read through the cached BizExtraVm view.
    /// </summary>
    [GenerateMapper]
    public class ConsumptionDepositData
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 品牌Id
        /// </summary>
        public long BrandId { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 门店编号
        /// </summary>
        public string ShopCode { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string ShopName { get; set; }

        /// <summary>
        /// 消费订单Id
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 消费订单流水号
        /// </summary>
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 订金Id
        /// </summary>
        public long DepositId { get; set; }

        /// <summary>
        /// 订金流水号
        /// </summary>
        public string DepositSerial { get; set; }

        /// <summary>
        /// 订单应付订金总额
        /// </summary>
        public decimal OriginAmount { get; set; }

        /// <summary>
        /// 剩余可退款订金余额 = 实付订金总额 - 已退款订金总额
        /// </summary>
        public decimal BalanceAmount { get; set; }

        /// <summary>
        /// 已付订金总额
        /// </summary>
        public decimal PaidAmount { get; set; }

        /// <summary>
        /// 订金退款金额
        /// </summary>
        public decimal RefundTotalAmount { get; set; }

        /// <summary>
        /// 订金实际退款金额
        /// </summary>
        public decimal RefundActualAmount { get; set; }

        /// <summary>
        /// 订金客户姓名
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 订金客户手机号
        /// </summary>
        public string CustomerPhone { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public int OperationType { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建人名称
        /// </summary>
        public string CreatedName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 终端Id
        /// </summary>
        public long TerminalId { get; set; }

        /// <summary>
        /// 终端名称
        /// </summary>
        public string TerminalName { get; set; }

        /// <summary>
        /// 拓展数据-JSON
        /// </summary>
        public string BizExtra { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// 支付名称
        /// </summary>
        public string PaymentName { get; set; }

        /// <summary>
        /// 订金创建时间
        /// </summary>
        public DateTime DepositCreateTime { get; set; }

        /// <summary>
        /// Cache for the parsed BizExtra JSON. It is reset to null by RefreshBizExtraVm so that the
        /// next read parses the stored text again.
        /// </summary>
        private ConsumptionDepositBizExtraVModel? _bizExtraVm;

        /// <summary>
        /// 业务拓展数据
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public ConsumptionDepositBizExtraVModel BizExtraVm
        {
            // Parses only when the cache is empty and the text is not blank, and it always returns
            // a model. Changing BizExtra directly does not clear the cache, so a view that was
            // already read stays stale.
            get
            {
                if (_bizExtraVm == null && !string.IsNullOrWhiteSpace(BizExtra))
                {
                    // The JSON "null" yields null here. The check below then supplies an empty
                    // model, so callers never see null.
                    _bizExtraVm = SystemJsonConvert.Deserialize<ConsumptionDepositBizExtraVModel>(BizExtra);
                }
                // This check runs on every read, not only the first. It is what covers both blank
                // text and a null parse result.
                if (_bizExtraVm == null)
                {
                    _bizExtraVm = new ConsumptionDepositBizExtraVModel();
                }
                // Returns the same cached instance to every caller until RefreshBizExtraVm is
                // called.
                return _bizExtraVm;
            }
        }

        /// <summary>
        /// 刷新拓展信息
        /// </summary>
        public void RefreshBizExtraVm(ConsumptionDepositBizExtraVModel model)
        {
            // The model is stored as JSON in BizExtra before the cache is cleared, so the next
            // BizExtraVm read parses the new text.
            BizExtra = SystemJsonConvert.Serialize(model);
            // After this, BizExtraVm returns a fresh instance parsed from BizExtra, not the model
            // that was passed in.
            _bizExtraVm = null;
        }

        /// <summary>
        /// 订金类型名称
        /// </summary>
        public string GetDepositTypeName()
        {
            // The name comes from the DepositType enum value. Changing DepositType changes this
            // name, and nothing else in this class stores it.
            return DepositType.GetDescription();
        }

        /// <summary>
        /// 订金类型
        /// </summary>
        public DepositType DepositType { get; set; }
    }
}
