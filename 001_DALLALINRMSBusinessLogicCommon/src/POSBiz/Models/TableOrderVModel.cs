/*
 * Describes one table's state and, when the table has an order, lazily builds its consumption
 * logic from CartContent. An OrderId of zero marks the table as empty; the order-derived
 * properties then return null, and DisplayTableName falls back to TableName. CurrentOrder,
 * CurrentOrderItems and DisplayTableName all look up the entry in OrderLogic whose order id
 * matches OrderId.
 */
using Mapster;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

[GenerateMapper]
public class TableOrderVModel
{
    /// <summary>
    /// 如果有订台，返回订台信息，如果没有订台，返回null
    /// </summary>
    public List<BookOrderVModel> BookOrders { get; set; }
    /// <summary>
    /// Starts as an empty list, so HasShareOrder can read Count straight away.
    /// </summary>
    List<TableOrderVModel> _tableShareOrders = new();

    /// <summary>
    /// One entry is only this table's own order, so the table counts as shared only with two or
    /// more entries.
    /// </summary>
    public Boolean HasShareOrder { get { return TableShareOrders.Count > 1; } }

    public Int64 TableId { get; set; }
    public Int64 ConsumptionId { get; set; }

    /// <summary>
    /// 购物车Id,0或null为无购物车
    /// </summary>
    public Int64 CartId { get; set; }

    public String CartContent { get; set; }

    public Int64 OrderId { get; set; }

    /// <summary>
    /// 楼层Id，用于堂吃切换楼层时的筛选
    /// </summary>
    public Int64 FloorId { get; set; }
    /// <summary>
    /// 台位名称
    /// </summary>
    public String TableName { get; set; }
    /// <summary>
    /// 后台配置的标志
    /// </summary>
    public String SignFlag { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public Boolean IsEmpty { get { return this.OrderId == 0; } }

    [Newtonsoft.Json.JsonIgnore]
    OrderData currentOrder;
    [Newtonsoft.Json.JsonIgnore]
    public OrderData CurrentOrder
    {
        get
        {
            if (this.IsEmpty)
                return null;
            // Only a found order is cached; a null lookup result is not stored, so later reads try
            // again.
            if (currentOrder == null)
                currentOrder = OrderLogic?.Orders?.FirstOrDefault(c => c.Order.Id == OrderId)?.Order;
            return currentOrder;
        }
    }

    /// <summary>
    /// 对应订台的点菜数量
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public List<OrderItemData> CurrentOrderItems
    {
        get
        {
            if (this.IsEmpty)
                return null;

            // This is looked up afresh on every read, and an order missing from the logic yields
            // an empty list instead of null.
            List<OrderItemData> result = OrderLogic?.Orders?.FirstOrDefault(c => c.Order.Id == OrderId)?.OrderItems;
            if (result == null)
                result = new List<OrderItemData>();
            return result;
        }
    }

    /// <summary>
    /// 如果没有订单，返回订台名称，如果有订单，则返回订单号
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public String DisplayTableName
    {
        get
        {
            if (this.IsEmpty)
                return this.TableName;
            else
                return OrderLogic.Orders.FirstOrDefault(c => c.Order.Id == OrderId)?.Order?.DisplayTableName ?? TableName;
        }
    }

    /// <summary>
    /// Set as a side effect of the first OrderLogic read, or directly through SetHasShopCartItem.
    /// </summary>
    public bool HasShopCartItem { get; private set; }

    [Newtonsoft.Json.JsonIgnore]
    ConsumptionLogic _orderLogic = null;
    [Newtonsoft.Json.JsonIgnore]
    public ConsumptionLogic OrderLogic
    {
        get
        {
            if (this.IsEmpty)
                return null;
            // Built once from CartContent; later reads return the same instance until
            // SetConsumptionLogic replaces it.
            if (_orderLogic == null)
            {
                _orderLogic = ConsumptionLogic.DeserializeAmountLogic(this.CartContent);

                // The flag is read before ClearShopCart runs, so it still reports the cart items
                // that the clear removes from the logic.
                HasShopCartItem = _orderLogic.HasShopCartItem;
                if (HasShopCartItem)//仅仅是跟踪是否有购物车，服务端实际是否有购物车还是要做的，比如其他收银机变动情况下
                    _orderLogic.ClearShopCart();
            }

            return _orderLogic;
        }
    }

    /// <summary>
    /// <see cref="TableOrderVModel.OrderLogic"/>购物车高级客户端所需
    /// </summary>
    /// <param name="value"></param>
    public void SetHasShopCartItem(bool value)
    {
        this.HasShopCartItem = value;
    }
    /// <summary>
    /// <see cref="TableOrderVModel.OrderLogic"/>购物车高级客户端所需
    /// </summary>
    /// <param name="value"></param>
    public void SetConsumptionLogic(ConsumptionLogic value)
    {
        // The separately cached currentOrder is not cleared here, so CurrentOrder may still return
        // an order from the earlier logic.
        this._orderLogic = value;
    }


    public List<TableOrderVModel> TableShareOrders
    {
        get { return _tableShareOrders; }
        set { _tableShareOrders = value; }
    }
    public Int32 TablePeopleNum { get; set; } //台位人数   用于限制就餐人数的计算
}
