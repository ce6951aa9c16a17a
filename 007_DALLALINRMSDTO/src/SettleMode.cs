/*
 * Settlement modes for a bill, backed by short instead of int, so every value casts to and from
 * short without loss; codes run from 1 to 27 with no gaps.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 结算模式
    /// </summary>
    public enum SettleMode : short
    {
        Restaurant = 1,

        /// <summary>
        /// 堂食
        /// </summary>
        SnackDining = 2,

        /// <summary>
        /// 外卖
        /// </summary>
        SnackSendDish = 3,

        /// <summary>
        /// 快餐一步完成
        /// </summary>
        SnackAutoSettle = 4,
        /// <summary>
        /// From here on each mode carries no doc comment, and codes keep rising by one up to 27.
        /// </summary>
        FoodPlatformOrder = 5,
        MixSettle = 6,
        Book = 7,
        ReturnDish = 8,
        Refund = 9,
        Batch = 10,
        OrderMode = 11,
        SettleAfterMinimumChargeTurnMarketing = 12,
        BeforePrepaidAmountTurnMarketing = 13,
        SeparateTableSettleWithoutFee = 14,
        SettleForReturnOrder = 15,
        ModifyPayment = 16,
        PayOrder = 17,
        Special = 18,
        Split = 19,
        Abort = 20,
        ToBeConfirmed = 21,
        Enter = 22,
        KFOnLine = 23,
        Remittance = 24,
        ContinueOrder = 25,
        SelfOrder = 26,
        PreSettle = 27,
    }
}
