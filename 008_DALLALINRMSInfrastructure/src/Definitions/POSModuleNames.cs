namespace DALLALIN.RMS.Infrastructure.Definitions
{
    /// <summary>
    /// POS菜单模块名称枚举
    /// </summary>
    public enum POSModuleNames
    {
        /// <summary>
        /// 会员管理
        /// </summary>
        [EnumDescription("会员管理")]
        MemberManagement = 0,
        /// <summary>
        /// 挂账管理
        /// </summary>
        [EnumDescription("挂账管理")]
        CreditManagement = 1,
        /// <summary>
        /// 交班
        /// </summary>
        [EnumDescription("交班")]
        Settlement = 2,
        /// <summary>
        /// 结账
        /// </summary>
        [EnumDescription("结账")]
        Payment = 3,
        /// <summary>
        /// 预订
        /// </summary>
        [EnumDescription("预订")]
        Book = 4,
        /// <summary>
        /// 会员充值
        /// </summary>
        [EnumDescription("会员充值")]
        Recharge = 5,
        /// <summary>
        /// 报表
        /// </summary>
        [EnumDescription("报表")]
        Report = 6,       
        /// <summary>
        /// 本机参数
        /// </summary>
        [EnumDescription("本机参数")]
        Setting = 7, 
        /// <summary>
        /// 查单
        /// </summary>
        [EnumDescription("查单")]
        FindOrder = 8,
        /// <summary>
        /// 切换快餐模式
        /// </summary>
        [EnumDescription("切换快餐模式")]
        ChangeSnakeMode = 9, 
        /// <summary>
        /// 团体开台
        /// </summary>
        [EnumDescription("团体开台")]
        GroupOpen = 10, 
        /// <summary>
        /// 挂账还款
        /// </summary>
        [EnumDescription("挂账还款")]
        PayCreditBill=11,
        /// <summary>
        /// 收银日结
        /// </summary>
        [EnumDescription("日结")]
        DaySettlement = 12,
        /// <summary>
        /// 补打本机厨单
        /// </summary>
        [EnumDescription("补打本机厨单")]
        RePrintLocalKitBill=13,
        /// <summary>
        /// 操作日志
        /// </summary>
        [EnumDescription("操作日志")]
        OperationLog=14,
        /// <summary>
        /// 修改密码
        /// </summary>
        [EnumDescription("修改密码")]
        EditPassword=15,
        /// <summary>
        /// 沽清
        /// </summary>
        [EnumDescription("沽清")]
        SaleOut=16,
        /// <summary>
        /// 会员发卡
        /// </summary>
        [EnumDescription("发卡")]
        MemberSendCard=17,
        /// <summary>
        /// 会员积分兑换
        /// </summary>
        [EnumDescription("积分兑换")]
        ScoreExchange=18,
        /// <summary>
        /// 修改会员密码
        /// </summary>
        [EnumDescription("修改会员密码")]
        Sub_ChangeMemberPassword=19,
        /// <summary>
        /// 会员操作
        /// </summary>
        [EnumDescription("会员操作")]
        MemberOperate = 20,
        /// <summary>
        /// 新增挂账客户
        /// </summary>
        [EnumDescription("新增挂账客户")]
        Sub_CreditCustomer = 21,
        /// <summary>
        /// 发放票券
        /// </summary>
        [EnumDescription("发放票券")]
        Sub_IssueTicket= 22,
        /// <summary>
        /// 停电预结
        /// </summary>
        [EnumDescription("停电预结")]
        Sub_PoweroffPay = 23,
        /// <summary>
        /// 楼面
        /// </summary>
        [EnumDescription("楼面")]
        Sub_FloorTable = 24,
        /// <summary>
        /// 开钱箱
        /// </summary>
        [EnumDescription("开钱箱")]
        Sub_OpenCashbox = 25,
        /// <summary>
        /// 切换快餐
        /// </summary>
        [EnumDescription("切换快餐")]
        Sub_ChangToSnack = 26,
        /// <summary>
        /// 切换桌面
        /// </summary>
        [EnumDescription("显示桌面")]
        Sub_ToggleDesktop = 27,

        /// <summary>
        /// 下载商品图片
        /// </summary>
        [EnumDescription("下载商品图片")]
        DownLoadImage = 28,
        /// <summary>
        /// 服务器配置
        /// </summary>
        [EnumDescription("服务器配置")]
        Sub_ServerConfig = 29,
        /// <summary>
        /// POS客户端设置
        /// </summary>
        [EnumDescription("POS客户端设置")]
        Sub_POSClientSetting = 30,
        /// <summary>
        /// 更多模块
        /// </summary>
        [EnumDescription("更多")]
        More = 90,
        /// <summary>
        /// 注销
        /// </summary>
        [EnumDescription("注销")]
        LogOut = 91,
        /// <summary>
        /// 同步资料
        /// </summary>
        [EnumDescription("同步数据")]
        DownloadBaseData = 93,
        /// <summary>
        /// 划单模式
        /// </summary>
        [EnumDescription("划单模式")]
        CrossDishMode = 94,
        /// <summary>
        /// 存酒操作
        /// </summary>
        [EnumDescription("存酒管理")]
        SaveWineManager = 95,
        /// <summary>
        /// 会员开票
        /// </summary>
        [EnumDescription("会员开票")]
        MemberInvoiceQuata=96,
        /// <summary>
        /// 检测升级
        /// </summary>
        [EnumDescription("检测升级")]
        CheckUpgrade = 97
    }
}
