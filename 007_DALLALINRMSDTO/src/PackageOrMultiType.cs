using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 是否套餐或一品多吃
    /// </summary>
    public enum PackageOrMultiType
    {
        /// <summary>
        /// 套餐
        /// </summary>
         [EnumDescription("套餐")]
         Package = 1,

        /// <summary>
        /// 一品多吃
        /// </summary>
         [EnumDescription("一品多吃")]
         Multi
    }
}
