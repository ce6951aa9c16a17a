/*
 * Describes the wine storage receipt and its dish rows. SetPrintModelData copies the named fields
 * one by one from a WineSavePrintModel held in PrintData and throws an Exception for anything
 * else, null included.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Wine
{
    public class WineSavePrintModel : BasePrintModel
    {
        [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "寄存单")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string TicketName { get; set; }

        [TicketItemParam(10200, "寄存单号", "基础信息", TicketCellType.TitleValue, "寄存单号：", "123456789")]
        public string WineSaveOrderNumber { get; set; }

        [TicketItemParam(10300, "寄存人", "基础信息", TicketCellType.TitleValue, "寄存人：", "顾客A")]
        public string CustomerName { get; set; }

        [TicketItemParam(10400, "手机号", "基础信息", TicketCellType.TitleValue, "手机号：", "138****0000")]
        public string CustomerPhone { get; set; }

        [TicketItemParam(10500, "寄存时间", "基础信息", TicketCellType.TitleValue, "寄存时间：", "2025-09-01")]
        public string CreatedOn { get; set; }

        [TicketItemParam(10600, "备注", "基础信息", TicketCellType.TitleValue, "备注：", "备注123")]
        public string Remark { get; set; }

        [TicketItemParam(20100, "菜品信息", "菜品信息", TicketCellType.Custom, "")]
        public List<WineSaveDishPrintModel> Dishs { get; set; }

        [TicketItemParam(30100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(30200, "操作时间", "底部信息", TicketCellType.TitleValue, "操作时间：", "2025-09-01 12:00:00")]
        public string OperatorTime { get; set; }

        [TicketItemParam(30300, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-09-01 12:00:00")]
        public new string PrintTime { get => base.PrintTime; }

        [TicketItemParam(30400, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }


        public override void SetPrintModelData()
        {
            // TicketName is not among the copied fields, so the instance keeps its own value;
            // PrintTime is read-only and comes from the base.
            if (PrintData is WineSavePrintModel printData)
            {
                WineSaveOrderNumber = printData.WineSaveOrderNumber;
                CustomerName = printData.CustomerName;
                CustomerPhone = printData.CustomerPhone;
                Remark = printData.Remark;
                CreatedOn = printData.CreatedOn;
                // ToList gives a new list holding the same item objects, so later adds or removals
                // on the source do not change this receipt; a null list stays null.
                Dishs = printData.Dishs?.ToList();
                OperatorName = printData.OperatorName;
                OperatorTime = printData.OperatorTime;
                CustomText = printData.CustomText;
            }
            else
            {
                // Reached when PrintData is null or of another type.
                throw new Exception("寄存凭证打印对象异常");
            }


        }



    }



    /// <summary>
    /// One row of the dish grid; quantity and expiry are strings, so they must be formatted before
    /// assignment.
    /// </summary>
    public class WineSaveDishPrintModel
    {
        public string DishName { get; set; }
        public string OperateQuantity { get; set; }
        public string ExpireTime { get; set; }
    }






}
