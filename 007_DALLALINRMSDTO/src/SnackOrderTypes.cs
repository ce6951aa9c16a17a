/*
 * Gives SnackOrderType values a Chinese display label through an extension method.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 快餐订单类型枚举
    /// </summary>
    public static class SnackOrderTypes
    {
        /// <summary>
        /// 获取备注信息
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetRemark(this SnackOrderType type)
        {
            var ret = string.Empty;
            // None has its own label rather than an empty one, and Room, CustomerTake and Send map
            // to theirs. Any other value returns the empty string.
            switch (type)
            {
                case SnackOrderType.None:
                    ret = "酒楼";
                    break;
                case SnackOrderType.Room:
                    ret = "堂食";
                    break;
                case SnackOrderType.CustomerTake:
                    ret = "自提";
                    break;
                case SnackOrderType.Send:
                    ret = "送餐";
                    break;
                default:
                    break;
            }
            return ret;
        }
    }
}
