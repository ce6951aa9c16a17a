using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels
{
    /// <summary>
    /// Check result for one dish. The lists start empty rather than null, so callers can add
    /// entries without a null check.
    /// </summary>
    public class KitchenOfferDishCheckViewModel
    {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName { get; set; }

        /// <summary>
        /// 菜品类型名称
        /// </summary>
        public string DishTypeName { get; set; }

        /// <summary>
        /// 菜品原厨房出品点列表
        /// </summary>
        public List<KitchenOffer> SetKitOfferList { get; set; } = new List<KitchenOffer>();

        /// <summary>
        /// 关联厨房出品点列表
        /// </summary>
        public List<KitchenOffer> NoSetKitOfferList { get; set; } = new List<KitchenOffer>();

        /// <summary>
        /// 加价列表
        /// </summary>
        public List<KitchenExtend> ExendList { get; set; } = new List<KitchenExtend>();

        /// <summary>
        /// A pairing of one offer point with one printer. Printer ids are longs.
        /// </summary>
        public class KitchenOffer
        {
            /// <summary>
            /// 厨房出品点ID
            /// </summary>
            public long KitOfferId { get; set; }

            /// <summary>
            /// 厨房出品点名称
            /// </summary>
            public string KitOfferName { get; set; }

            /// <summary>
            /// 打印机ID
            /// </summary>
            public long PrinterId { get; set; }

            /// <summary>
            /// 打印机名称
            /// </summary>
            public string PrinterName { get; set; }

            /// <summary>
            /// 打印类型
            /// </summary>
            public string PrintBillType { get; set; }
        }


        /// <summary>
        /// Holds names only and no ids, so matching back to records relies on names.
        /// </summary>
        public class KitchenExtend
        {
            /// <summary>
            /// 菜品厨房出品点名称
            /// </summary>
            public string KitOfferName { get; set; }

            /// <summary>
            /// 打印类型
            /// </summary>
            public string PrintBillType { get; set; }

            /// <summary>
            /// 执行操作类型
            /// </summary>
            public string ActionType { get; set; }

            /// <summary>
            /// 厨房出品点分组名称
            /// </summary>
            public string NewKitOfferName { get; set; }

            /// <summary>
            /// 打印机名称
            /// </summary>
            public string PrinterName { get; set; }
        }
    }
}
