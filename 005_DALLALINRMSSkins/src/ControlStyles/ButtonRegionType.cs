namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 区域：按钮
    /// </summary>
    public enum ButtonRegionType
    {
        /// <summary>
        /// Body (6), Bottom (7) and DialogBody (10) repeat RegionType's numbers, as does
        /// OrderDishFunc (42). Payment, ordering and snack areas take the 40 to 47 range.
        /// </summary>
        None = 0,


        /// <summary>
        /// 主体区域
        /// </summary>
        Body = 6,

        /// <summary>
        /// 底部区域
        /// </summary>
        Bottom = 7,

        /// <summary>
        /// 对话框主体区域
        /// </summary>
        DialogBody = 10,

        /// <summary>
        /// 翻页区域
        /// </summary>
        Page = 30,

        /// <summary>
        /// 结算界面功能按钮区域
        /// </summary>
        PaymentFormFunc = 40,

        /// <summary>
        /// 结算界面结算按钮区域
        /// </summary>
        PaymentFormSettlement = 41,

        /// <summary>
        /// 点菜界面功能按钮区域
        /// </summary>
        OrderDishFunc = 42,

        /// <summary>
        /// 软键盘
        /// </summary>
        OrderDishKeyboard = 43,

        /// <summary>
        /// 结算界面功能按钮（付款方式）区域
        /// </summary>
        PaymentFormPayType = 44,

        /// <summary>
        /// 快餐结算界面结算按钮区域
        /// </summary>
        PaymentFormSettlementForSnack = 45,

        /// <summary>
        /// 快餐结算界面功能按钮区域
        /// </summary>
        SnackSettleFunc = 46,

        /// <summary>
        /// 快餐结算界面支付方式区域
        /// </summary>
        SnackSettlePayment = 47,

        /// <summary>
        /// 普通按钮（无皮肤样式）
        /// </summary>
        Normal = 50,

        /// <summary>
        /// 直角按钮（无皮肤样式）
        /// </summary>
        Rectangle = 51,

        /// <summary>
        /// 确定按钮（无皮肤样式）
        /// </summary>
        OK = 52,

        /// <summary>
        /// 框型按钮（无皮肤样式）
        /// </summary>
        框型按钮 = 53,
    }
}
