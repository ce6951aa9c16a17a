
/*
 * Checks whether the ordering store has trial making enabled by posting the bare consumption id to
 * Order.ValidateMakingTest and returning PostData's bool.
 */
namespace DALLALIN.RMS.Business.Apis
{
    public class OrderApi : BaseApi
    {
        /// <summary>
        /// 验证点餐门店是否有开启试做案例
        /// </summary>
        /// <param name="consumptionId">消费id</param>
        /// <returns></returns>
        public async Task<bool> ValidateMakingTest(long consumptionId)
        {
            return await PostData<bool>("Order.ValidateMakingTest", consumptionId);
        }
    }
}
