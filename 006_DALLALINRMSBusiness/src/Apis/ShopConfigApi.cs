
/*
 * Wraps shop-configuration, reason and second-screen calls as stateless async methods, each
 * posting its request under a "Group.Action" name through the inherited PostData and returning the
 * reply typed by the generic argument.
 */
namespace DALLALIN.RMS.Business.Apis
{
    public class ShopConfigApi : BaseApi
    {
        /// <summary>
        /// 保存门店配置
        /// </summary>
        public async Task<BiShopConfigInfo> SaveShopConfig(ShopConfigViewModel request)
        {
            return await PostData<BiShopConfigInfo>("ShopConfig.SaveShopConfig", request);
        }




        /// <summary>
        /// 保存废/退原因
        /// </summary>
        public async Task<BiReasonInfo> SaveReason(BiReasonInfo request)
        {
            return await PostData<BiReasonInfo>("Reason.SaveReason", request);
        }

        /// <summary>
        /// 删除废/退原因
        /// </summary>
        public async Task<string> DeleteReason(BiReasonInfo request)
        {
            // Takes the same reason object as SaveReason, but types the reply as a plain string
            // rather than a reason record.
            return await PostData<string>("Reason.DeleteReason", request);
        }


        /// <summary>
        /// 保存第二外屏
        /// </summary>
        public async Task<BiSecondScreenSettingPlanInfo> SaveSecondScreenSettingAsync(SecondScreenConfig request)
        {

            return await PostData<BiSecondScreenSettingPlanInfo>("ShopConfig.SaveSecondScreenSetting", request);
        }


    }
}
