using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.CloudPOS
{
    /// <summary>
    /// 请求类型
    /// </summary>
    public enum CloudPOSMqttRequestType
    {
        /// <summary>
        /// 获取店铺配置
        /// </summary>
        GetShopConfigInfo = 1,
        /// <summary>
        /// 加载系统基础数据缓存
        /// </summary>
        LoadBaseDataCache = 2,
        /// <summary>
        /// 拉取收银台点餐区域及餐桌列表
        /// </summary>
        ShowDiningTableListByMpos = 3,
        /// <summary>
        /// 拉取楼层池安排点餐区域
        /// </summary>
        FindFloors = 4,
        /// <summary>
        /// 强制解锁餐桌
        /// </summary>
        ForceUnLockTable = 5,
        /// <summary>
        /// 获取所有消息数量
        /// </summary>
        GetAllNewMessageCount = 6,
        /// <summary>
        /// 移动开台
        /// </summary>
        OpenTableByMPOS = 7,
        /// <summary>
        /// 加载餐区餐桌点单数据
        /// </summary>
        LoadOrderDishDatas = 8,
        /// <summary>
        /// 移动点餐
        /// </summary>
        SaveOrderDishes = 9,
        /// <summary>
        /// 拉取所有时段
        /// </summary>
        GetAllBusinessTimeSpan = 10,
        /// <summary>
        /// 移动快餐点餐
        /// </summary>
        SaveSettleOrderDishes = 11,
        /// <summary>
        /// 撤台
        /// </summary>
        CancelTable = 12,
        /// <summary>
        /// 加载预订单
        /// </summary>
        OpenTableForBookInfo = 13,
        /// <summary>
        /// 清台
        /// </summary>
        CleanUpTable = 14,
        /// <summary>
        /// 转换订位为订单
        /// </summary>
        SaveTableBookByMPOS = 15,
        /// <summary>
        /// 餐桌完结
        /// </summary>
        PreBilledOrder = 16,
        /// <summary>
        /// 餐桌换台（检查）
        /// </summary>
        CheckModifyTableHeaderData = 17,
        /// <summary>
        /// 餐桌单头换台
        /// </summary>
        ModifyTableHeaderByMPOS = 18,
        /// <summary>
        /// 查询可换订单桌台
        /// </summary>
        QueryCanUseChangeOrderTable = 19,
        /// <summary>
        /// 预结单打印
        /// </summary>
        PrintTableBillByMPOS = 20,
        /// <summary>
        /// 订单换单
        /// </summary>
        ChangeOrderTable = 21,
        /// <summary>
        /// 倍增餐桌餐位
        /// </summary>
        AddTableOrders = 22,
        /// <summary>
        /// 获取可换菜信息
        /// </summary>
        GetChangeDishInfoByOrderId = 23,
        /// <summary>
        /// 换菜
        /// </summary>
        ChangeDishTable = 24,
        /// <summary>
        /// 查询需称重商品
        /// </summary>
        FindNeedWeightDishes = 25,
        /// <summary>
        /// 保存称重信息
        /// </summary>
        ConfirmWeightDishes = 26,
        /// <summary>
        /// 游离菜切单
        /// </summary>
        MPosCutTable = 27,
        /// <summary>
        /// 获取操作原因
        /// </summary>
        GetReasonList = 28,
        /// <summary>
        /// 赠菜/取消赠菜
        /// </summary>
        SetOrCanelFreeDish = 29,
        /// <summary>
        /// 菜品退菜
        /// </summary>
        ReturnDish = 30,
        /// <summary>
        /// 查询已点菜
        /// </summary>
        GetAlreadyOrderedDishes = 31,
        /// <summary>
        /// 判断是否需要原因
        /// </summary>
        GetReasonConfirm = 32,
        /// <summary>
        /// 改菜价
        /// </summary>
        ChangeOrderDishPrice = 33,
        /// <summary>
        /// 下单
        /// </summary>
        TakeOrderDishes = 34,
        /// <summary>
        /// 查询获取常用折扣列表
        /// </summary>
        GetOftenDiscounts = 35,
        /// <summary>
        /// 折扣菜品（单品/单头）
        /// </summary>
        SetDishDiscount = 36,
        /// <summary>
        /// 计算会员结算价格
        /// </summary>
        CalculateMemberSettleAmount = 37,
        /// <summary>
        /// 手动解锁餐桌
        /// </summary>
        UnLockTable = 38,
        /// <summary>
        /// 购物车手动解锁餐桌
        /// </summary>
        UnLockTableByWholeOrderId = 39,
        /// <summary>
        /// 获取出品部点菜数据
        /// </summary>
        GetDishTypeTakeUpData = 40,
        /// <summary>
        /// 出品部快速下单
        /// </summary>
        TakeOrderDishByDishType = 41,
        /// <summary>
        /// 获取预买单二维码链接
        /// </summary>
        GetPrepayBillQr = 42,
        /// <summary>
        /// 完成上菜(不显示还没点单的菜品)
        /// </summary>
        SetFinishOrderDish = 43,
        /// <summary>
        /// 获取菜品沽清列表
        /// </summary>
        GetDishListForSaleOut = 44,
        /// <summary>
        /// 菜品设置/取消沽清
        /// </summary>
        DishSaleOut = 45,
        /// <summary>
        /// 手动切单
        /// </summary>
        SetManualCutMoney = 46,
        /// <summary>
        /// 获取扣率方案
        /// </summary>
        GetDiscountSchemes = 47,
        /// <summary>
        /// 使用扣率方案
        /// </summary>
        ApplyDiscountScheme = 48,
        /// <summary>
        /// 整单折扣
        /// </summary>
        ApplyDiscount = 49,
        /// <summary>
        /// 团购券核验
        /// </summary>
        CheckGrouponCode = 50,
        /// <summary>
        /// 使用团购券
        /// </summary>
        UseGrouponCode = 51,
        /// <summary>
        /// 获取餐桌点单操作记录
        /// </summary>
        GetTableOrderLogList = 52,
        /// <summary>
        /// 催菜
        /// </summary>
        ReminderDish = 53,
        /// <summary>
        /// 催单
        /// </summary>
        ReminderWholeOrder = 54,
        /// <summary>
        /// 并台
        /// </summary>
        MergeTable = 55,
        /// <summary>
        /// 结账
        /// </summary>
        SaveConsumptionPaySettle = 56,
        /// <summary>
        /// 改菜数量
        /// </summary>
        ChangeOrderedDishNum = 57,
        /// <summary>
        /// 设置会员卡
        /// </summary>
        SetMemberCard = 100,
        /// <summary>
        /// 加载结账信息
        /// </summary>
        GetSettleInfo = 101,
        /// <summary>
        /// 结账
        /// </summary>
        SettlePayment = 102,
        /// <summary>
        /// 清空结账
        /// </summary>
        ClearSettlePaymentItem = 103,
        /// <summary>
        /// 完成结账
        /// </summary>
        SubmitSettle = 104,
        /// <summary>
        /// 获取消费结算单信息
        /// </summary>
        GetConsumptionPaySettle = 105,
        /// <summary>
        /// 扫第三方二维码支付账单
        /// </summary>
        BeginOnlinePay = 106,
        /// <summary>
        /// 轮询第三方账单支付状态
        /// </summary>
        CheckOnlinePayResult = 107,
        /// <summary>
        /// 查询订位单
        /// </summary>
        FindTableBookOrderList = 108,
        /// <summary>
        /// 订位落位
        /// </summary>
        BookTableSeat = 118,
        /// <summary>
        /// 检查赠菜/取消赠菜权限
        /// </summary>
        CheckSetOrCancelFreeDishRight = 119,
        /// <summary>
        /// 查询可拷菜的桌号
        /// </summary>
        QueryCanCopyOrderDishTable = 120,
        /// <summary>
        /// 查询订单明细
        /// </summary>
        QueryOrderDishes = 121,
        /// <summary>
        /// 已下单的菜单打印
        /// </summary>
        PrintPreOrderDish = 122,
        /// <summary>
        /// 主客户端心跳包
        /// </summary>
        HeartBeat = 99999,
    }
}
