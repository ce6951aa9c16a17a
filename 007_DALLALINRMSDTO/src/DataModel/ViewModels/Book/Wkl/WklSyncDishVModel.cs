using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Wkl
{
    /// <summary>
    /// Full menu sync payload. Every list starts empty rather than null, so an unset list
    /// serializes as [] and never as a missing field. Rows across the lists are linked by string
    /// ids, for example list2.menu_parent to list.menucate_id, list2_size.menu_id to list2.menu_id,
    /// list2_pkg.pkggroup_id to list2_pkggroup.pkggroup_id, and list3_only joining dishes to
    /// methods.
    /// </summary>
    public class WklSyncDishVModel
    {
        /// <summary>
        /// 授权签名
        /// key 参与签名
        /// sign = md5(PARTNER_KEY + APPID + time)
        /// </summary>
        public string api_appid { get; set; } = null!;
        /// <summary>
        /// 请求时间
        /// </summary>
        public long timestamp { get; set; }
        /// <summary>
        /// lower(md5(api_appid + timestamp))
        /// </summary>
        public string sign { get; set; } = null!;
        /// <summary>
        /// 菜肴分类列表
        /// </summary>
        public List<list_model> list { get; set; } = [];
        /// <summary>
        /// 菜品列表
        /// </summary>
        public List<list2_model> list2 { get; set; } = [];
        /// <summary>
        /// 菜品规格列表
        /// </summary>
        public List<list2_size_model> list2_size { get; set; } = [];
        /// <summary>
        /// 套餐组列表
        /// </summary>
        public List<list2_pkggroup_model> list2_pkggroup { get; set; } = [];
        /// <summary>
        /// 套餐菜目列表
        /// </summary>
        public List<list2_pkg_model> list2_pkg { get; set; } = [];
        /// <summary>
        /// 菜品做法分类列表
        /// </summary>
        public List<list3_cate_model> list3_cate { get; set; } = [];
        /// <summary>
        /// 做法列表（只包含菜肴分类每次全量同步，做法列表每次全量同步）
        /// </summary>
        public List<list3_model> list3 { get; set; } = [];
        /// <summary>
        /// 菜品做法列表(只包含菜品每次全量同步，菜品做法关联列表每次全量同步)
        /// </summary>
        public List<list3_only_model> list3_only { get; set; } = [];

        /// <summary>
        /// Dish category. menucate_parent points to another category, so categories form a tree.
        /// </summary>
        public class list_model
        {
            /// <summary>
            /// 菜肴分类ID
            /// </summary>
            public string menucate_id { get; set; } = null!;
            /// <summary>
            /// 上级菜肴分类ID
            /// </summary>
            public string menucate_parent { get; set; } = null!;
            /// <summary>
            /// 菜肴分类名称
            /// </summary>
            public string menucate_name { get; set; } = null!;
            /// <summary>
            /// 菜肴分类编码
            /// </summary>
            public string menucate_code { get; set; } = null!;
            /// <summary>
            /// 菜肴分类名称拼音
            /// </summary>
            public string menucate_pinyin { get; set; } = null!;
        }

        /// <summary>
        /// 菜品
        /// </summary>
        public class list2_model
        {
            /// <summary>
            /// 菜品ID
            /// </summary>
            public string menu_id { get; set; } = null!;
            /// <summary>
            /// 菜肴分类ID
            /// </summary>
            public string menu_parent { get; set; } = null!;
            /// <summary>
            /// 菜品名称
            /// </summary>
            public string menu_name { get; set; } = null!;
            /// <summary>
            /// 菜品编码
            /// </summary>
            public string menu_code { get; set; } = null!;
            /// <summary>
            /// 菜品名称拼音
            /// </summary>
            public string menu_pinyin { get; set; } = null!;
            /// <summary>
            /// 菜品单位
            /// </summary>
            public string menu_unit1 { get; set; } = null!;
            /// <summary>
            /// 菜品状态 0停售 1启售
            /// </summary>
            public int menu_isok { get; set; }
            /// <summary>
            /// 菜品含有规格 菜品不含规格 1：菜品含有规格
            /// </summary>
            public int menu_isguige { get; set; }
            /// <summary>
            /// 菜品类型 0普通菜品 1套餐类型
            /// </summary>
            public int menu_ispkg { get; set; }
            /// <summary>
            /// 折扣价格
            /// </summary>
            public decimal menu_pricey { get; set; }
            /// <summary>
            /// 售价
            /// </summary>
            public decimal menu_price { get; set; }
            /// <summary>
            /// 会员价
            /// </summary>
            public decimal menu_pricem { get; set; }
            /// <summary>
            /// 成本价
            /// </summary>
            public decimal menu_pricec { get; set; }
        }

        /// <summary>
        /// 菜肴规格
        /// </summary>
        public class list2_size_model
        {
            /// <summary>
            /// 菜品ID
            /// </summary>
            public string menu_id { get; set; } = null!;
            /// <summary>
            /// 菜品规格ID
            /// </summary>
            public string menuitem_id { get; set; } = null!;
            /// <summary>
            /// 菜品规格名称 中
            /// </summary>
            public string menuitem_name { get; set; } = null!;
            /// <summary>
            /// 规格是否默认 1:默认 0:否
            /// </summary>
            public int menuitem_ismoren { get; set; }
            /// <summary>
            /// 折扣价格
            /// </summary>
            public decimal menuitem_pricey { get; set; }
            /// <summary>
            /// 售价
            /// </summary>
            public decimal menuitem_price { get; set; }
            /// <summary>
            /// 会员价
            /// </summary>
            public decimal menuitem_pricem { get; set; }
            /// <summary>
            /// 成本价
            /// </summary>
            public decimal menuitem_pricec { get; set; }
        }

        /// <summary>
        /// 菜肴套餐菜目组
        /// </summary>
        public class list2_pkggroup_model
        {
            /// <summary>
            /// 关联菜品
            /// </summary>
            public string pkggroup_menu { get; set; } = null!;
            /// <summary>
            /// 套餐菜目组ID
            /// </summary>
            public string pkggroup_id { get; set; } = null!;
            /// <summary>
            /// 套餐菜目组名称
            /// </summary>
            public string pkggroup_name { get; set; } = null!;
            /// <summary>
            /// 选择菜品最少数量
            /// </summary>
            public int pkggroup_numbermin { get; set; }
            /// <summary>
            /// 选择菜品最大数量
            /// </summary>
            public int pkggroup_numbermax { get; set; }
        }

        /// <summary>
        /// 菜肴套餐菜目
        /// </summary>
        public class list2_pkg_model
        {
            /// <summary>
            /// 套餐菜品ID
            /// </summary>
            public string menupkg_menu { get; set; } = null!;
            /// <summary>
            /// 套餐菜目组ID
            /// </summary>
            public string pkggroup_id { get; set; } = null!;
            /// <summary>
            /// 套餐主要说明
            /// </summary>
            public string menupkg_menudes { get; set; } = null!;
            /// <summary>
            /// 套餐菜目菜品
            /// </summary>
            public string menupkg_menuitem { get; set; } = null!;
            /// <summary>
            /// 套餐菜数量
            /// </summary>
            public decimal menupkg_number { get; set; }
            /// <summary>
            /// 允许替换
            /// </summary>
            public decimal menupkg_bixuan { get; set; }
            /// <summary>
            /// 可选最小值
            /// </summary>
            public decimal menupkg_numbermin { get; set; }
            /// <summary>
            /// 固定份数
            /// </summary>
            public decimal menupkg_numberfix { get; set; }
        }
        
        /// <summary>
        /// 菜品做法分类
        /// </summary>
        public class list3_cate_model
        {
            /// <summary>
            /// 菜品做法分类ID
            /// </summary>
            public string methodcate_id { get; set; } = null!;
            /// <summary>
            /// 菜品做法分类名称
            /// </summary>
            public string methodcate_name { get; set; } = null!;
        }

        /// <summary>
        /// 菜品做法
        /// </summary>
        public class list3_model
        {
            /// <summary>
            /// 菜品做法ID
            /// </summary>
            public string method_id { get; set; } = null!;
            /// <summary>
            /// 菜品做法名称
            /// </summary>
            public string method_name { get; set; } = null!;
            /// <summary>
            /// 菜品做法编码
            /// </summary>
            public string method_code { get; set; } = null!;
            /// <summary>
            /// 菜品做法名称拼音
            /// </summary>
            public string method_pinyin { get; set; } = null!;
            /// <summary>
            /// 菜品做法是否属于当前菜之间关联，还是属于做法类型关联 0作法类型 1菜品做法
            /// </summary>
            public int method_ismenu { get; set; }
            /// <summary>
            /// 菜品做法类型ID
            /// </summary>
            public string method_parent { get; set; } = null!;
            /// <summary>
            /// 是否计费菜品做法 0不计费 1收费
            /// </summary>
            public int method_ismoney { get; set; }
            /// <summary>
            /// 计费类型 1按每份计费 2按每个计费 3按品项计费
            /// </summary>
            public int method_moneytype { get; set; }
            /// <summary>
            /// 菜品做法加价
            /// </summary>
            public decimal method_money { get; set; }
            /// <summary>
            /// 菜品数量变化加价 1菜品数量变化加价 0菜品做法不做变化
            /// </summary>
            public int method_moneybynum { get; set; }
            /// <summary>
            /// 是否参与优惠折扣 1参与折扣 0不参与折扣
            /// </summary>
            public int method_moneymodi { get; set; }
        }

        /// <summary>
        /// 菜品与做法关联
        /// </summary>
        public class list3_only_model
        {
            /// <summary>
            /// 关联菜品
            /// </summary>
            public string methodmenu_menu { get; set; } = null!;
            /// <summary>
            /// 关联菜品做法
            /// </summary>
            public string methodmenu_method { get; set; } = null!;
        }
    }
}
