namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// OEM定制图片的文件名（API 存于 OEM\images，POS 存于 LogoImages）；每个字段一张图片，下载进度按字段数计算
    /// </summary>
    public static class OemImage
    {
        /// <summary>
        /// 品牌logo
        /// </summary>
        public const string BrandLogo = "BrandLogo.png";
        /// <summary>
        /// POS刷卡登录背景
        /// </summary>
        public const string PosCardLogin = "PosCardLogin.png";
        /// <summary>
        /// 配置工具(BM)登录logo
        /// </summary>
        public const string BmLogin = "BmLogin.png";
        /// <summary>
        /// POS密码登录背景
        /// </summary>
        public const string PosLogin = "PosLogin.png";
        /// <summary>
        /// 启动画面
        /// </summary>
        public const string LauncherLogo = "LauncherLogo.png";
        /// <summary>
        /// pad主界面
        /// </summary>
        public const string PadMain = "PadMain.png";
        /// <summary>
        /// pad点餐界面
        /// </summary>
        public const string PadIndex = "PadIndex.png";
        /// <summary>
        /// pad关于界面
        /// </summary>
        public const string PadAbout = "PadAbout.png";
        /// <summary>
        /// 云POS公司logo
        /// </summary>
        public const string CloudCompany = "CloudCompany.png";
        /// <summary>
        /// 云POS软件logo
        /// </summary>
        public const string CloudSoft = "CloudSoft.png";
    }
}
