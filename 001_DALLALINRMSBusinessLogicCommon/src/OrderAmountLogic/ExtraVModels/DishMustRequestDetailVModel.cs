using System.Text.Json.Serialization;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// One must-order or optional rule with a count range. TypeId lets several rules of the same
    /// type merge in batch operations; MinNum and MaxNum bound the dish count.
    /// </summary>
    public class DishMustRequestDetailVModel
    {
        /// <summary>
        /// 必点、可选类型id
        /// 目前用于批量操作时做合并
        /// </summary>
        public long TypeId { get; set; }

        /// <summary>
        /// 最低消费
        /// </summary>
        public long MinNum { get; set; }


        /// <summary>
        /// 最高消费
        /// </summary>
        public long MaxNum { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public RomRequestType Type { get; set; }
    }
}
