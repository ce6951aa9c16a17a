/*
 * Defines a fixed set of built-in activity records and the Id ceiling that separates them from
 * custom activity Ids. Each record is a FixedActivityVModel carrying an Id, a display name, a type
 * code and a type name. Every entry here uses ActivityType 0.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    public static class FixedActivityData
    {
        /// <summary>
        /// 最大系统固定活动Id，系统自定义活动Id必须大于该数字
        /// </summary>
        public const long MaxSystemActivityId = 100000000000;

        /// <summary>
        /// The built-in Ids sit in the millions (1000001 up to 6000002). That is far below
        /// MaxSystemActivityId of 100000000000, so they stay inside the system range that custom
        /// Ids must exceed.
        /// </summary>
        public static FixedActivityVModel POS_FREE = new FixedActivityVModel() { Id = 1000001, Name = "手动赠送", ActivityType = 0, ActivityTypeName = "POS手动操作" };
        public static FixedActivityVModel POS_SINGLE_DISCOUNT = new FixedActivityVModel() { Id = 1000002, Name = "单品手动折扣", ActivityType = 0, ActivityTypeName = "POS手动操作" };
        public static FixedActivityVModel POS_SINGLE_REDUCE = new FixedActivityVModel() { Id = 1000006, Name = "单品手动减免", ActivityType = 0, ActivityTypeName = "POS手动操作" };
        public static FixedActivityVModel POS_WHOLE_DISCOUNT = new FixedActivityVModel() { Id = 1000004, Name = "整单手动折扣", ActivityType = 0, ActivityTypeName = "POS手动操作" };
        public static FixedActivityVModel POS_WHOLE_REDUCE = new FixedActivityVModel() { Id = 1000007, Name = "整单手动减免", ActivityType = 0, ActivityTypeName = "POS手动操作" };
        public static FixedActivityVModel POS_MANUAL_ROUNDOFF = new FixedActivityVModel() { Id = 1000102, Name = "手动抹零", ActivityType = 0, ActivityTypeName = "POS手动操作" };
        /// <summary>
        /// Automatic round-off shares the 1000000 block of Ids with the POS entries but carries its
        /// own type name instead of the POS manual operation name.
        /// </summary>
        public static FixedActivityVModel POS_AUTO_ROUNDOFF = new FixedActivityVModel() { Id = 1000101, Name = "系统抹零", ActivityType = 0, ActivityTypeName = "系统自动抹零" };
        public static FixedActivityVModel POS_FREE_ORDER = new FixedActivityVModel() { Id = 1000103, Name = "免单", ActivityType = 0, ActivityTypeName = "免单" };
        /// <summary>
        /// Delivery-platform promotions use the 6000000 block, apart from the 1000000 block used by
        /// the POS and order-level entries.
        /// </summary>
        public static FixedActivityVModel MEITUAN_PROMO_ACTIVITY = new FixedActivityVModel() { Id = 6000001, Name = "美团外卖优惠", ActivityType = 0, ActivityTypeName = "美团外卖优惠" };
        public static FixedActivityVModel TAOBAO_PROMO_ACTIVITY = new FixedActivityVModel() { Id = 6000002, Name = "淘宝闪购优惠", ActivityType = 0, ActivityTypeName = "淘宝闪购优惠" };
    }


    /// <summary>
    /// Plain data holder for one activity, with no logic of its own.
    /// </summary>
    public class FixedActivityVModel
    {
        public long Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// <see cref="ActivityTypeConst"/> 
        /// </summary>
        public int ActivityType { get; set; }

        public string ActivityTypeName { get; set; }

    }
}
