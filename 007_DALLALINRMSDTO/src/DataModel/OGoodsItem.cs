using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 菜品对象
    /// </summary>
    [Serializable]
    public class OGoodsItem
    {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 商品sku_id
        /// </summary>
        public long skuId { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 原始菜名
        /// </summary>
        public string originalName { get; set; }
        /// <summary>
        /// 备菜打印名
        /// </summary>
        public string mealPreparation { get; set; }
        /// <summary>
        /// 菜品类别ID
        /// </summary>
        public long categoryId { get; set; }
        /// <summary>
        /// 单价（不含规格价格）Specs包含该菜的价格
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int quantity { get; set; }
        /// <summary>
        /// 小计
        /// </summary>
        public decimal total { get; set; }
        /// <summary>
        /// 菜品所选规格
        /// </summary>
        public List<OGroupItemSpec> newSpecs { get; set; }
        /// <summary>
        /// 菜品属性
        /// </summary>
        public List<OGroupItemAttribute> attributes { get; set; }
        /// <summary>
        /// 菜品扩展码
        /// </summary>
        public string extendCode { get; set; }
        /// <summary>
        /// 菜品条码
        /// </summary>
        public string barCode { get; set; }
        /// <summary>
        /// 重量信息，单位：kg
        /// </summary>
        public decimal? weight { get; set; }
        /// <summary>
        /// 菜品是否为套餐
        /// </summary>
        public int foodType { get; set; }
        /// <summary>
        /// 菜品id拼接自定义文本。比如菜品id为“12345”，自定义文本为“Abc”，则该值为“12345#Abc”
        /// </summary>
        public string uniqueId { get; set; }
        /// <summary>
        /// 子菜品集合
        /// </summary>
        public List<List<OFoodItem>> foodGroup { get; set; }
        /// <summary>
        /// 菜品备注列表
        /// </summary>
        public List<OIngredient> ingredients { get; set; }

        /// <summary>
        /// 转为饿了么菜品：条码作 eleItemCode，skuId 转为文本；规格、属性、配料沿用同一列表
        /// </summary>
        public ElmDishItem ToElmDishItem()
        {
            return new ElmDishItem
            {
                id = id,
                quantity = quantity,
                price = price,
                skuId = skuId.ToString(),
                name = name,
                newSpecs = newSpecs,
                attributes = attributes,
                ingredients = ingredients,
                eleItemCode = barCode,
                extendCode = extendCode
            };
        }
    }
}
