/*
 * How an order is assigned to a business time period. The choices numbered 1 to 4 in the comments
 * are stored as 0 to 3.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum OrderBusinessTimespanBelongRuleType
    {
        //1, 根据下单时间
        ByCreateTime = 0,
        //2, 根据结账时间
        BySettleTime = 1,
        //3, 登陆时选择(结账时，登陆时间与当前时间不一致时提示用户当前时间不属于登陆时间，如果点击确定则按登陆时间段，否则不允许点确定)
        ByLoginChoose = 2,
        //4, 结算时强制选择(登陆和结账都可选择)
        BySettleForceChooseTimespan = 3
    }
}
