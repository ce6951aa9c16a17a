/*
 * Fills a one-dish label from an order. SetPrintModelData reads the base class's PrintData as a
 * PrintOrderModel, takes the first order item and the order header, and writes the derived strings
 * into the properties below. Properties tagged with LabelTicketItemParam carry a row type, group
 * and sample text alongside their value. The flag strings Pack, WaitCall, Reprint, Booking and
 * Return have no attribute and are only filled in this method. MerchantAddress and Phone hide base
 * members and forward to them, so the base class and this type share one stored value.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 菜品标签打印模型
    /// </summary>
    public class DishLabelPrintModel : BasePrintModel
    {
        /// <summary>
        /// 打包
        /// </summary>
        [LabelTicketItemParam(100, "打包", "基础信息", Models.LabelTicketRowType.Value, "", "打包", 1)]
        public string Pack { get; set; }
        /// <summary>
        /// 等叫
        /// </summary>
        public string WaitCall { get; set; }
        /// <summary>
        /// 重打
        /// </summary>
        public string Reprint { get; set; }
        /// <summary>
        /// 预下单
        /// </summary>
        public string Booking { get; set; }
        /// <summary>
        /// 退菜
        /// </summary>
        public string Return { get; set; }
        /// <summary>
        /// 订单来源
        /// </summary>
        [LabelTicketItemParam(200, "订单来源", "基础信息", Models.LabelTicketRowType.Value, "", "美团", 1)]
        public string OrderSource { get; set; }
        /// <summary>
        /// 取餐号
        /// </summary>
        [LabelTicketItemParam(200000, "取餐号", "基础信息", Models.LabelTicketRowType.Custom, "", "取餐号", 1)]
        public string TakeNumber { get; set; }
        /// <summary>
        /// 用餐类型
        /// </summary>
        [LabelTicketItemParam(300, "用餐类型", "基础信息", Models.LabelTicketRowType.Value, "", "外卖", 1)]
        public string DiningType { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        [LabelTicketItemParam(400, "门店名称", "基础信息", Models.LabelTicketRowType.Value, "", "门店名称", 1)]
        public string OrgName { get; set; }
        /// <summary>
        /// 标签页码
        /// </summary>
        [LabelTicketItemParam(500, "标签页码", "基础信息", Models.LabelTicketRowType.Value, "", "1/2", 1)]
        public string PageNumber { get; set; }
        /// <summary>
        /// 用户昵称
        /// </summary>
        [LabelTicketItemParam(600, "用户昵称", "基础信息", Models.LabelTicketRowType.Value, "", "杨(手机尾号)", 1)]
        public string UserNickname { get; set; }
        /// <summary>
        /// 会员等级
        /// </summary>
        [LabelTicketItemParam(700, "会员等级", "基础信息", Models.LabelTicketRowType.Value, "", "VIP3", 1)]
        public string MemberLevel { get; set; }
        /// <summary>
        /// 会员配送时间
        /// </summary>
        [LabelTicketItemParam(800, "送达时间", "基础信息", Models.LabelTicketRowType.TitleValue, "送达时间", "2025-10-30 14:15", 1)]
        public string DeliveryTime { get; set; }

        //菜品
        /// <summary>
        /// 菜品名称
        /// </summary>
        [LabelTicketItemParam(200010, "菜品名称", "菜品信息", Models.LabelTicketRowType.Custom, "", "手打柠檬茶", 1)]
        public string DishName { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        [LabelTicketItemParam(1000, "规格", "菜品信息", Models.LabelTicketRowType.Value, "", "大份", 1)]
        public string SpecName { get; set; }
        /// <summary>
        /// 菜品名称(规格名称)
        /// </summary>
        [LabelTicketItemParam(200020, "名称(规格)", "菜品信息", Models.LabelTicketRowType.Custom, "", "手打柠檬茶(大份)", 1)]
        public string DishAndSpecName { get; set; }
        /// <summary>
        /// 套餐名称
        /// </summary>
        [LabelTicketItemParam(1100, "套餐名称", "菜品信息", Models.LabelTicketRowType.Value, "", "单人套餐", 1)]
        public string PackageName { get; set; }
        /// <summary>
        /// 做法
        /// </summary>
        [LabelTicketItemParam(1200, "做法", "菜品信息", Models.LabelTicketRowType.TitleValue, "做法:", "少少糖,去冰", 1)]
        public string Cooking { get; set; }
        /// <summary>
        /// 加料
        /// </summary>
        [LabelTicketItemParam(1300, "加料", "菜品信息", Models.LabelTicketRowType.TitleValue, "加料:", "珍珠*1,奶盖*1", 1)]
        public string Feeding { get; set; }
        /// <summary>
        /// 做法/加料
        /// </summary>
        [LabelTicketItemParam(1400, "做法/加料", "菜品信息", Models.LabelTicketRowType.TitleValue, "做法/加料:", "少少糖,去冰;奶盖*1", 1)]
        public string CookingAndFeeding { get; set; }
        /// <summary>
        /// 单品备注
        /// </summary>
        [LabelTicketItemParam(1500, "单品备注", "菜品信息", Models.LabelTicketRowType.TitleValue, "单品备注:", "单品备注", 1)]
        public string DishMemo { get; set; }
        /// <summary>
        /// 整单备注
        /// </summary>
        [LabelTicketItemParam(1600, "整单备注", "菜品信息", Models.LabelTicketRowType.TitleValue, "整单备注:", "整单备注", 1)]
        public string OrderMemo { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [LabelTicketItemParam(1700, "备注", "菜品信息", Models.LabelTicketRowType.TitleValue, "备注:", "单品备注+整单备注", 1)]
        public string Memo { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        [LabelTicketItemParam(1800, "价格", "菜品信息", Models.LabelTicketRowType.TitleValue, "价格:", "10.00", 0)]
        public string DishPrice { get; set; }
        /// <summary>
        /// 桌台号
        /// </summary>
        [LabelTicketItemParam(1900, "桌台", "菜品信息", Models.LabelTicketRowType.TitleValue, "桌台:", "A1", 1)]
        public string TableName { get; set; }

        /// <summary>
        /// 配方码(菜品码)
        /// </summary>
        [LabelTicketItemParam(2000, "配方码", "菜品信息", Models.LabelTicketRowType.TitleValue, "配方码:", "A1", 1)]
        public string RecipeCode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        [LabelTicketItemParam(2100, "数量", "菜品信息", Models.LabelTicketRowType.TitleValue, "数量:", "22", 0)]
        public string DishNum { get; set; }
        /// <summary>
        /// 原料产地
        /// </summary>
        [LabelTicketItemParam(2200, "原料产地", "菜品信息", Models.LabelTicketRowType.TitleValue, "原料产地:", "云南", 1)]
        public string ProducingArea { get; set; }
        /// <summary>
        /// 成分说明
        /// </summary>
        [LabelTicketItemParam(2300, "成分说明", "菜品信息", Models.LabelTicketRowType.TitleValue, "成分说明:", "水,白砂糖", 1)]
        public string IngredientDescription { get; set; }
        /// <summary>
        /// 产品宣传语
        /// </summary>
        [LabelTicketItemParam(2400, "产品宣传语", "菜品信息", Models.LabelTicketRowType.TitleValue, "产品宣传语:", "无任何添加剂", 1)]
        public string ProductPromotion { get; set; }

        /// <summary>
        /// 商户地址
        /// </summary>
        [LabelTicketItemParam(2600, "商户地址", "底部信息", Models.LabelTicketRowType.TitleValue, "", "深圳市南山区粤海街道", 1)]
        public new string MerchantAddress
        {
            // Both accessors go straight to base.MerchantAddress, so this property only adds the
            // label attribute. A value written through either name is read back the same through
            // both.
            get
            {
                return base.MerchantAddress;
            }
            set
            {
                base.MerchantAddress = value;
            }
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        [LabelTicketItemParam(2700, "联系电话", "底部信息", Models.LabelTicketRowType.TitleValue, "联系电话:", "13800000000", 1)]
        public new string Phone
        {
            // Phone forwards the same way as MerchantAddress, so its value lives only in the base
            // class.
            get
            {
                return base.Phone;
            }
            set
            {
                base.Phone = value;
            }
        }
        /// <summary>
        /// 打印时间
        /// </summary>
        [LabelTicketItemParam(2800, "打印时间", "底部信息", Models.LabelTicketRowType.TitleValue, "打印时间:", "2025-10-30 14:15:22", 1)]
        public string PrintTime { get; set; }
        /// <summary>
        /// 下单人
        /// </summary>
        [LabelTicketItemParam(2900, "下单人", "底部信息", Models.LabelTicketRowType.TitleValue, "打印时间:", "2025-10-30 14:15:22", 1)]
        public string Orderer { get; set; }

        /// <summary>
        /// 取餐出餐码(条形码)
        /// </summary>
        [LabelTicketItemParam(3000, "出餐条形码", "底部信息", Models.LabelTicketRowType.BarCode, "", "123456", 1)]
        public string MealBarcode { get; set; }
        /// <summary>
        /// 取餐出餐码(二维码)
        /// </summary>
        [LabelTicketItemParam(3100, "出餐二维码", "底部信息", Models.LabelTicketRowType.QRCode, "", "123456", 1)]
        public string MealQRcode { get; set; }


        /// <summary>
        /// 自定义文案
        /// </summary>
        [LabelTicketItemParam(3500, "自定义文案", "自定义信息", Models.LabelTicketRowType.Title, "", "自定义文案", 1)]
        public string CustomText { get; set; }
        /// <summary>
        /// 自定义图片url
        /// </summary>
        [LabelTicketItemParam(3600, "自定义图片", "自定义信息", Models.LabelTicketRowType.Image, "", "", 1)]
        public string CustomImageUrl { get; set; }



        public override void SetPrintModelData()
        {
            // PrintData must be a PrintOrderModel. With any other type the as-cast yields null,
            // and the next member access throws NullReferenceException.
            var orderModel = (this.PrintData as PrintOrderModel).OrderModel;
            var orderData = orderModel.Order;
            // One label covers one dish, so only the first item is read. First throws
            // InvalidOperationException when OrderItems is empty.
            var orderItem = orderModel.OrderItems.First();//菜品标签，一个菜品一张标签
            this.OrderMemo = orderData.RemakStr;
            // Flags become bracketed markers or empty strings. IsTakeOut equal to 1 gives "[打包]",
            // and any other value gives "". Booking tests BookOrderId > 0 rather than a 1 flag, so
            // a zero or negative id prints no marker.
            this.Pack = orderItem.IsTakeOut == 1 ? "[打包]" : "";
            this.Booking = orderData.BookOrderId > 0 ? "[预]" : "";
            this.WaitCall = orderItem.IsCallUp == 1 ? "[等叫]" : "";
            // Reprint is reset to an empty string on every call, whatever the order data holds.
            this.Reprint = "";
            this.Return = orderItem.IsReturn == 1 ? "[退]" : "";
            // OrderSource, and OrderType two lines below, are rendered through the GetDescription
            // extension rather than as their raw values.
            this.OrderSource = orderData.OrderSource.GetDescription();
            this.TakeNumber = orderData.SnackTakeNumber;
            this.DiningType = orderData.OrderType.GetDescription();
            this.OrgName = orderData.ShopName;
            this.UserNickname = orderData.MemberName;
            this.MemberLevel = orderData.LevelName;
            // Each ?. stops at a null ThirdOrderExtraVm or a null DeliveryTime, and ?? then gives
            // an empty string. A present time prints with a 24-hour clock and seconds, e.g.
            // 2025-10-30 14:15:00.
            this.DeliveryTime = orderModel?.Order.ThirdOrderExtraVm?.DeliveryTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "";

            this.DishName = orderItem.ItemName;
            this.SpecName = orderItem.SpecName;
            // Example: item "Tea" with spec "Large" gives "Tea(Large)". A null, empty or
            // whitespace spec gives just "Tea", with no empty brackets.
            this.DishAndSpecName = orderItem.ItemName + (string.IsNullOrWhiteSpace(this.SpecName) ? "" : $"({this.SpecName})");
            this.PackageName = orderItem.PackageName;
            // ??= writes empty lists back into the order item itself when they are null. The
            // Select calls below therefore never see null, and later readers of the same item see
            // empty lists too.
            orderItem.CookItems ??= new List<OrderItemData>();
            orderItem.FeedItems ??= new List<OrderItemData>();
            // Cooking shows a count only when it is above 1: items A (1) and B (2) give "A,B*(2)".
            // Empty lists join to "".
            this.Cooking = string.Join(",", orderItem.CookItems.Select(x => x.ItemName + (x.ItemNum > 1 ? $"*({x.ItemNum})" : "")));
            // Feeding always shows the count, even 1: item C (1) gives "C*(1)".
            this.Feeding = string.Join(",", orderItem.FeedItems.Select(x => $"{x.ItemName}*({x.ItemNum})"));
            var cookingAndFeedings = new List<string>();
            // Only non-blank parts are joined. Cooking "A,B*(2)" with feeding "C*(1)" gives
            // "A,B*(2);C*(1)". Feeding alone gives "C*(1)" with no leading semicolon, and neither
            // part gives "".
            if (!string.IsNullOrWhiteSpace(this.Cooking))
            {
                cookingAndFeedings.Add(this.Cooking);
            }
            if (!string.IsNullOrWhiteSpace(this.Feeding))
            {
                cookingAndFeedings.Add(this.Feeding);
            }
            this.CookingAndFeeding = string.Join(";", cookingAndFeedings);
            this.DishMemo = orderItem.Remark;
            this.OrderMemo = orderData.RemakStr;
            // The two remarks are joined with no separator: "less ice" + "ring bell" gives "less
            // icering bell". A null remark counts as empty under C# string concatenation.
            this.Memo = this.DishMemo + this.OrderMemo;
            // Price comes from ItemOriginPrice and quantity from ItemNum, both formatted by the
            // ToNumberString extension.
            this.DishPrice = orderItem.ItemOriginPrice.ToNumberString();
            this.TableName = orderData.DisplayTableName;
            this.DishNum = orderItem.ItemNum.ToNumberString();
            // RecipeCode, ProducingArea, IngredientDescription and ProductPromotion take nothing
            // from the order data and are set to empty strings on every call.
            this.RecipeCode = "";
            this.ProducingArea = "";
            this.IngredientDescription = "";
            this.ProductPromotion = "";
            this.Orderer = orderItem.OrderStaffName;
            //外卖单需要打印出餐码
            if (!string.IsNullOrWhiteSpace(orderData.ThirdOrderId))
            {
                // Only orders with a non-blank ThirdOrderId get meal codes. For other orders
                // MealQRcode and MealBarcode keep whatever values they held before the call.
                this.MealQRcode = GetMealBarcode(orderModel);
                // One value from GetMealBarcode feeds both the QR code row and the barcode row, so
                // both always encode the same value.
                this.MealBarcode = this.MealQRcode;
            }
        }
    }
}
