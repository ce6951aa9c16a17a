namespace DALLALIN.RMS.BusinessLogicCommon.MQTT
{
    /// <summary>
    /// 微餐厅固定业务类型
    /// </summary>
    public enum WctMqttBusinessType
    {
        /// <summary>
        /// 检测门店设备在线状态
        /// </summary>
        Wct_CheckShopOnline = 1000,
        
        /// <summary>
        /// 微餐饮扫码下单：导入堂食订单
        /// </summary>
        ImportDiningOrder = 1001,
        
        /// <summary>
        /// 呼叫服务员
        /// </summary>
        Wct_CallWaiter = 1002,
        
        /// <summary>
        /// 催菜
        /// </summary>
        Wct_CallUpDish = 1003,
        
        /// <summary>
        /// 订单导入结果查询
        /// </summary>
        Wct_OrderImportCheck = 1004,
        
        /// <summary>
        /// 购物车更新
        /// </summary>
        WctUpdateCart = 2000,
        
        /// <summary>
        /// 订单状态更新
        /// </summary>
        WctUpdateOrderStatus = 2001,
        
        /// <summary>
        /// 支付状态更新
        /// </summary>
        WctUpdateOrderPayStatus = 2002,

        /// <summary>
        /// 储值卡支付二维码刷新
        /// </summary>
        WctRefreshCardPayQrCode = 2003,

        /// <summary>
        /// 扫码点菜会员卡充值支付状态变化
        /// </summary>
        WctRechargePayStatus = 2004,
    }
}
