using System;
using System.Collections.Generic;


namespace DALLALIN.RMS.DTO.DataModel.CanDao
{
    /// <summary>
    /// GetGroupDataResult
    /// </summary>
    public class GetGroupDataResult
    {

        /// <summary>
        /// Lowercase names are the platform's JSON keys. A field absent from the JSON keeps its
        /// default value: 0, false or null.
        /// </summary>
        public class Cells
        {
            /// <summary>
            /// 商品ID
            /// </summary>
            public int pid { get; set; }

            /// <summary>
            /// 商品售价
            /// </summary>
            public decimal price { get; set; }

            /// <summary>
            /// Has no meaning given here. It is read as a decimal, the same as GroupB.maxNum.
            /// </summary>
            public decimal maxNum { get; set; }

            /// <summary>
            /// 商品名称
            /// </summary>
            public string name { get; set; }

            /// <summary>
            /// 商品英文名称
            /// </summary>
            public string nameEn { get; set; }

            /// <summary>
            /// 商品图片
            /// </summary>
            public List<object> logos { get; set; }

            /// <summary>
            /// 商品类型（1：单品 2：多规格商品 3：加价购 5：拼盘 9：特价单品）
            /// </summary>
            public int type { get; set; }

            /// <summary>
            /// The platform fills these flags and counts. Under the platform's JSON rules, a
            /// missing bool reads as false and a missing number reads as 0.
            /// </summary>
            public bool isRequirement { get; set; }
            public bool isSoldOut { get; set; }
            public bool hasStock { get; set; }
            public decimal stockNum { get; set; }
            public bool hasInventory { get; set; }
            public decimal inventoryNum { get; set; }
            public int status { get; set; }
            public List<object> logoEns { get; set; }
            
            /// <summary>
            /// 商品对应的规格信息
            /// </summary>
            public Property property { get; set; }
        }


        /// <summary>
        /// One selectable option list inside GroupC. canSelectNum limits how many of its cells may
        /// be chosen.
        /// </summary>
        public class Items
        {
            public int canSelectNum { get; set; }
            public bool isNeedSelect { get; set; }
            public string title { get; set; }
            public List<Cells> cells { get; set; }
        }

        /// <summary>
        /// 套餐组项
        /// </summary>
        public class GroupB
        {
            /// <summary>
            /// 套餐组包含的必选菜品
            /// </summary>
            public List<Cells> cells { get; set; }


            /// <summary>
            /// 组类型（1：固定组 2：模糊组 3：二选一）
            /// </summary>
            public int type { get; set; }

            /// <summary>
            /// 组名称
            /// </summary>
            public string title { get; set; }

            /// <summary>
            /// 组英文名称
            /// </summary>
            public string titleEn { get; set; }

            /// <summary>
            /// 必选商品数量
            /// </summary>
            public decimal maxNum { get; set; }
        }

        /// <summary>
        /// Built from Items lists rather than a single cells list. It is also the type used for
        /// GroupD.
        /// </summary>
        public class GroupC
        {

            /// <summary>
            /// 选项
            /// </summary>
            public List<Items> items { get; set; }

            /// <summary>
            /// 组类型（1：固定组 2：模糊组 3：二选一）
            /// </summary>
            public int type { get; set; }

            /// <summary>
            /// 组名称
            /// </summary>
            public string title { get; set; }

            /// <summary>
            /// 组英文名称
            /// </summary>
            public string titleEn { get; set; }

            /// <summary>
            /// 必选商品数量
            /// </summary>
            public decimal maxNum { get; set; }
        }

        /// <summary>
        /// The same shape as GroupB. They are kept as separate types so that each group's JSON
        /// binds on its own.
        /// </summary>
        public class GroupA
        {

            /// <summary>
            /// 套餐组包含的必选菜品
            /// </summary>
            public List<Cells> cells { get; set; }

            /// <summary>
            /// 组类型（1：固定组 2：模糊组 3：二选一）
            /// </summary>
            public int type { get; set; }

            /// <summary>
            /// 组名称
            /// </summary>
            public string title { get; set; }

            /// <summary>
            /// 组英文名称
            /// </summary>
            public string titleEn { get; set; }

            /// <summary>
            /// 必选商品数量
            /// </summary>
            public decimal maxNum { get; set; }
        }

        /// <summary>
        /// Spec info for a product. It can be null when the JSON leaves it out, so check it before
        /// reading standard.items.
        /// </summary>
        public class Property
        {
            public Standard standard { get; set; }
        }

        public class Standard
        {
            public List<StandardItem> items { get; set; }
        }

        public class StandardItem
        {
            /// <summary>
            /// An Int64, unlike the int product ids.
            /// </summary>
            public Int64 uid { get; set; }
            public string name { get; set; }
        }

        public class MainFoodAreas
        {
            public int areaId { get; set; }

            public string title { get; set; }

            public string titleEn { get; set; }

            /// <summary>
            /// The fixed main group of an area. Optional extra groups are in associatedGroups.
            /// </summary>
            public GroupA groupA { get; set; }

            /// <summary>
            /// 加购1、轻量模式组合
            /// </summary>
            public Dictionary<int, AssociatedGroups> associatedGroups { get; set; }
        }

        /// <summary>
        /// 加购1
        /// </summary>
        public class ExtFoodArea
        {
            /// <summary>
            /// The capitalised GroupB, GroupC and GroupD still bind to lowercase JSON keys, because
            /// Newtonsoft matches names without regard to case.
            /// </summary>
            public string title { get; set; }
            public GroupB GroupB { get; set; }
            public GroupC GroupC { get; set; }
            public GroupC GroupD { get; set; }
        }

        /// <summary>
        /// 轻量模式组合
        /// </summary>
        public class AssociatedGroups
        {
            public GroupB GroupB { get; set; }

            public GroupC GroupC { get; set; }

            public GroupC GroupD { get; set; }
        }



        /// <summary>
        /// The top level of the combo reply. Which parts are filled depends on groupType and
        /// groupDataType.
        /// </summary>
        public class Root
        {
            /// <summary>
            /// 主食区菜品类型(1：固定菜品（单品、固定套餐） 2：模糊套餐）
            /// </summary>
            public List<MainFoodAreas> mainFoodAreas { get; set; }

            /// <summary>
            /// 加购1区菜品属性 加购2/3区菜品属性
            /// </summary>
            public ExtFoodArea extFoodArea { get; set; }

            /// <summary>
            /// 是否有加购区
            /// </summary>
            public bool hasExtArea { get; set; }
            /// <summary>
            /// 轻量模式组套菜品类型（2：模糊 3：二选一）
            /// </summary>
            public int groupDataType { get; set; }
            /// <summary>
            /// 是否套餐（0：单品 2：套餐）
            /// </summary>
            public int groupType { get; set; }

            /// <summary>
            /// isSoldOut, pid and mulMealFee have no meaning given here. pid matches Cells.pid in
            /// type.
            /// </summary>
            public bool isSoldOut { get; set; }

            public int pid { get; set; }

            /// <summary>
            /// 菜品售价
            /// </summary>
            public decimal price { get; set; }

            /// <summary>
            /// 打包费
            /// </summary>
            public decimal mealFee { get; set; }

            /// <summary>
            /// 0:只收一份餐盒费，1:菜品有几份就收几份餐盒费
            /// </summary>
            public decimal mealFeeMode { get; set; }

            public decimal mulMealFee { get; set; }

            /// <summary>
            /// 部门id
            /// </summary>
            public int part { get; set; }
        }
    }
}
