
/*
 * Requests the member card type list by posting MemberCardType.GetAllList with an empty anonymous
 * payload through the inherited PostData.
 */
namespace DALLALIN.RMS.Business.Apis
{
    public class MemberCardTypeApi : BaseApi
    {

        /// <summary>
        /// 获取会员卡类型列表
        /// </summary>
        public async Task<List<MemberCardTypeResponse>> GetAllList()
        {
            return await PostData<List<MemberCardTypeResponse>>("MemberCardType.GetAllList", new { });
        }
    }
}
