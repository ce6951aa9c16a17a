using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Wraps an order row and its detail row and decodes their JSON text columns on demand. Each
    /// getter returns nothing useful until Order or Detail is set.
    /// </summary>
    public class ElmOrderViewModel
    {
        /// <summary>
        /// 饿了么订单
        /// </summary>
        public ElmTakeoutOrderInfo Order { get; set; }

        /// <summary>
        /// 饿了么订单明细
        /// </summary>
        public ElmTakeoutOrderDetailInfo Detail { get; set; }

        /// <summary>
        /// Cached list; null means not decoded yet.
        /// </summary>
        private List<OActivity> _orderActivities;
        /// <summary>
        /// 商家分摊优惠/配送费
        /// </summary>
        public List<OActivity> OrderActivities
        {
            // Decoded once, then cached. Later changes to Detail or Detail.OrderActivities are not
            // reflected. With Detail null the result is null.
            get
            {
                if (_orderActivities == null && Detail != null)
                {
                    _orderActivities = SerializerUtil.DeserializeWithJSON<List<OActivity>>(Detail.OrderActivities);
                    // A failed or empty decode becomes an empty list, so once Detail is set
                    // callers get a list instead of null.
                    if (_orderActivities == null) _orderActivities = new List<OActivity>();
                }

                return _orderActivities;
            }
        }

        /// <summary>
        /// 手机列表
        /// </summary>
        public List<string> PhoneList
        {
            // Not cached: every read decodes Order.PhoneList again and returns a new list, so
            // changes to the result are lost. With Order null an empty list comes back; if the
            // decode yields null, so does this getter.
            get
            {
                if (Order != null)
                {
                    return SerializerUtil.DeserializeWithJSON<List<string>>(Order.PhoneList);
                }

                return new List<string>();
            }
        }


        /// <summary>
        /// Cached list; null means not decoded yet, or that the decode gave null.
        /// </summary>
        private List<OGoodsGroup> _groups;
        /// <summary>
        /// 订单的菜品分类和菜品详情
        /// </summary>
        public List<OGoodsGroup> Groups
        {
            // Unlike OrderActivities, a null decode result is kept as null, so a later read tries
            // the decode again and callers must handle null.
            get
            {
                if (_groups == null && Detail != null)
                {
                    _groups = SerializerUtil.DeserializeWithJSON<List<OGoodsGroup>>(Detail.Groups);
                }

                return _groups;
            }
        }
    }

    /// <summary>
    /// Elements of the OrderActivities JSON. Lower-case names must match the JSON keys.
    /// </summary>
    [Serializable]
    public class OActivity
    {
        /// <summary>
        /// 优惠编号
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 优惠名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 优惠分类ID
        /// </summary>
        public string categoryId { get; set; }
        /// <summary>
        /// 优惠金额
        /// 订单优惠额,商家承担部分
        /// </summary>
        public decimal amount { get; set; }
    }

    /// <summary>
    /// Elements of the Groups JSON. items holds the dishes of one group.
    /// </summary>
    [Serializable]
    public class OGoodsGroup
    {
        /// <summary>
        /// 菜品分组名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 菜品分组类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 菜品列表
        /// </summary>
        public List<OGoodsItem> items { get; set; }
    }

    /// <summary>
    /// 规格信息
    /// </summary>
    [Serializable]
    public class OGroupItemSpec
    {
        /// <summary>
        /// 规格名称 如：口味、规格、份量
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 规格 如：麻辣、大、加辣
        /// </summary>
        public string value { get; set; }
    }

    /// <summary>
    /// 其他信息
    /// </summary>
    [Serializable]
    public class OGroupItemAttribute
    {
        /// <summary>
        /// Name
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Value
        /// </summary>
        public string value { get; set; }
    }

    /// <summary>
    /// 配料信息
    /// </summary>
    [Serializable]
    public class OIngredient
    {
        /// <summary>
        /// 商品条形码
        /// </summary>
        public string skuCode { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 饿了么商品ID
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 商品唯一ID
        /// 外部商品与sku之间的关系表主键
        /// </summary>
        public string uniqueId { get; set; }
        /// <summary>
        /// (配料)商品数量
        /// </summary>
        public int quantity { get; set; }
    }

    /// <summary>
    /// 菜品
    /// </summary>
    [Serializable]
    public class OFoodItem
    {
        /// <summary>
        /// 分组ID
        /// </summary>
        public long groupdId { get; set; }
        /// <summary>
        /// 饿了么商品ID
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// 商品定价
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 规格加价
        /// </summary>
        public decimal addPrice { get; set; }
        /// <summary>
        /// 商品重量阶梯定价(true=阶梯价 false=非阶梯价)
        /// 商品为称重类型，且阶梯价格配置了重量区间，则此处商品总额计算应服从阶梯计价规则。
        /// </summary>
        public bool stepPrice { get; set; }
        /// <summary>
        /// 规格skuId
        /// </summary>
        public string skuId { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 规格信息
        /// </summary>
        public List<OGroupItemSpec> newSpecs { get; set; }
        /// <summary>
        /// 其他信息
        /// </summary>
        public List<OGroupItemAttribute> attrs { get; set; }
        /// <summary>
        /// 饿了么商品SkuCode（条码），餐厅商品条码，如果没有条码可为null或空
        /// </summary>
        public string eleItemCode { get; set; }
        /// <summary>
        /// 商品UPC码，餐厅自己系统内部的唯一ID，外卖也会在订单推送的时候将此值推送给餐厅，如果没有则推送空串或null
        /// </summary>
        public string upcCode { get; set; }
        /// <summary>
        /// 扩展编码，用户账号系统提供的商品外部系统ID(路由系统生成的skuid)
        /// </summary>
        public string extendCode { get; set; }
        /// <summary>
        /// 配料信息
        /// </summary>
        public List<OFoodItem> subFoodGroupItem { get; set; }

        /// <summary>
        /// 转换为 饿了么菜品对象
        /// </summary>
        /// <returns></returns>
        public ElmDishItem ToElmDishItem()
        {
            // Copies only the shared fields. groupdId, addPrice, stepPrice, eleItemCode, upcCode
            // and subFoodGroupItem are dropped, and ingredients stays null. The list properties
            // are passed by reference, so both objects share the same list instances.
            return new ElmDishItem
            {
                id = this.id,
                skuId = this.skuId,
                name = this.name,
                quantity = this.quantity,
                price = this.price,
                newSpecs = this.newSpecs,
                attributes = this.attrs,
                extendCode = this.extendCode
            };
        }
    }

    /// <summary>
    /// 饿了么菜品
    /// </summary>
    public class ElmDishItem
    {
        /// <summary>
        /// 饿了么商品ID
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 商品数量 商品为称重类型，且阶梯价格配置了重量区间，则此处传入的商品总额计算应服从阶梯计价规则。
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// 规格sku定价 商品规格定价总和=price * quantity 
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 商品skuID
        /// </summary>
        public string skuId { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 规格信息
        /// </summary>
        public List<OGroupItemSpec> newSpecs { get; set; }
        /// <summary>
        /// 其他
        /// </summary>
        public List<OGroupItemAttribute> attributes { get; set; }
        /// <summary>
        /// 配料列表
        /// </summary>
        public List<OIngredient> ingredients { get; set; }
        /// <summary>
        /// 饿了么商品SkuCode（条码），餐厅商品条码，如果没有条码可为null或空
        /// </summary>
        public string eleItemCode { get; set; }
        /// <summary>
        /// 商品UPC码，餐厅自己系统内部的唯一ID，外卖也会在订单推送的时候将此值推送给餐厅，如果没有则推送空串或null
        /// </summary>
        public string upcCode { get; set; }
        /// <summary>
        /// 扩展编码，用户账号系统提供的商品外部系统ID(路由系统生成的skuid)
        /// </summary>
        public string extendCode { get; set; }
    }
}
