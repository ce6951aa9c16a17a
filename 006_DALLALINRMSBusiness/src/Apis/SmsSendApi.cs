/*
 * Sends and checks member SMS verification codes, reducing each string reply to a bool. Sending
 * attaches a freshly generated code and an MD5 over the card id, mobile, that code and the shop
 * key, while checking posts only the mobile and the entered code.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.Apis
{
    public class SmsSendApi : BaseApi
    {
        /// <summary>
        /// 发送会员验证码
        /// </summary>
        /// <param name="cardId">会员卡id</param>
        /// <param name="mobile">手机号</param>
        public async Task<bool> SendMemberVerifyCode(long cardId,string mobile)
        {
            var tmpCode = SnowFlakeUtil.GetIdStr();
            // The parts are joined with no separator, and the shop key goes only into the hash,
            // never into the posted fields.
            var tmpSource = $"{cardId}{mobile}{tmpCode}{ShopConfig.Instance.ShopKey}";
            var tmpWaitSign = SecurityUtil.ConvertToMD5(tmpSource);
            var tmpResult = await PostData<string>($"Sms.SendMemberVerifyCode", new
            {
                cardId=cardId,
                mobile = mobile,
                tmpCode,
                tmpWaitSign
            });
            // The match with the enum name ignores case, so "Success" or "SUCCESS" both give true
            // and any other reply gives false.
            return tmpResult.Equals(eApiResponseCode.success.ToString(), StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// 验证码
        /// </summary>
        /// <param name="mobile">手机号</param>
        /// <param name="code">验证码</param>
        public async Task<bool> ValidMemberVerifyCode(string mobile, string code)
        {
            var tmpResult = await PostData<string>($"Sms.ValidMemberVerifyCode", new
            {
                mobile= mobile,
                code=  code
            });
            return tmpResult.Equals(eApiResponseCode.success.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
