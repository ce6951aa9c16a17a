/*
 * Carries a day-end business summary for an SMS as preformatted strings, on top of the shop,
 * operation date and time, and operator fields from BaseSmsDTO.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    // 日结短信用到的参数
    public class DayBusinessSmsDTO : BaseSmsDTO
    {
        /// <summary>
        /// Every amount and count is a string, so nothing here sums, checks or rounds them; each
        /// value reaches the message as the caller formatted it.
        /// </summary>
        public string BusinessDate { get; set; }   // 营业日
        public string ConsumptionMoney { get; set; }   // 消费
        public string DishMoney { get; set; }    // 菜品消费
        public string ServiceFee { get; set; }    // 服务费
        public string FillMinMoney { get; set; }    // 补最低
        public string TimerMoney { get; set; }   // 计时消费
        public string TimeOutMoney { get; set; }   // 超时消费
        public string FreeServiceFee { get; set; }    // 免除服务费
        public string FreeFillMinMoney { get; set; }    // 免除低消
        public string CutMoney { get; set; }    // 手动抹零
        public string RoundOffMoney { get; set; }    // 自动抹零
        public string NeedPayMoney { get; set; }    // 应收
        public string ValidateBillNum { get; set; }   // 有效单数
        public string PeopleNum { get; set; }    // 人数
        /// <summary>
        /// Both averages are stored, not computed. Nothing here links them to ConsumptionMoney,
        /// ValidateBillNum or PeopleNum, so the caller must keep them consistent.
        /// </summary>
        public string BillAvgMoney { get; set; }    // 单均消费
        public string PeopleAvgMoney { get; set; }    // 人均消费
        public string DiscountMoney { get; set; }   // 折扣
        public string PresentMoney { get; set; }    // 赠送
    }
}
