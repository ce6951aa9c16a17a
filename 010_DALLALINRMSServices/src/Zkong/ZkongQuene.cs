using System.Collections.Generic;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 智控电子价签待推送项：一张账单所用餐台的价签状态
    /// </summary>
    public class ZkongQuene
    {
        /// <summary>
        /// 账单ID
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 账单所用餐台
        /// </summary>
        public List<int> TableIdList { get; set; }

        /// <summary>
        /// 价签状态
        /// </summary>
        public ZkongElectronicPriceTagService.TagStaus TagStatus { get; set; }
    }
}
