/*
 * Uploads settled bills one at a time to a configured address and records each success. For each
 * id returned by the pending query, it gathers the bill, its dishes, members and payments, and
 * posts them as one JSON object. When the reply status is 1, it writes a map row with a fixed
 * flag. A failed post is logged and no map row is written for it.
 */
using DALLALIN.RMS.Business.ExternalSystems;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Newtonsoft.Json;
using System.Text;

namespace DALLALIN.RMS.Services.ExternalSystems.TYSQYH
{
    /// <summary>
    /// 太原市社区食堂数据上传：已结账单（账单、菜品、会员、支付）逐单以JSON上传到平台，上传成功的账单记入 consumption_external_sys_map
    /// </summary>
    public class CYVERIAService
    {
        /// <summary>
        /// consumption_external_sys_map 中的外部系统标志
        /// </summary>
        private const string ExternalFlag = "CYVERIA";

        /// <summary>
        /// Created once, up front; the private constructor makes Instance the only way to get the
        /// service.
        /// </summary>
        private static readonly CYVERIAService _instance = new CYVERIAService();

        public static CYVERIAService Instance
        {
            get { return _instance; }
        }

        private CYVERIAService()
        {
        }

        /// <summary>
        /// 平台接收账单的地址（exe.config appSettings 的 CommunityCanteenDataUploadUrl）
        /// </summary>
        private static string UploadUrl
        {
            // The setting is read on every access, so one run of PostConsumption reads it again
            // for each bill.
            get { return ConfigUtil.GetConfig("CommunityCanteenDataUploadUrl"); }
        }

        /// <summary>
        /// 上传未上传的已结账单（每次最多50单）
        /// </summary>
        public void PostConsumption()
        {
            if (string.IsNullOrWhiteSpace(UploadUrl))
            {
                LogUtil.Warn("太原社区食堂数据上传，未配置上传地址CommunityCanteenDataUploadUrl");
                return;
            }
            foreach (var consumptionId in CYVERIABiz.Instance.FindNeedSyncConsumption())
            {
                var data = new
                {
                    Consumption = CYVERIABiz.Instance.FindConsumption(consumptionId),
                    Dishes = CYVERIABiz.Instance.FindConsumptionDishList(consumptionId),
                    Members = CYVERIABiz.Instance.FindConsumptionMemberList(consumptionId),
                    Payments = CYVERIABiz.Instance.FindConsumptionPayment(consumptionId)
                };
                var content = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
                var result = HttpClientUtil.Instance.SendWebRequest(UploadUrl, content, 30, true, false, null, "application/json; charset=utf-8");
                // A null result or any status other than 1 counts as failure; the reply message is
                // added to the log only when a result exists.
                if (result == null || result.status != 1)
                {
                    LogUtil.Error("太原社区食堂数据上传失败，账单：" + consumptionId + "，" + (result == null ? string.Empty : result.msg));
                    continue;
                }
                // Checking for an existing row first avoids a duplicate map row when the same bill
                // is uploaded again.
                if (!CYVERIABiz.Instance.IsExistsConsumptionExternalMap(consumptionId, ExternalFlag))
                {
                    CYVERIABiz.Instance.AddConsumptionExternalMap(consumptionId, ExternalFlag);
                }
            }
        }
    }
}
