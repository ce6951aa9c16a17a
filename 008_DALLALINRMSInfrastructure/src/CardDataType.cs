namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 因为WX5860在你读卡返回两个字节内容时 不知道你读的是余额还是赠金，因此添加了一个参数
    /// </summary>
    public enum CardDataType
    {
        /// <summary>
        /// 如果没有指明如下，默认返回的是余额
        /// </summary>
        Money,
        /// <summary>
        /// 返回会员号 卡类型
        /// </summary>
        MemberNumber,
        /// <summary>
        /// 返回的是赠金
        /// </summary>
        PresentMoney,
        /// <summary>
        /// 返回的是前缀地址
        /// </summary>
        Prefix
    }
}
