/*
 * Sends group-buy coupon requests to head office through the inherited RemoteCall: turning a
 * scanned link into an encrypted code, verifying, redeeming and cancelling a redemption. Callers
 * reach one lazily created instance through Instance. Each method builds its own request inline,
 * adds its arguments keyed by their C# parameter names, and adds the MD5 of the configured shop
 * key last. A blank reply is handled differently per call. The scan returns an empty string,
 * verify and redeem throw MessageException with a message for the user, and cancel passes the
 * reply back unchanged.
 */
using System.Collections.Generic;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Group-buy coupon calls made through head office (verify, redeem, cancel). Every request
    /// carries the MD5 of the shop key, and the remote method name is the method's own name.
    /// </summary>
    public class ROMGrouponPayProxy : ROMBase
    {
        /// <summary>
        /// Lock object used only while the single instance is first created.
        /// </summary>
        static object _instanceLock = new object();
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        static ROMGrouponPayProxy _instance = null;

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain the proxy.
        /// </summary>
        ROMGrouponPayProxy()
        { }

        public static ROMGrouponPayProxy Instance
        {
            get
            {
                // Once the instance exists, this check returns it without taking the lock.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        // Checked again under the lock, so two threads that both saw null still
                        // produce only one instance.
                        if (_instance == null)
                        {
                            _instance = new ROMGrouponPayProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        //抖音券链接解析出加密券码
        public string DouyinScanEncryptedData(string code)
        {
            var request = new BusinessRequest();
            request.MethodName = "DouyinScanEncryptedData";
            request.Parameters = new Dictionary<string, object>();
            // The key comes from nameof, so renaming the parameter changes what head office
            // receives.
            request.Parameters.Add(nameof(code), code);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // Whitespace-only replies are treated like empty ones and become string.Empty.
            var result = RemoteCall(request, 20);
            // A blank reply means the link gave no encrypted code; the caller then verifies by the
            // plain code.
            return string.IsNullOrWhiteSpace(result) ? string.Empty : result;
        }

        //团购券验券
        public CouponPrepareModel CouponPrepare(string code, string encrypted_data, int thirdPaymentType)
        {
            var request = new BusinessRequest();
            request.MethodName = "CouponPrepare";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(code), code);
            // The key is sent with its underscore, as "encrypted_data", because it is taken from
            // the parameter name.
            request.Parameters.Add(nameof(encrypted_data), encrypted_data);
            request.Parameters.Add(nameof(thirdPaymentType), thirdPaymentType);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var result = RemoteCall(request, 20);
            // A blank reply means no coupon information came back, so callers never receive a null
            // model from this method.
            if (string.IsNullOrWhiteSpace(result))
            {
                throw new MessageException("团购券验证失败：未返回券信息");
            }
            // The model is only deserialized from a non-blank reply.
            return DeserializeObject<CouponPrepareModel>(result);
        }

        //团购券核销
        public CouponConsumeResultViewModel CouponConsume(string code, int rms_group_id, long consumptionId, string verify_token, string encrypted_codes, int thirdPaymentType, int ticket_num)
        {
            var request = new BusinessRequest();
            request.MethodName = "CouponConsume";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(code), code);
            // The underscore keys rms_group_id, verify_token, encrypted_codes and ticket_num are
            // sent exactly as the parameter names are spelled.
            request.Parameters.Add(nameof(rms_group_id), rms_group_id);
            request.Parameters.Add(nameof(consumptionId), consumptionId);
            request.Parameters.Add(nameof(verify_token), verify_token);
            request.Parameters.Add(nameof(encrypted_codes), encrypted_codes);
            request.Parameters.Add(nameof(thirdPaymentType), thirdPaymentType);
            request.Parameters.Add(nameof(ticket_num), ticket_num);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var result = RemoteCall(request, 20);
            // A blank reply becomes an exception, so a redemption never looks successful without a
            // result.
            if (string.IsNullOrWhiteSpace(result))
            {
                throw new MessageException("团购券核销失败：未返回核销结果");
            }
            // The check below still guards a reply that deserializes without Tickets.
            var model = DeserializeObject<CouponConsumeResultViewModel>(result);
            // Callers walk Tickets, so an answer without tickets gives an empty list.
            if (model.Tickets == null)
            {
                model.Tickets = new List<BusinessLogicCommon.Models.TickPaymentModel>();
            }
            return model;
        }

        //团购券撤销核销
        public string CouponCancel(string code, int thirdPaymentType)
        {
            // Only the code and platform type identify the redemption to undo; no token is sent.
            var request = new BusinessRequest();
            request.MethodName = "CouponCancel";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(code), code);
            request.Parameters.Add(nameof(thirdPaymentType), thirdPaymentType);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // The raw reply is passed back; a refusal from head office arrives as an exception.
            return RemoteCall(request, 20);
        }
    }
}
