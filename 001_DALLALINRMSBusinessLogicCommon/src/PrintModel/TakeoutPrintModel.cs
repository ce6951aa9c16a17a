/*
 * Fills a takeout receipt from a TakeoutPrintDataModel and declares the attributes that describe
 * receipt fields. SetPrintModelData reads two sources. The consumption data's first order supplies
 * the serial number, dish lines and meal barcode. The third-party takeout order supplies the
 * pickup number, delivery time, remark, address, booking flag, paid total, platform order id and
 * order time. Amount, promotion and dish-grid rows come from the GetOrderAmountData,
 * GetOrderPromoAmountData and DishGridPrintModels helpers. TicketItemParamAttribute and
 * TicketItemStyleAttribute tag properties with an id, name, group, cell type, title, sample text
 * and styling, and LabelTicketItemParamAttribute does the same for label rows.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    public class TakeoutPrintModel : BasePrintModel
    {
        /// <summary>
        /// Value cell with no title, so only the text is printed; SetPrintModelData builds it from
        /// the platform name, '#' and the platform's daily sequence.
        /// </summary>
        [TicketItemParam(200, "平台取餐号", "基础信息", TicketCellType.Value, "", "美团#1")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string? PlatformTakeNumber { get; set; }

        [TicketItemParam(300, "流水号", "基础信息", TicketCellType.TitleValue, "流水号：", "123456")]
        public string? SerialNumber { get; set; }

        [TicketItemParam(350, "门店名称", "基础信息", TicketCellType.Value, "", "门店名称")]
        [TicketItemStyle(0, 0, 1, 1, 0, 1)]
        public string? OrgName { get; set; }

        /// <summary>
        /// The title 期望 is printed before the value, which SetPrintModelData already wraps as
        /// 【HH:mm】送达.
        /// </summary>
        [TicketItemParam(400, "送达时间", "基础信息", TicketCellType.TitleValue, "期望", "【xxx】送达")]
        [TicketItemStyle(0, 0, 1, 1, 0, 1)]
        public string? DeliveryTime { get; set; }

        [TicketItemParam(500, "备注", "基础信息", TicketCellType.TitleValue, "备注：", "测试备注")]
        [TicketItemStyle(0, 0, 1, 1, 0, 0)]
        public string? Memo { get; set; }

        [TicketItemParam(600, "配送信息", "基础信息", TicketCellType.Custom, "", "")]
        public DeliveryInfo? DeliveryInfoData { get; set; }

        [TicketItemParam(650, "顾客标签", "基础信息", TicketCellType.Value, "", "【美团外卖首单】、【收藏门店】")]
        [TicketItemStyle(0, 0, 1, 1, 0, 1)]
        public DeliveryInfo? CustomerTag { get; set; }

        [TicketItemParam(700, "预约单标识", "基础信息", TicketCellType.Value, "", "【预约单】")]
        [TicketItemStyle(0, 0, 1, 1, 0, 1)]
        public string? BookOrderFlag { get; set; }

        [TicketItemParam(800, "订单类型", "基础信息", TicketCellType.Value, "", "平台外卖")]
        public string? OrderType { get; set; }

        [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom, "", "")]
        public List<DishGridPrintModel>? DishItems { get; set; }

        /// <summary>
        /// The ids are constant sums evaluated at compile time, giving 100200, 100300 and 100500.
        /// </summary>
        [TicketItemParam(100100 + 100, "数量合计", "菜品信息", TicketCellType.Custom, "", "")]
        public string? DishCountTotal { get; set; }

        [TicketItemParam(100100 + 200, "订单金额", "菜品信息", TicketCellType.Custom, "", "")]
        public List<OrderAmountPrintModel>? OrderAmountData { get; set; }

        [TicketItemParam(100100 + 400, "优惠金额", "菜品信息", TicketCellType.Custom, "", "")]
        public List<OrderPromoPrintModel>? OrderPromoAmount { get; set; }

        [TicketItemParam(300100 + 0, "顾客实付金额", "结算信息", TicketCellType.Custom, "", "")]
        public List<PaymentRecord>? PaymentAmountInfo { get; set; }

        [TicketItemParam(400000 + 100, "平台订单号", "底部信息", TicketCellType.TitleValue, "平台订单号：", "1234567890")]
        public string? PlatformOrderNumber { get; set; }

        [TicketItemParam(400000 + 200, "下单时间", "底部信息", TicketCellType.TitleValue, "下单时间：", "2025-01-01 12:00:00")]
        public string? OrderCreateTime { get; set; }

        [TicketItemParam(400000 + 300, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-01-01 12:00:00")]
        public new string PrintTime { get => base.PrintTime; }

        [TicketItemParam(400000 + 400, "出餐条形码", "底部信息", TicketCellType.BarCode, "", "")]
        public string? MealOutBarCode { get; set; }

        [TicketItemParam(400000 + 500, "出餐二维码", "底部信息", TicketCellType.QRCode, "", "")]
        public string? MealOutQRCode { get; set; }

        public override void SetPrintModelData()
        {
            // This is an as cast: a PrintData of any other type makes takeoutData null, and the
            // next line then throws a NullReferenceException.
            var takeoutData = this.PrintData as TakeoutPrintDataModel;
            var consumption = takeoutData.ConsumptionLogicData;
            var takeoutOrder = takeoutData.TakeoutOrderInfo;       
            // Only the first consumption order is printed; if Orders is empty, modle is null and
            // the serial number line throws.
            var modle = consumption.Orders.FirstOrDefault();
            var orderSource = consumption.MainOrder.Order.OrderSource;
            string takeoutName = GetTakeoutName(orderSource);

            // For example, a takeout name of 美团 and ThirdDaySeq 1 give 美团#1, the same form as the
            // attribute's sample.
            PlatformTakeNumber = takeoutName + "#" + takeoutOrder.Order.ThirdDaySeq;//平台取餐号     
            SerialNumber = modle.Order.SerialNumber; //流水号   
            // ExpectTime is nullable: 18:05 prints as 【18:05】送达 in 24-hour form, and a missing
            // time gives an empty string instead of null.
            DeliveryTime = takeoutOrder.Order.ExpectTime != null ? $"【{takeoutOrder.Order.ExpectTime.Value:HH:mm}】送达" : "";    //配送时间     
            Memo = takeoutOrder.Order.OrderRemark; //订单备注     
            DeliveryInfoData = new DeliveryInfo
            {
                DeliveryAddress = takeoutOrder.Order.DeliveryAddress,
                ReceiverName = takeoutOrder.Order.ReceiverName,
                ReceiverPhone = takeoutOrder.Order.ReceiverPhone,
            }; //配送信息   
            // Non-booked orders get an empty string rather than null, so this value is assigned on
            // every call.
            BookOrderFlag = takeoutOrder.Order.IsBook ? $"【预约单】" : "";    //预约单标识      
            //菜品项    
            DishItems = DishGridPrintModels(modle.OrderItems);

            //数量合计   
            var dishItems = modle.OrderItems.Where(x => x.ItemType == OrderDishItemType.Dish);
            // Only Dish-type items count, so dishes with ItemNum 2 and 3 give 5 and other item
            // types add nothing. With no dishes the total is left unset rather than printed as 0.
            if (dishItems.Any())
            {
                DishCountTotal = (dishItems.Sum(x => x.ItemNum)).ToNumberString();
            }

            OrderAmountData = GetOrderAmountData(consumption);

            // 优惠金额    
            OrderPromoAmount = GetOrderPromoAmountData(consumption);

            // 支付信息    
            PaymentAmountInfo = [new PaymentRecord { PayTotalAmount = takeoutOrder.Order.TotalActualAmount.ToNumberString() }];

            PlatformOrderNumber = takeoutOrder.Order.ThirdOrderId.ToString();

            // Formatted as year-month-day with 24-hour time and seconds, independent of the
            // receipt's PrintTime.
            OrderCreateTime = takeoutOrder.Order.OrderTime.ToString("yyyy-MM-dd HH:mm:ss");

            //条码、二维码    
            MealOutBarCode = GetMealBarcode(modle);
            // The QR code reuses the barcode string, so both codes encode the same content and are
            // null or empty together.
            MealOutQRCode = MealOutBarCode;
        }






        /// <summary>
        /// Holds the receiver address, name and phone copied from the takeout order for the Custom
        /// delivery row.
        /// </summary>
        public class DeliveryInfo
        {
            public string? DeliveryAddress { get; set; }
            public string? ReceiverName { get; set; }
            public string? ReceiverPhone { get; set; }

        }






    }






    /// <summary>
    /// Read from print model properties to describe each receipt row: Id, name, group, cell type,
    /// title, and SimulatedData as the example text. A second constructor takes the cell type third
    /// and the group last as outerCls, defaulting it to an empty string. So a call like (5, name,
    /// TicketCellType.Title, titleCol: "x") gets an empty group.
    /// </summary>
    public class TicketItemParamAttribute : Attribute
    {
        public int Id { get; set; }
        public string ParamName { get; set; }
        public string ParamGroupName { get; set; }
        public TicketCellType CellType { get; set; }
        public string Title { get; set; }
        public string SimulatedData { get; set; }

        public TicketItemParamAttribute(int id, string paramName, string paramGroupName, TicketCellType cellType,
            string title = "",
            string value = "")
        {
            this.Id = id;
            this.ParamName = paramName;
            this.ParamGroupName = paramGroupName;
            this.CellType = cellType;
            this.Title = title;
            // The constructor's value parameter is stored as SimulatedData, the sample text, not
            // as a printed value.
            this.SimulatedData = value;
        }

        /// <summary>
        /// 分组名(outerCls)、标题(titleCol)、模拟数据(defaultValue)按名传入的写法
        /// </summary>
        public TicketItemParamAttribute(int id, string paramName, TicketCellType cellType = TicketCellType.Value,
            string titleCol = "", string defaultValue = "", string outerCls = "")
            : this(id, paramName, outerCls, cellType, titleCol, defaultValue)
        {
        }
    }


    /// <summary>
    /// 这是小票项样式
    /// </summary>
    public class TicketItemStyleAttribute : Attribute
    {
        /// <summary>
        /// The positional order is line, blank rows, font size, color, bold, align, so (0, 0, 2, 1,
        /// 0, 1) reads as no separator, no blank row, size 2, black, not bold, centered. The
        /// magnification, spacing, Bold and LargeWidth properties are not constructor parameters
        /// and stay 0 unless set by name.
        /// </summary>
        public TicketItemStyleAttribute(int isShowLine = 0, int blankRow = 0, int fontSize = 0, int fontColor = 1, int isBold = 0, int align = 0)
        {
            IsShowLine = isShowLine;
            BlankRow = blankRow;
            FontSize = fontSize;
            FontColor = fontColor;
            IsBold = isBold;
            Align = align;
        }

        /// <summary>
        /// 是否显示分割线0：=不显示、1：=显示     
        /// </summary>
        public int IsShowLine { get; set; } = 0;

        /// <summary>
        /// 空白行数字     
        /// </summary>
        public int BlankRow { get; set; } = 0;


        /// <summary>
        /// 字体大小
        /// </summary>
        public int FontSize { get; set; } = 0;

        /// <summary>
        /// 字体颜色：1：黑色、2：红色     
        /// </summary>
        public int FontColor { get; set; } = 1;

        /// <summary>
        /// 是否加粗0：不加粗、1：加粗     
        /// </summary>
        public int IsBold { get; set; } = 0;

        /// <summary>
        /// 0：居左、1：居中、2：居右     
        /// </summary>
        public int Align { get; set; } = 0;

        /// <summary>
        /// 字体宽度倍数
        /// </summary>
        public int FontSizeMagnification { get; set; }

        /// <summary>
        /// 字体高度倍数
        /// </summary>
        public int HeightMagnification { get; set; }

        /// <summary>
        /// 字间距
        /// </summary>
        public int WordSpacing { get; set; }

        /// <summary>
        /// 加粗 0：不加粗、1：加粗、2：加粗加黑
        /// </summary>
        public int Bold { get; set; }

        /// <summary>
        /// 宽度倍数
        /// </summary>
        public int LargeWidth { get; set; }
    }











    /// <summary>
    /// Label-ticket counterpart of TicketItemParamAttribute, using LabelTicketRowType instead of a
    /// cell type and adding IsVisibleTitle.
    /// </summary>
    public class LabelTicketItemParamAttribute : Attribute
    {
        public int Id { get; set; }
        public string ParamName { get; set; }
        public string ParamGroupName { get; set; }
        public LabelTicketRowType RowType { get; set; }
        public string Title { get; set; }
        public string SimulatedData { get; set; }

        /// <summary>
        /// 是否显示标题0：不显示、1：显示     
        /// </summary>
        public int IsVisibleTitle { get; set; }

        /// <summary>
        /// isVisibleTitle defaults to 1, so titles show unless a caller passes 0; the property has
        /// no initializer, so this constructor is what sets its value.
        /// </summary>
        public LabelTicketItemParamAttribute(int id, string paramName, string paramGroupName, LabelTicketRowType rowType,
            string title = "",
            string simulatedData = "",
            int isVisibleTitle = 1)
        {
            this.Id = id;
            this.ParamName = paramName;
            this.ParamGroupName = paramGroupName;
            this.RowType = rowType;
            this.Title = title;
            this.SimulatedData = simulatedData;
            this.IsVisibleTitle = isVisibleTitle;
        }
    }





}
