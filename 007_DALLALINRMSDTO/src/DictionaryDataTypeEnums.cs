namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 服务端数据类型
    /// </summary>
    public enum DictionaryDataTypeEnums
    {
        /// <summary>
        /// 系统设置
        /// </summary>
        System = 0,

        /// <summary>
        /// iPad设置
        /// </summary>
        iPad = 1,

        /// <summary>
        /// 点菜设置
        /// </summary>
        OrderDish = 2,

        /// <summary>
        /// 零打/零结菜设置(小吃设置)
        /// </summary>
        Snack = 3,

        /// <summary>
        /// 邀请厨师设置
        /// </summary>
        KitchenApply = 4,

        /// <summary>
        /// 打印参数设置
        /// </summary>
        PrtParaSet = 5,

        /// <summary>
        /// 基本打印设置
        /// </summary>
        PrtBasePara = 6,

        /// <summary>
        /// 数据库备份
        /// </summary>
        DatabaseBackup = 8,

        /// <summary>
        /// 功能显示顺序设置
        /// </summary>
        FuncDisplayIndex = 9,

        /// <summary>
        /// 会员设置
        /// </summary>
        MemberSet = 10,

        /// <summary>
        /// 自动升级
        /// </summary>
        AutoUpgrate = 11,

        /// <summary>
        /// 网络状态
        /// </summary>
        NetworkStatu = 12,

        /// <summary>
        /// 日报表查看
        /// </summary>
        DayReportSet = 13,

        /// <summary>
        /// 短信设置
        /// </summary>
        Sms = 14,

        /// <summary>
        /// 用餐设置
        /// </summary>
        DiningConfig = 30,

        /// <summary>
        /// BM 设置
        /// </summary>
        BMSetting = 100,

        /// <summary>
        /// BM 测试
        /// </summary>
        BMTestSetting = 101,

        /// <summary>
        /// POS 设置
        /// </summary>
        POSSetting = 102,

        /// <summary>
        /// POS 测试
        /// </summary>
        POSTestSetting = 103,

        /// <summary>
        /// DCB 设置
        /// </summary>
        DCBSetting = 104,

        /// <summary>
        /// 打印中心 设置
        /// </summary>
        PrintCenterSetting = 105,

        /// <summary>
        /// 服务监控器 设置
        /// </summary>
        ServiceMonitorSetting = 106,

        /// <summary>
        /// 第三方API 设置
        /// </summary>
        APISetting = 107,

        /// <summary>
        /// 微信设置
        /// </summary>
        Config1003 = 1003,

        /// <summary>
        /// 通用设置（FuncRegeditConfig.xml 接替）
        /// </summary>
        Config1001 = 1001,

        /// <summary>
        /// 餐道第三方平台外卖设置
        /// </summary>
        Config1005 = 1005,

        /// <summary>
        /// 点我吧外卖设置
        /// </summary>
        Config1002 = 1002,

        /// <summary>
        /// 点我吧外卖设置
        /// </summary>
        Config1020 = 1020,
    }
}
