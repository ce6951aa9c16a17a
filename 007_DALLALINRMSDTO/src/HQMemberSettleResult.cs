using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 组件化:会员扣款/退款结果。Sql 为总部返回的本地记账语句（Base64 时用 Salt + 门店密钥解密后执行），
    /// SelfMoney 为本次扣款中的本金部分，Member 为扣款后的会员卡信息。
    /// </summary>
    [Serializable]
    public class HQMemberSettleResult
    {
        /// <summary>
        /// 本地记账语句
        /// </summary>
        public string Sql { get; set; }

        /// <summary>
        /// 解密 Sql 用的盐
        /// </summary>
        public string Salt { get; set; }

        /// <summary>
        /// 本金金额
        /// </summary>
        public decimal SelfMoney { get; set; }

        /// <summary>
        /// 会员卡信息
        /// </summary>
        public MemberCardViewModel Member { get; set; }
    }
}
