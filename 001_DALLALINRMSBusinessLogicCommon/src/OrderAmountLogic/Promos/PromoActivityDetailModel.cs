/*
 * Describes one entry of a promotion's item rules: DataType says what DataId refers to, SpecId
 * narrows it to a spec, and Setting carries the preferential type and the promo value.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    public class PromoActivityDetailModel
    {
        /// <summary>
        /// 0.菜品,1.部门,2.厂商，3.类别
        /// </summary>
        public int DataType { get; set; }

        public long DataId { get; set; }

        public long SpecId { get; set; }

        public PromoActivityDetailSettingModel Setting { get; set; }
    }

    public class PromoActivityDetailSettingModel
    {
        public PreferentialType PreferentialType { get; set; }

        public decimal PromoValue { get; set; }
    }
}
