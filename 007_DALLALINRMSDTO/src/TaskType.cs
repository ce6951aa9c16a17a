namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 任务类型(队列序号)
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// 登录
        /// </summary>
        Login = 0,
        /// <summary>
        /// 登出
        /// </summary>
        Logout = 1,

        /// <summary>
        /// 卡查询
        /// </summary>
        GetMemberCardModel = 2,

        /// <summary>
        /// 票券查询
        /// </summary>
        GetCouponModels = 3,

        /// <summary>
        /// 刷新
        /// </summary>
        DoRefresh = 4,

        /// <summary>
        /// 发卡
        /// </summary>
        SetCardId = 5,

        /// <summary>
        /// 改密
        /// </summary>
        DoChangePwd = 6,

        /// <summary>
        /// 消费
        /// </summary>
        DoConsume = 7,

        /// <summary>
        /// 充值
        /// </summary>
        DoRecharge = 8,

        /// <summary>
        /// 撤销
        /// </summary>
        DoRepeal = 9,

        /// <summary>
        /// 创建账户
        /// </summary>
        DoCreateMember = 11,

        /// <summary>
        /// 更新账户信息
        /// </summary>
        DoModifyMember = 12,

        /// <summary>
        /// 卡级别
        /// </summary>
        GetCardLevel = 13,

        /// <summary>
        /// 流水查询
        /// </summary>
        GetTransactionModel = 14,

        /// <summary>
        /// 结算
        /// </summary>
        DoSettlement = 15,
        /// <summary>
        /// 卡状态
        /// </summary>
        GetMemberCardStatus = 16,
        /// <summary>
        /// 修改账户状态
        /// </summary>
        DoModifyMemberStatus = 17,
        /// <summary>
        /// 修改卡状态
        /// </summary>
        DoModifyCardStatus = 18,
        /// <summary>
        /// 卡换卡
        /// </summary>
        DoChangeCard = 19,
        /// <summary>
        /// 修改财务开机时间
        /// </summary>
        UpdateSettleTime = 20,

        /// <summary>
        /// 文件更新
        /// </summary>
        DoFileUpdate = 22,

        /// <summary>
        /// 台位状态信息
        /// </summary>
        GetDiningTableStatus = 23,

        /// <summary>
        /// 获取会员创建来源
        /// </summary>
        GetMemberSource = 24,

        /// <summary>
        /// 绑卡
        /// </summary>
        DoBindCard = 25
    }
}
