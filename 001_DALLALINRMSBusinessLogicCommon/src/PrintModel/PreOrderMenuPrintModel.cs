/*
 * Builds the pre-order menu ticket by copying fields from another PreOrderMenuPrintModel passed in
 * as PrintData, then turning that source's OrderItems into dish rows. OrderItems carries no ticket
 * attribute and serves as the input list for those rows.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 排菜单
    /// </summary>
    public class PreOrderMenuPrintModel : BasePrintModel
    {
        [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "排菜单")]
        [TicketItemStyle(FontSizeMagnification = 2, HeightMagnification = 1, WordSpacing = 0, Bold = 1)]
        public string TicketName { get; set; }
        [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.Value, "", "门店名称")]
        public string OrgName { get; set; }
        [TicketItemParam(300, "名称", "基础信息", TicketCellType.TitleValue, "名称：", "杨先生宴席")]
        public string PreOrderMenuName { get; set; }

        [TicketItemParam(400, "打印时间", "基础信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime { get => base.PrintTime; }

        [TicketItemParam(100100, "菜品", "菜品信息", TicketCellType.Custom)]
        public List<DishGridPrintModel> DishItems { get; set; }
        [TicketItemParam(1000, "整单备注", "菜品信息", TicketCellType.TitleValue, "整单备注：", "这是整单备注")]
        public string OrderMemo { get; set; }
        [TicketItemParam(1100, "排菜单备注", "菜品信息", TicketCellType.TitleValue, "排菜单备注：", "这是排菜单备注")]
        public string PreOrderMenuMemo { get; set; }

        [TicketItemParam(2000, "价格", "结算信息", TicketCellType.TitleValue, "价格：", "110")]
        [TicketItemStyle(FontSizeMagnification = 2, HeightMagnification = 1, WordSpacing = 0, Bold = 2)]
        public string Price { get; set; }

        [TicketItemParam(3000, "自定义文本", "自定义项", TicketCellType.Title, "自定义文本：")]
        public string CustomText { get; set; }

        [TicketItemParam(3100, "自定义图片", "自定义项", TicketCellType.Image)]
        public string CustomImage { get; set; }

        public List<OrderItemData> OrderItems { get; set; }

        public override void SetPrintModelData()
        {
            // PrintData must itself be a PreOrderMenuPrintModel; otherwise the as cast gives null
            // and the first field read throws.
            var ticketData = PrintData as PreOrderMenuPrintModel;
            TicketName = ticketData.TicketName;
            OrgName = ticketData.OrgName;
            OrderMemo = ticketData.OrderMemo;
            PreOrderMenuMemo = ticketData.PreOrderMenuMemo;
            PreOrderMenuName = ticketData.PreOrderMenuName;

            TicketName = ticketData.TicketName;
            DishItems = ticketData.DishItems;
            Price = ticketData.Price;

            // Replaces a null list with an empty one on the source object, so DishGridPrintModels
            // always receives a list; the source is changed as a side effect.
            ticketData.OrderItems ??= [];
            // This assignment comes last, so the dish rows come from OrderItems and replace
            // whatever was copied from the source's DishItems.
            DishItems = DishGridPrintModels(ticketData.OrderItems);
        }
    }
}
