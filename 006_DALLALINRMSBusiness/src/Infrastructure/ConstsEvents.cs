namespace DALLALIN.RMS.Business.Infrastructure
{
    /// <summary>
    /// These names are matched as exact strings between publishers and subscribers, so changing a
    /// value breaks any sender or listener still using the old text. Some values differ from their
    /// constant names (for example HasTakeoutRefundOrder carries "HasReceiveTakeoutOrder" and
    /// REFRESH_PAGE carries "RefreshPage"), so listeners must use the value, not the name. Values
    /// must stay unique, or two events would reach each other's handlers. Being const, each value
    /// is copied into every assembly that reads it at build time, so a changed value only takes
    /// effect where callers are rebuilt.
    /// </summary>
    public sealed class ConstsEvents
    {
        /// <summary>
        /// 表状态变更事件
        /// </summary>
        public const string TABLE_REFRESH_EVENT = "TABLE_REFRESH_EVENT";

        /// <summary>
        /// 提交订单事件
        /// </summary>
        public const string ORDER_SUBMITTED_EVENT = "ORDER_SUBMITTED_EVENT";

        /// <summary>
        /// 订单结账事件
        /// </summary>
        public const string ORDER_CHECKED_OUT_EVENT = "ORDER_CHECKED_OUT_EVENT";

        /// <summary>
        /// 菜品列表底部按钮切换事件
        /// </summary>
        public const string DISH_REFRESH_EVENT = "DISH_REFRESH_EVENT";

        /// <summary>
        /// 网络连接状态变更事件
        /// </summary>
        public const string NETWORK_STATUS_EVENT = "NETWORK_STATUS_EVENT";

        /// <summary>
        /// 打印机状态变更事件
        /// </summary>
        public const string PRINTER_STATUS_EVENT = "PRINTER_STATUS_EVENT";

        /// <summary>
        /// 触摸键盘显示隐藏
        /// </summary>
        public const string FULL_KEYBOARD_VISIBLE_CHANGED = "FULL_KEYBOARD_VISIBLE_CHANGED";

        /// <summary>
        /// 触摸键盘关闭
        /// </summary>
        public const string FULL_KEYBOARD_CLOSE_EVENT = "FULL_KEYBOARD_CLOSE_EVENT";

        /// <summary>
        /// 有新的外卖订单
        /// </summary>
        public const string NEW_WCT_ORDER_EVENT = "NEW_WCT_ORDER_EVENT";

        /// <summary>
        /// 外卖订单退款有变更
        /// </summary>
        public const string TAKEOUT_ORDER_DATA_CHANGED_EVENT = "TAKEOUT_ORDER_DATA_CHANGED_EVENT";

        /// <summary>
        /// 启用新系统消息通知事件
        /// </summary>
        public const string NEW_VERSION_MESSAGE_EVENT = "NEW_VERSION_MESSAGE_EVENT";

        /// <summary>
        /// 标签天平重量变化事件
        /// </summary>
        public const string WEIGHT_CHANGED = "WEIGHT_CHANGED";

        /// <summary>
        /// 标签天平连接状态变化事件
        /// </summary>
        public const string WEIGHT_STATUS_CHANGE = "WEIGHT_STATUS_CHANGE";

        /// <summary>
        /// 加菜事件
        /// </summary>
        public const string CROSS_DISH_CHANGE = "CROSS_DISH_CHANGE";

        /// <summary>
        /// 没有操作事件
        /// </summary>
        public const string NO_OPERATION_EVENT = "NO_OPERATION_EVENT";

        /// <summary>
        /// 第二屏幕事件
        /// </summary>
        public const string SECOND_SCREEN_EVENT = "SECOND_SCREEN_EVENT";

        /// <summary>
        /// 关闭广告屏事件
        /// </summary>
        public const string CLOSE_SCREEN_EVENT = "CLOSE_SCREEN_EVENT";

        /// <summary>
        /// 配置广告屏事件
        /// </summary>
        public const string CONFIG_SCREEN_EVENT = "CONFIG_SCREEN_EVENT";
        /// <summary>
        /// 会员引导页面
        /// </summary>
        public const string MEMBER_LOGIN_GUIDE_SCREEN_EVENT = "MEMBER_LOGIN_GUIDE_SCREEN_EVENT";
        /// <summary>
        /// 会员信息输入页面
        /// </summary>
        public const string INPUTMEMBER_SCREEN_EVENT = "INPUTMEMBER_SCREEN_EVENT";
        /// <summary>
        /// 会员信息展示页面
        /// </summary>
        public const string MEMBER_DETIAL_SCREEN_EVENT = "MEMBER_DETIAL_SCREEN_EVENT";
        /// <summary>
        /// 会员结账信息页面
        /// </summary>
        public const string MEMBER_SETTLE_INFO_SCREEN_EVENT = "MEMBER_SETTLE_INFO_SCREEN_EVENT";

        /// <summary>
        /// 出库变更
        /// </summary>
        public const string SALEOUT_CHANGE_EVENT = "SALEOUT_CHANGE_EVENT";

        /// <summary>
        /// 保存菜品事件
        /// </summary>
        public const string SAVEORDERDISH_EVENT = "SAVEORDERDISH_EVENT";
        /// <summary>
        /// 登录用户切换
        /// </summary>
        public const string LOGIN_USER_CHANGED = "LOGIN_USER_CHANGED";

        /// <summary>
        /// 日结
        /// </summary>
        public const string DAY_SETTLEMENT_EVENT = "DAY_SETTLEMENT_EVENT";

        #region ****************外卖通知*****************
        /// <summary>
        /// 有新的美团外卖订单
        /// </summary>
        public const string HasNewMeituanOrderEvent = "HasNewMeituanOrderEvent";
        /// <summary>
        /// 有新的饿了么外卖订单
        /// </summary>
        public const string HasNewElmOrderEvent = "HasNewElmOrderEvent";
        /// <summary>
        /// 有新的微信外卖订单事件
        /// </summary>
        public const string HasNewWxTakeoutOrderEvent = "HasNewWxTakeoutOrderEvent";
        #endregion
        /// <summary>
        /// 选择图片flag
        /// </summary>
        public const string SELECT_IMAGE_EVENT = "SELECT_IMAGE_EVENT";

        #region 扫码支付

        /// <summary>
        /// 扫码枪支付失败
        /// </summary>
        public const string HasScanbarPayError = "HasScanbarPayError";

        /// <summary>
        /// 微信支付结果异常事件
        /// </summary>
        public const string HasWXPayResult = "HasWXPayResult";
        #endregion 扫码支付

        /// <summary>
        /// 微信点菜订单催单完成事件
        /// </summary>
        public const string WXOrderDishRemindCount = "WXOrderDishRemindCount";

        /// <summary>
        /// 有外卖退单
        /// </summary>
        public const string HasTakeoutRefundOrder = "HasReceiveTakeoutOrder";

        /// <summary>
        /// 外卖订单有变化
        /// </summary>
        public const string TakeoutHandlerDataChanged = "TakeoutHandlerDataChanged";

        /// <summary>
        /// Web视图页面跳转
        /// </summary>
        public const string REFRESH_PAGE = "RefreshPage";

        /// <summary>
        /// 有新的备忘录状态发生变化
        /// </summary>
        public const string HasNewNotifyMsg = "HasNewNotifyMsg";
        /// <summary>
        /// 显示通知信息
        /// </summary>
        public const string ShowInfoMessage = "ShowInfoMessage";
        /// <summary>
        /// 显示错误信息
        /// </summary>
        public const string ShowErrorMessage = "ShowErrorMessage";
        /// <summary>
        /// 打开打印管理器事件
        /// </summary>
        public const string OPEN_PRINT_MANAGER = "OpenPrintManager";

        /// <summary>
        /// 扫描枪扫码事件
        /// </summary>
        public const string SCAN_INPUT_RECEIVE = "SCAN_INPUT_RECEIVE";

        /// <summary>
        /// 退出POS程序
        /// </summary>
        public const string ExitPOS = "ExitPOS";

        /// <summary>
        /// 退出POS登录界面
        /// </summary>
        public const string LOGIN_OUT = "LOGIN_OUT";
    }
}
