namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 菜品点菜要求的数量极限
    /// </summary>
    public class DishMustRequestExtraVModel
    {
        /// <summary>
        /// 要求详情
        /// </summary>
        public List<DishMustRequestDetailVModel> MustRequestTypes { get; set; }
    }
}
