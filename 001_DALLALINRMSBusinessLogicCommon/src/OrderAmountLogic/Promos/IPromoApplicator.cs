using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    /// <summary>
    /// 促销策略抽象
    /// <para>
    /// 温馨提示：
    /// </para>
    /// <para>
    /// 【阈值赠送】只有当顾客能完整消费阈值中的菜品才能获得赠送的菜品，也就是说超部分的阈值菜品是不产生赠送的，
    /// 扫码点菜购物车为空时刷新按钮的逻辑可能不再正确（刷新按钮基于上一次保存订单的Promo结果与客户端indexedDb中购物车中相比对比，结果不一样需要顾客自主返回菜单页重新选择赠品）
    /// </para>
    /// <para>
    /// 【后台改价】如果订单产生了后台改价，订单涉及的促销规则可能会重新计算金额，已经赠送的赠品可能会被取消
    /// </para>
    /// </summary>
    public interface IPromoApplicator
    {
        /// <summary>
        /// 促销规则Id
        /// </summary>
        long Id { get; }

        /// <summary>
        /// 促销规则名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 当前促销规则类型
        /// </summary>
        OrderPromoType CurrentPromoType { get; }

        /// <summary>
        /// 是否满足策略条件
        /// <para>
        /// 规则1：本单没有被手工点过赠品的菜的价格，促销才起作用
        /// </para>
        /// </summary>
        /// <remarks>
        /// <list type="bullet">
        /// <item>促销是按菜（购物车行）发生作用的，不是一击全灭的那种效果</item>
        /// </list>
        /// </remarks>
        bool CanApply(PromoContext context, PromoState state);

        /// <summary>
        /// 应用策略
        /// </summary>
        PromoApplicatorResult Apply(PromoContext context, PromoState state);
    }
}
