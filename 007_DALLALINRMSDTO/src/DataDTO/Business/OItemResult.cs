using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataDTO.Business
{
    /// <summary>
    /// One page of dishes: totalCount is the overall count, items holds only this page, so
    /// items.Count can be smaller.
    /// </summary>
    public class OitemResult
    {
        /// <summary>
        /// 菜品总数
        /// </summary>
        public int totalCount { get; set; }
        /// <summary>
        /// 菜品集合
        /// </summary>
        public List<OitemInfo> items { get; set; }

        /// <summary>
        /// 饿了么菜品规格实体
        /// </summary>
        public class OitemUnion
        {
            /// <summary>
            /// 菜品Id
            /// </summary>
            public long id { get; set; }
            /// <summary>
            /// 类别Id
            /// </summary>
            public long categoryId { get; set; }
            /// <summary>
            /// 菜品名称
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 菜品价格
            /// </summary>
            public List<ElmApiResult.Oitem.OSpec> specs { get; set; }
        }
        /// <summary>
        /// 菜品信息
        /// </summary>
        public class OitemInfo
        {
            /// <summary>
            /// 菜品ID
            /// </summary>
            public long dish_id { get; set; }
            /// <summary>
            /// 类别Id
            /// </summary>
            public long category_id { get; set; }
            /// <summary>
            /// 计量单位ID
            /// </summary>
            public long unit_id { get; set; }
            /// <summary>
            /// 计量单位
            /// </summary>
            public string unit_name { get; set; }
            /// <summary>
            /// 菜品名称
            /// </summary>
            public string dish_name { get; set; }
            /// <summary>
            /// 菜品价格
            /// </summary>
            public double dish_price { get; set; }
            /// <summary>
            /// 绑定关系 1：已绑定  0：未绑定
            /// </summary>
            public int is_bind_elm { get; set; }
            /// <summary>
            /// RMS菜品名称 
            /// </summary>
            public string rms_dish_name { get; set; }

            /// <summary>
            /// Dish data kept as a JSON string; the name is used as spelled, so JSON mapping must
            /// keep it.
            /// </summary>
            public string itemJosnStr { get; set; }
        }

    }
}
