
namespace DALLALIN.RMS.DTO.SMS
{
    // 挂账短信用到的参数
    public class BaseCreditSmsDTO : BaseSmsDTO
    {
        // 挂账单位
        public string CreditCustomer { get; set; }
        // 电话
        public string PhoneNum { get; set; }
        // 挂账额
        public string CreditLimitMoney { get; set; }
        // 当前挂账余额
        public string CurrentCreditMoney { get; set; }
        // 累计还款金额
        public string TotalRepaymentMoney { get; set; }
        // 累计挂账金额
        public string TotalCreditMoney { get; set; }
        // 挂账累计余额
        public string TotalBalanceMoney { get; set; }
        // 挂账当前余额
        public string CurrentBalanceMoney { get; set; }
        // 应付金额
        public string CurrentNeedPayMoney { get; set; }
        // 实付金额
        public string CurrentPayMoney { get; set; }
        // 付款方式
        public string PayPattern { get; set; }
        // 营业日
        public string BusinessDate { get; set; }
        // 优惠合计
        public string PreferentialAmount { get; set; }
    }
}
