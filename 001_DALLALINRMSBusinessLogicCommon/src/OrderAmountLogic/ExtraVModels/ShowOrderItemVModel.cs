/*
 * Groups order items for display. Item is the single-portion representative, and OriginItems holds
 * the source items merged into it. Package, seasoning, pairing, feed, cook and box sub-entries are
 * nested instances of this same type. IsMerge, FirstOriginItem and OriginCount are derived from
 * OriginItems each time they are read.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 订单明细信息
    /// </summary>
    public class ShowOrderItemVModel
    {
        /// <summary>
        /// 合并后的唯一标识
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 分组菜品Model(不受数量影响，当成一份)
        /// </summary>
        public OrderItemData Item { get; set; }

        /// <summary>
        /// 是否有合并菜项
        /// </summary>
        public bool IsMerge
        {
            get
            {
                // A null, empty or one-item list all count as unmerged; only two or more originals
                // make this a merge.
                if (OriginItems == null || OriginItems.Count == 0 || OriginItems.Count == 1)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 合并前的数据
        /// </summary>
        public List<OrderItemData> OriginItems { get; internal set; }

        /// <summary>
        /// 合并菜项后第一个原始菜品
        /// </summary>
        public OrderItemData FirstOriginItem
        {
            get
            {
                if (!IsMerge)
                {
                    // An unmerged entry returns Item, even when OriginItems holds exactly one
                    // element.
                    return Item;
                }

                // Once merged, the list has at least two items, so this returns its first element.
                return OriginItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// 合并菜项的原始菜品数量
        /// </summary>
        public int OriginCount
        {
            get
            {
                if (!IsMerge)
                {
                    // An unmerged entry counts as one original, even when OriginItems is null or
                    // empty.
                    return 1;
                }

                // For example, three merged originals give 3; this branch is only reached with two
                // or more.
                return OriginItems.Count;
            }
        }

        /// <summary>
        /// 套餐子菜
        /// </summary>
        public List<ShowOrderItemVModel> PackageChildItems { get; internal set; } = new List<ShowOrderItemVModel>();

        /// <summary>
        /// 调味菜
        /// </summary>
        public List<ShowOrderItemVModel> MutilChildItems { get; internal set; } = new List<ShowOrderItemVModel>();

        /// <summary>
        /// 搭配菜
        /// </summary>
        public List<ShowOrderItemVModel> CohereChildItems { get; internal set; } = new List<ShowOrderItemVModel>();

        /// <summary>
        /// 喂菜
        /// </summary>
        public List<ShowOrderItemVModel> FeedItems { get; internal set; } = new List<ShowOrderItemVModel>();

        /// <summary>
        /// 成菜
        /// </summary>
        public List<ShowOrderItemVModel> CookItems { get; internal set; } = new List<ShowOrderItemVModel>();

        /// <summary>
        /// 盒菜
        /// </summary>
        public List<ShowOrderItemVModel> BoxItems { get; internal set; } = new List<ShowOrderItemVModel>();
    }
}
