namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums
{
    /// <summary>
    /// 菜品操作类型
    /// </summary>
    public enum DishOperationType
    {
        /// <summary>
        /// 退菜
        /// </summary>
        ReturnDish = 1,
        /// <summary>
        /// 取消退菜
        /// </summary>
        CancelReturnDish = 2,
        /// <summary>
        /// 打折(单品)
        /// </summary>
        Discount = 3,
        /// <summary>
        /// 赠送(赠菜)
        /// </summary>
        GiftDish = 4,
        /// <summary>
        /// 取消赠菜
        /// </summary>
        CancelGiftDish = 5,
        /// <summary>
        /// 改价
        /// </summary>
        ChangePrice = 6,
        /// <summary>
        /// 再点此菜
        /// </summary>
        AddSameDish = 7,
        /// <summary>
        /// 起菜
        /// </summary>
        CallUp = 8,
        /// <summary>
        /// 催菜
        /// </summary>
        Remind = 9,
        /// <summary>
        /// 划菜
        /// </summary>
        CrossDish = 10,
        /// <summary>
        /// 复制菜品
        /// </summary>
        CopyDish = 12,
        /// <summary>
        /// 修改购物车信息【做法/加料/份数/单品备注/....】
        /// </summary>
        EditShopCartItem = 13,
        /// <summary>
        /// 拆菜
        /// </summary>
        SplitDish = 14,
        /// <summary>
        /// 拼菜
        /// </summary>
        CohereDish = 15,
        /// <summary>
        /// 删除菜品/权限细分【删菜、改数量】
        /// </summary>
        DeleteItem = 16,
        /// <summary>
        /// 重打厨打
        /// </summary>
        ReprintKitchenBill = 17,
        /// <summary>
        /// 优惠券
        /// </summary>
        ScanCoupon = 18,
        /// <summary>
        /// 清空购物车
        /// </summary>
        ClearShopCart = 19,
        /// <summary>
        /// 打包
        /// </summary>
        PackageBox = 20,
        /// <summary>
        /// 一品多吃
        /// </summary>
        OrderMutilDish = 21,
        /// <summary>
        /// 单品折扣
        /// </summary>
        CancelItemDiscount = 22,
        /// <summary>
        /// 单品优惠【目前指传菜员点菜：-1,3角,80页面中有】
        /// </summary>
        CancelItemReduce = 23,

        //不做扫码点菜
        /// <summary>
        /// 移菜（转菜）
        /// </summary>
        MoveDish = 25,
        /// <summary>
        /// 快餐返回商品编辑(要称重的单品，步骤暂时放一起，后续进一步区分)
        /// </summary>
        EditItemWeight = 26,
        /// <summary>
        /// 加急商品
        /// </summary>
        IsUrgent = 27,
        /// <summary>
        /// 等叫
        /// </summary>
        WaitCall = 28,
        /// <summary>
        /// 菜品提成
        /// </summary>
        DishCommission = 29,
    }
}
