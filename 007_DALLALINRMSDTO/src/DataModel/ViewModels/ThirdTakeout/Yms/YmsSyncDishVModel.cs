using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yms
{
    /// <summary>
    /// Dish sync payload. The lists are pre-initialized so an empty sync sends empty arrays rather
    /// than null.
    /// </summary>
    public class YmsSyncDishVModel_Normal
    {
        /// <summary>
        /// Token sent inside the body itself.
        /// </summary>
        public string access_token { get; set; }
        public List<yms_dls> dls { get; set; } = new List<yms_dls>();
        public List<yms_xls> xls { get; set; } = new List<yms_xls>();
        public List<yms_cms> cms { get; set; } = new List<yms_cms>();
        public List<yms_making_method> making_method { get; set; } = new List<yms_making_method>();

        /// <summary>
        /// Status is the string "1" or "0", not a number.
        /// </summary>
        public class yms_dls
        {
            /// <summary>
            /// 菜品大类编码
            /// </summary>
            public string dlbh { get; set; }
            /// <summary>
            /// 菜品大类名称
            /// </summary>
            public string dlmc { get; set; }
            /// <summary>
            /// 1-启用  0-禁用
            /// </summary>
            public string status { get; set; }
        }

        public class yms_xls
        {
            /// <summary>
            /// 菜品大类编码
            /// </summary>
            public string dlbh { get; set; }
            /// <summary>
            /// 菜品小类编码
            /// </summary>
            public string xlbh { get; set; }
            /// <summary>
            /// 菜品小类名称
            /// </summary>
            public string xlmc { get; set; }
            /// <summary>
            /// 1-启用  0-禁用
            /// </summary>
            public string status { get; set; }
        }
        /// <summary>
        /// yddisid is 0 when unset, which the summary ties to create rather than modify.
        /// </summary>
        public class yms_cms
        {
            /// <summary>
            /// 第三方唯一编号（修改时填入该参数）
            /// </summary>
            public int yddisid { get; set; }
            /// <summary>
            /// 菜品小类编码
            /// </summary>
            public string xlbh { get; set; }
            /// <summary>
            /// 菜品小类Key
            /// </summary>
            public int dishTypeId { get; set; }
            /// <summary>
            /// 菜单编码
            /// </summary>
            public string cmbh { get; set; }
            /// <summary>
            /// 菜单名称
            /// </summary>
            public string cmmc { get; set; }
            /// <summary>
            /// 菜单金额
            /// </summary>
            public decimal cmje { get; set; }
            /// <summary>
            /// 单位名称
            /// </summary>
            public string dwmc { get; set; }
            /// <summary>
            /// 输入码
            /// </summary>
            public string pycode { get; set; }
            /// <summary>
            /// 1-启用  0-禁用
            /// </summary>
            public string status { get; set; }
        }
        /// <summary>
        /// Methods link to dishes only by dish code.
        /// </summary>
        public class yms_making_method
        {
            /// <summary>
            /// 菜单编码
            /// </summary>
            public string cmbh { get; set; }
            /// <summary>
            /// 做法名称
            /// </summary>
            public string method_name { get; set; }
        }
    }
    /// <summary>
    /// Package sync payload. Unlike the normal payload, pkg_list starts null.
    /// </summary>
    public class YmsSyncDishVModel_Package
    {
        public string access_token { get; set; }
        public List<YmsSyncDishVModel_Package_Detail> pkg_list { get; set; }
        public class YmsSyncDishVModel_Package_Detail
        {
            /// <summary>
            /// 套餐ID，仅修改时填该参数
            /// </summary>
            public int yddishid { get; set; }
            /// <summary>
            ///套餐编码
            /// </summary>
            public string pkg_id { get; set; }
            /// <summary>
            ///套餐名称
            /// </summary>
            public string pkg_name { get; set; }
            /// <summary>
            ///套餐价格
            /// </summary>
            public decimal price { get; set; }
            /// <summary>
            ///是否启用 1，启用 0，禁用
            /// </summary>
            public int status { get; set; }
            /// <summary>
            /// 套餐列表
            /// </summary>
            public List<YmsSyncDishVModel_Package_Category> pkg_items { get; set; }
        }
        public class YmsSyncDishVModel_Package_Category
        {
            /// <summary>
            /// 菜品小类编码
            /// </summary>
            public string xlbh { get; set; }
            /// <summary>
            /// 菜品小类名称
            /// </summary>
            public string xlmc { get; set; }
            /// <summary>
            ///品项数量
            /// </summary>
            public int count_number { get; set; }
            /// <summary>
            ///可选数量
            /// </summary>
            public int select_number { get; set; }
            /// <summary>
            ///品项菜品列表
            /// </summary>
            public List<YmsSyncDishVModel_Package_Item> pkg_details { get; set; }
        }
        /// <summary>
        /// The summary says true means delete, despite the name is_selected.
        /// </summary>
        public class YmsSyncDishVModel_Package_Item
        {
            /// <summary>
            /// 套餐编码
            /// </summary>
            public string cmbh { get; set; }
            /// <summary>
            ///菜品名称
            /// </summary>
            public string cmmc { get; set; }
            /// <summary>
            ///菜品单位
            /// </summary>
            public string unit_name { get; set; }
            /// <summary>
            ///菜品数量
            /// </summary>
            public decimal cm_num { get; set; }
            /// <summary>
            ///此菜品十增加的金额
            /// </summary>
            public decimal add_price { get; set; }
            /// <summary>
            ///菜品单价
            /// </summary>
            public decimal cmje { get; set; }
            /// <summary>
            ///菜品删除状态（true-删除 false-不删除）
            /// </summary>
            public bool is_selected { get; set; }
        }
    }
}
