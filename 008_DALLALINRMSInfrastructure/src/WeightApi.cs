namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Plain stand-in for the scale vendors' libraries (中科英泰、托利多、壹佳一、容大、龙飞): they are not
    /// available here, so every call reports that no scale is connected.
    /// </summary>
    public static class WeightApi
    {
        /// <summary>
        /// 打开秤：没有可用的秤，返回 false
        /// </summary>
        public static bool OpenPort(SteelyardParam param)
        {
            LogUtil.Warn(string.Format("未找到电子秤{0}（端口{1}）", param.Name, param.Port));
            return false;
        }

        /// <summary>
        /// 关闭秤：没有打开的秤
        /// </summary>
        public static void ClosePort(SteelyardParam param)
        {
            LogUtil.Debug(string.Format("电子秤{0}未打开，无需关闭", param.Name));
        }

        /// <summary>
        /// 置零：没有可用的秤，返回 false
        /// </summary>
        public static bool ClearZero(SteelyardParam param)
        {
            return false;
        }

        /// <summary>
        /// 去皮：没有可用的秤，返回 false
        /// </summary>
        public static bool PeelSkin(SteelyardParam param)
        {
            return false;
        }

        /// <summary>
        /// 读取秤数据：没有可用的秤，返回空
        /// </summary>
        public static string GetAllValue(SteelyardParam param)
        {
            return string.Empty;
        }
    }
}
