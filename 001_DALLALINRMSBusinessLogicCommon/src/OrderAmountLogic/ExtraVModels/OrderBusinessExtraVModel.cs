using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.Enums.Coupon;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 订单关联业务相关的Extra信息
    /// </summary>
    public class OrderBusinessExtraVModel
    {
        /// <summary>
        /// 末次锁单人名称
        /// </summary>
        public string LastLockUser { get; set; }

        /// <summary>
        /// 是否校验过必点菜
        /// </summary>
        public bool HasCheckMustDish { get; set; }

        /// <summary>
        /// 是否删除过必点菜
        /// </summary>
        public bool HasDeleteMustDish { get; set; }

        /// <summary>
        /// 宵夜是否调整了订单人数
        /// </summary>
        public bool SnackChangedPeopleNum { get; set; }

        /// <summary>
        /// 来单后是否撤销营销活动
        /// </summary>
        public bool HasRevokeActivityPromo { get; set; }

        /// <summary>
        /// 会员价是否校验过密码
        /// </summary>
        public bool HasCheckCardPwd { get; set; }

        /// <summary>
        /// 会员登录来源
        /// </summary>
        public MemberLoginType MemberFrom { get; set; }
    }
}
