/*
 * Creates and looks up online bank payment records. CreateOnlineBankPay inserts a record in the
 * Paying state with PaymentId 0, takes the staff member and terminal from the current
 * ServiceContext, and gets an order number from CreateOrderNo. UpdateOnlineBankPay writes a whole
 * model back. GetOnlineBankPayByPaymentId finds an active record for a payment only once it has
 * been paid successfully.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Infrastructure.ORM;


namespace DALLALIN.RMS.Business
{
    public class OnlineBankPayBiz:BaseBiz
    {

        #region current
        private static object obj = new object();
        private static OnlineBankPayBiz _instance = null;
        OnlineBankPayBiz() { }
        public static OnlineBankPayBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                            _instance = new OnlineBankPayBiz();
                    }
                }
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// 创建网银支付方式
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="amount">支付表的ActuallyPayMoney</param>
        /// <param name="paymentType"></param>
        /// <returns></returns>
        public OnlineBankPayInfo CreateOnlineBankPay(long consumptionId,decimal amount,int paymentType)
        {
            var data = new OnlineBankPayInfo
            {
                ConsumptionId = consumptionId,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                FailReason = string.Empty,
                OnlineBankPayId = 0, //在db自动识别自增列
                PaymentType = paymentType,
                OrderNo = CreateOrderNo(),  
                PaymentId = 0, //等到paymentId生成后再更新paymentid
                PayStatus = (int)DALLALIN.RMS.DTO.PayStatus.Paying,
                StatusCode = 1,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                TradeMoney = amount,
                TradeNo = string.Empty,
                TradeTerminalType = 1,
                TradeTime = RMSDateTime.Now,
                TradeType = 0
            };
            GetRepository<OnlineBankPayInfo>().Create(data);

            // The same object passed to the repository's Create is returned, with TradeNo and
            // FailReason empty and TradeType 0.
            return data;
        }

        /// <summary>
        /// 获取线上支付
        /// </summary>
        /// <param name="onlineBankPayId">网银Id</param>
        /// <returns></returns>
        public OnlineBankPayInfo GetOnlineBankPay(long onlineBankPayId)
        {
            return GetRepository<OnlineBankPayInfo>().GetModel(onlineBankPayId);
        }

        public OnlineBankPayInfo GetOnlineBankPayByPaymentId(long paymentId)
        {
            ConditionCollection condition = new ConditionCollection();
            condition.Add(new Condition("StatusCode", 1));
            condition.Add(new Condition("PaymentId", paymentId));
            // Only PaySuccess records match, so a record still in the Paying state is not found
            // here.
            condition.Add(new Condition("PayStatus", (int)DALLALIN.RMS.DTO.PayStatus.PaySuccess));
            return GetRepository<OnlineBankPayInfo>().GetModel(condition);
        }

        public void UpdateOnlineBankPay(OnlineBankPayInfo model)
        {
            GetRepository<OnlineBankPayInfo>().Update(model);
        }
        
        private string CreateOrderNo()
        {
            // Needs a configured shop code of at least four characters. The last four are kept and
            // a long built from a new GUID is appended, so the code "SH001234" gives "1234"
            // followed by that number. A blank code throws MessageException, and a shorter
            // non-blank code makes Substring throw ArgumentOutOfRangeException.
            string shopCode = ShopConfig.Instance.ShopCode;
            if (string.IsNullOrWhiteSpace(shopCode))
            {
                throw new MessageException("店铺信息配置错误");
            }

            return shopCode.Substring(shopCode.Length - 4) + CommonUtil.GuidToLongID().ToString();
        }

    }
}
