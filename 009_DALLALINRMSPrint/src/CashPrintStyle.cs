/*
 * Builds fixed-width text rows for cash-register printouts: sales summaries by category,
 * department and dish, hourly customer flow, booking statistics, dish stock, reservations and
 * table open times. Each method joins padded pieces from the inherited GetLeftStr, GetRightStr and
 * GetCenterStr into one string and places it as a single cell of a PrintRow. DefaultShowType picks
 * between a narrow layout (1) and a wide layout (2), and most of these rows total 32 or 40
 * columns. The sales-summary methods also read the shared PrinterStyle.SaleReportPrintForNewLine
 * flag and a hideAmount argument to choose between one-line and two-line layouts. A header from
 * GetSaleReporItemText lines up with the item rows only when both are built under the same flag,
 * hideAmount value and DefaultShowType.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// 收银打印机样式
    /// </summary>
    public class CashPrintStyle : PrinterStyle
    {
        #region 销售汇总表

        /// <summary>
        /// 销售汇总表单行标题
        /// </summary>
        /// <param name="hideAmount">是否隐藏金额</param>
        /// <param name="detailFontSize">明细打印字体大小</param>
        /// <returns></returns>
        public List<PrintRow> GetSaleReporItemText(bool hideAmount = false, decimal detailFontSize = 9)
        {
            // The header is a single row with one cell, and its column widths follow the item rows
            // that the GetSaleReporItem overloads build under the same settings.
            var result = new List<PrintRow>();
            var row = new PrintRow();
            var text = string.Empty;
            // In the two-line layout each item prints its name on one row and its numbers on the
            // next, so this header only needs a name label followed by the numeric labels.
            if (PrinterStyle.SaleReportPrintForNewLine)
            {
                // With amounts hidden, only name and quantity labels appear: 10 + 22 = 32 columns
                // for DefaultShowType 1 and 18 + 22 = 40 for type 2.
                if (hideAmount)
                {
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr("名称", 10);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr("名称", 18);
                    }
                    text += GetRightStr("数量", 22);
                    row.AddCell(text);
                    result.Add(row);
                }
                else
                {
                    // The quantity is printed in brackets after the name on the item rows, which
                    // the 名称[数量] label reflects. The widths are 10 + 12 + 10 = 32 for type 1 and
                    // 18 + 12 + 10 = 40 for type 2.
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr("名称[数量]", 10);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr("名称[数量]", 18);
                    }
                    text += GetCenterStr("原金额", 12);
                    text += GetRightStr("商品金额", 10);
                    row.AddCell(text);
                    result.Add(row);
                }
            }
            else
            {
                // In the one-line layout every value for an item shares one row under these
                // labels.
                if (hideAmount)
                {
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr("名称", 10);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr("名称", 18);
                    }
                    text += GetRightStr("数量", 22);
                    row.AddCell(text);
                    result.Add(row);
                }
                else
                {
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr("名称", 10);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr("名称", 18);
                    }
                    // There are four columns: the name, a 4-wide quantity and two 9-wide amounts.
                    // With a 10-wide name this gives 10 + 4 + 9 + 9 = 32, and with an 18-wide name
                    // it gives 40, the same split the one-line item rows use.
                    text += GetLeftStr("数量", 4);
                    text += GetRightStr("原金额", 9);
                    text += GetRightStr("商品金额", 9);
                    row.AddCell(text);
                    result.Add(row);
                }
            }
            return result;
        }

        /// <summary>
        /// 销售汇总表按类别
        /// </summary>
        /// <param name="model"></param>
        /// <param name="isRed"></param>
        /// <param name="hideAmount">是否隐藏金额</param>
        /// <param name="detailFontSize">明细打印字体大小</param>
        /// <returns></returns>
        public List<PrintRow> GetSaleReporItem(DishTypeSalesSummary model, bool isRed = false, bool hideAmount = false, decimal detailFontSize = 9)
        {
            // Every row this overload produces has its cells coloured red, which sets category
            // subtotals apart from the per-dish lines from the list overload, which set no colour.
            var result = new List<PrintRow>();
            var row = new PrintRow();
            
            var text = string.Empty;
            if (PrinterStyle.SaleReportPrintForNewLine)
            {
                if (hideAmount)
                {
                    // The bracketed category name fills its own row, 32 or 40 wide. The count goes
                    // on a second row, right-aligned across the same width, so it ends at the
                    // right edge below the header's quantity label.
                    var txt = "【" + model.Name + "】";
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr(txt, 32, detailFontSize);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr(txt, 40, detailFontSize);
                    }

                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);

                    text = string.Empty;
                    row = new PrintRow();
                    text += GetRightStr(model.Count.ToString("g0"), DefaultShowType == 1 ? 32 : 40, detailFontSize);
                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);
                }
                else
                {
                    // The count moves into brackets on the name row, which leaves the second row
                    // free for the two amounts.
                    var txt = "【" + model.Name + "】[" + model.Count.ToString("g0") + "]";
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr(txt, 32, detailFontSize);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr(txt, 40, detailFontSize);
                    }

                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);

                    text = string.Empty;

                    // A blank lead of 8 (type 1) or 12 (otherwise) is followed by two amount
                    // columns of 12 or 14. That gives 8 + 12 + 12 = 32 or 12 + 14 + 14 = 40.
                    // SaleAmount comes first and FactAmount second, the same order as the header's
                    // 原金额 and 商品金额 labels.
                    text = GetLeftStr(" ", DefaultShowType == 1 ? 8 : 12, detailFontSize);
                    row = new PrintRow();
                    text += GetRightStr(model.SaleAmount.ToString("g0"), DefaultShowType == 1 ? 12 : 14, detailFontSize);
                    text += GetRightStr(model.FactAmount.ToString("g0"), DefaultShowType == 1 ? 12 : 14, detailFontSize);
                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);
                }
            }
            else
            {
                // One-line layout with amounts hidden: the name takes 24 or 32 columns and the
                // count is right-aligned in the last 8, so the row is 24 + 8 = 32 or 32 + 8 = 40
                // wide.
                if (hideAmount)
                {
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr("[" + model.Name + "]", 24, detailFontSize);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr("[" + model.Name + "]", 32, detailFontSize);
                    }
                    text += GetRightStr(model.Count.ToString("g0"), 8, detailFontSize);
                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);
                }
                else
                {
                    if (DefaultShowType == 1)
                    {
                        // This uses the same 10/18, 4, 9, 9 split as the one-line header. The
                        // count is centred in its 4-wide column and both amounts are
                        // right-aligned.
                        text += GetLeftStr("[" + model.Name + "]", 10, detailFontSize);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr("[" + model.Name + "]", 18, detailFontSize);
                    }
                    text += GetCenterStr(model.Count.ToString("g0"), 4, detailFontSize);
                    text += GetRightStr(model.SaleAmount.ToString("g0"), 9, detailFontSize);
                    text += GetRightStr(model.FactAmount.ToString("g0"), 9, detailFontSize);
                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);
                }
            }
            return result;
        }

        /// <summary>
        /// 销售汇总表按部门
        /// </summary>
        /// <param name="model"></param>
        /// <param name="isRed"></param>
        /// <param name="hideAmount">是否隐藏金额</param>
        /// <param name="detailFontSize">明细打印字体大小</param>
        /// <returns></returns>
        public List<PrintRow> GetSaleReporItem(DepartMentSalesSummary model, bool isRed = false, bool hideAmount = false, decimal detailFontSize = 9)
        {
            // Builds the same layouts, widths and red colouring as the category overload, for a
            // department summary. Keeping the two in step keeps department and category sections
            // aligned under one header.
            var result = new List<PrintRow>();
            var row = new PrintRow();
            var text = string.Empty;
            if (PrinterStyle.SaleReportPrintForNewLine)
            {
                if (hideAmount)
                {
                    var txt = "【" + model.Name + "】";
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr(txt, 32, detailFontSize);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr(txt, 40, detailFontSize);
                    }

                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);

                    text = string.Empty;
                    row = new PrintRow();
                    text += GetRightStr(model.Count.ToString("g0"), DefaultShowType == 1 ? 32 : 40, detailFontSize);
                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);
                }
                else
                {
                    // As in the category overload, the count goes into brackets on the name row
                    // and the amounts go on the following row.
                    var txt = "【" + model.Name + "】[" + model.Count.ToString("g0") + "]";
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr(txt, 32, detailFontSize);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr(txt, 40, detailFontSize);
                    }

                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);

                    text = string.Empty;

                    text = GetLeftStr(" ", DefaultShowType == 1 ? 8 : 12, detailFontSize);
                    row = new PrintRow();
                    text += GetRightStr(model.SaleAmount.ToString("g0"), DefaultShowType == 1 ? 12 : 14, detailFontSize);
                    text += GetRightStr(model.FactAmount.ToString("g0"), DefaultShowType == 1 ? 12 : 14, detailFontSize);
                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);
                }
            }
            else
            {
                // The one-line layout with amounts hidden uses the same 24/32 + 8 split as the
                // category overload.
                if (hideAmount)
                {

                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr("[" + model.Name + "]", 24, detailFontSize);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr("[" + model.Name + "]", 32, detailFontSize);
                    }
                    text += GetRightStr(model.Count.ToString("g0"), 8, detailFontSize);
                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);
                }
                else
                {
                    if (DefaultShowType == 1)
                    {
                        text += GetLeftStr("[" + model.Name + "]", 10, detailFontSize);
                    }
                    else if (DefaultShowType == 2)
                    {
                        text += GetLeftStr("[" + model.Name + "]", 18, detailFontSize);
                    }
                    text += GetCenterStr(model.Count.ToString("g0"), 4, detailFontSize);
                    text += GetRightStr(model.SaleAmount.ToString("g0"), 9, detailFontSize);
                    text += GetRightStr(model.FactAmount.ToString("g0"), 9, detailFontSize);
                    row.AddCell(text).SetFontSize(detailFontSize);
                    row.Cells.ForEach(c =>
                    {
                        c.FontColor = PrtColor.Red;
                    });
                    result.Add(row);
                }
            }
            return result;
        }

        /// <summary>
        /// Turns each dish line into rows: two per dish in the two-line layout and one per dish
        /// otherwise, with no colour set. An empty list yields an empty result, and a null list
        /// throws when Count is read.
        /// </summary>
        public List<PrintRow> GetSaleReporItem(List<DishSalesSummaryLine> listDishSale, bool hideAmount = false, decimal detailFontSize = 9)
        {
            var result = new List<PrintRow>();
            // row, text, txt and model are shared across loop passes, so each branch resets text
            // and txt before building a new line.
            PrintRow row = null;
            string text = null;
            string txt = null;
            DishSalesSummaryLine model;
            if (PrinterStyle.SaleReportPrintForNewLine)
            {
                for (int i = 0; i < listDishSale.Count; i++)
                {
                    if (hideAmount)
                    {
                        text = string.Empty;
                        txt = string.Empty;
                        model = listDishSale[i];
                        // A return takes priority over a gift, so a line flagged as both gets only
                        // the （退） marker.
                        if (model.IsReturn)
                        {
                            text += "（退）";
                        }
                        else if (model.IsGift)
                        {
                            text += "（赠）";
                        }
                        var txt1 = model.Name;
                        // The name width is 32 for DefaultShowType 1. Otherwise it follows the
                        // shift-exchange paper type: 32 when that is 1 and 40 for any other value.
                        int leftLen = DefaultShowType == 1 ? 32 : DeviceConfig.Default.ShiftExchangePrintPaperType == 1 ? 32 : 40;
                        if (i == 0)
                        {
                            if (string.IsNullOrWhiteSpace(text))
                            {
                                txt += GetLeftStr(txt1, leftLen, detailFontSize);
                            }
                            else
                            {
                                // The marker is appended after the name, so the name is padded to
                                // leftLen minus the marker's measured length. For example, with
                                // leftLen 32 and a marker that GetStringLen measures as 6, the
                                // name gets 26 columns and the marker ends the 32-column row.
                                txt += GetLeftStr(txt1, leftLen - text.GetStringLen(), detailFontSize) + text;
                            }
                        }
                        else
                        {
                            txt += GetRightStr(text, leftLen, detailFontSize);
                        }

                        row = new PrintRow();
                        row.AddCell(txt).SetFontSize(detailFontSize);
                        result.Add(row);
                        txt = string.Empty;

                        // The count row is right-aligned across 32 or 40 columns, chosen by
                        // DefaultShowType alone and not by the paper type.
                        txt = GetRightStr(model.Count.ToString("g0"), DefaultShowType == 1 ? 32 : 40, detailFontSize);

                        row = new PrintRow();
                        row.AddCell(txt).SetFontSize(detailFontSize);
                        result.Add(row);
                    }
                    else
                    {
                        text = string.Empty;
                        txt = string.Empty;
                        model = listDishSale[i];
                        if (model.IsReturn)
                        {
                            text += "（退）";
                        }
                        else if (model.IsGift)
                        {
                            text += "（赠）";
                        }
                        // The count is folded into the name in brackets. The narrow width here is
                        // 30 rather than the 32 of the hidden-amount branch.
                        var txt1 = model.Name + "[" + model.Count.ToString("g0") + "]";
                        int leftLen = DefaultShowType == 1 ? 30 : DeviceConfig.Default.ShiftExchangePrintPaperType == 1 ? 30 : 40;
                        if (i == 0)
                        {
                            if (string.IsNullOrWhiteSpace(text))
                            {
                                txt += GetLeftStr(txt1, leftLen, detailFontSize);
                            }
                            else
                            {
                                // As above, the name is shortened by the marker's measured length
                                // so that name plus marker fill leftLen.
                                txt += GetLeftStr(txt1, leftLen - text.GetStringLen(), detailFontSize) + text;
                            }
                        }
                        else
                        {
                            txt += GetRightStr(text, leftLen, detailFontSize);
                        }

                        row = new PrintRow();
                        row.AddCell(txt).SetFontSize(detailFontSize);
                        result.Add(row);
                        txt = string.Empty;
                        // The amount row uses the same 8 + 12 + 12 or 12 + 14 + 14 split as the
                        // category rows. DishOrgSaleAmount is printed before DishSaleAmount.
                        txt = GetLeftStr(" ", DefaultShowType == 1 ? 8 : 12, detailFontSize);
                        txt += GetRightStr(model.DishOrgSaleAmount.ToString("g0"), DefaultShowType == 1 ? 12 : 14, detailFontSize);
                        txt += GetRightStr(model.DishSaleAmount.ToString("g0"), DefaultShowType == 1 ? 12 : 14, detailFontSize);
                        row = new PrintRow();
                        row.AddCell(txt).SetFontSize(detailFontSize);
                        result.Add(row);
                    }
                }
            }
            else
            {
                for (int i = 0; i < listDishSale.Count; i++)
                {
                    if (hideAmount)
                    {
                        text = string.Empty;
                        txt = string.Empty;
                        model = listDishSale[i];
                        if (model.IsReturn)
                        {
                            text += "（退）";
                        }
                        else if (model.IsGift)
                        {
                            text += "（赠）";
                        }
                        // One-line layout with amounts hidden: a 24- or 32-column name part plus
                        // an 8-column count gives 32 or 40.
                        int leftLen = DefaultShowType == 1 ? 24 : DeviceConfig.Default.ShiftExchangePrintPaperType == 1 ? 24 : 32;
                        if (i == 0)
                        {
                            if (string.IsNullOrWhiteSpace(text))
                            {
                                txt += GetLeftStr(model.Name, leftLen, detailFontSize);
                            }
                            else
                            {
                                txt += GetLeftStr(model.Name, leftLen - text.GetStringLen(), detailFontSize) + text;
                            }
                        }
                        else
                        {
                            txt += GetRightStr(text, leftLen);
                        }

                        txt += GetRightStr(model.Count.ToString("g0"), 8, detailFontSize);

                        row = new PrintRow();
                        row.AddCell(txt).SetFontSize(detailFontSize);
                        result.Add(row);
                    }
                    else
                    {
                        text = string.Empty;
                        txt = string.Empty;
                        model = listDishSale[i];
                        if (model.IsReturn)
                        {
                            text += "（退）";
                        }
                        else if (model.IsGift)
                        {
                            text += "（赠）";
                        }
                        // One-line full layout: the name part is 10 or 18 columns, followed by a
                        // 4-wide centred count and two 9-wide amounts. That gives 10 + 4 + 9 + 9 =
                        // 32 or 18 + 4 + 9 + 9 = 40.
                        int leftLen = DefaultShowType == 1 ? 10 : DeviceConfig.Default.ShiftExchangePrintPaperType == 1 ? 10 : 18;
                        if (i == 0)
                        {
                            if (string.IsNullOrWhiteSpace(text))
                            {
                                txt += GetLeftStr(model.Name, leftLen, detailFontSize);
                            }
                            else
                            {
                                txt += GetLeftStr(model.Name, leftLen - text.GetStringLen(), detailFontSize) + text;
                            }
                        }
                        else
                        {
                            txt += GetRightStr(text, leftLen, detailFontSize);
                        }

                        txt += GetCenterStr(model.Count.ToString("g0"), 4, detailFontSize);
                        txt += GetRightStr(model.DishOrgSaleAmount.ToString("g0"), 9, detailFontSize);
                        txt += GetRightStr(model.DishSaleAmount.ToString("g0"), 9, detailFontSize);

                        row = new PrintRow();
                        row.AddCell(txt).SetFontSize(detailFontSize);
                        result.Add(row);
                    }
                }
            }
            return result;
        }
        #endregion

        #region 客流统计

        /// <summary>
        /// 客流统计表头内容
        /// </summary>
        /// <returns></returns>
        public PrintRow GetTimeFramePassengerFlowPrintItemText()
        {
            // The hour column is 4 wide and the order and people columns are 8 each. The money
            // column takes the rest: 4 + 8 + 8 + 12 = 32 for type 1, or 20 wide for a total of 40
            // for type 2.
            var row = new PrintRow();
            var text = string.Empty;
            text += GetLeftStr("小时", 4);
            text += GetRightStr("单数", 8);
            text += GetRightStr("人数", 8);
            if (DefaultShowType == 1)
            {
                text += GetRightStr("营业金额", 12);
            }
            else if (DefaultShowType == 2)
            {
                text += GetRightStr("营业金额", 20);
            }

            row.AddCell(text);
            return row;
        }
        /// <summary>
        /// 客流统计
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public PrintRow GetTimeFramePassengerFlowPrintItem(TimeFramePassengerFlowViewModel model)
        {
            // Each hour row uses the header's widths. The hour prints with its plain ToString, the
            // order count as is, the people count through NumFormat and the money through
            // DecimalFormat.
            var row = new PrintRow();
            var text = string.Empty;
            text += GetLeftStr(model.TimeSpan.ToString(), 4);
            text += GetRightStr(model.OrderCount.ToString(), 8);
            text += GetRightStr(model.PeopleNum.NumFormat(), 8);
            if (DefaultShowType == 1)
            {
                text += GetRightStr(model.TradeMoney.DecimalFormat(), 12);
            }
            else if (DefaultShowType == 2)
            {
                text += GetRightStr(model.TradeMoney.DecimalFormat(), 20);
            }

            row.AddCell(text);
            return row;
        }
        #endregion

        #region 订台统计

        /// <summary>
        /// 订台统计表头内容
        /// </summary>
        /// <returns></returns>
        public PrintRow GetBookStatisticsPrintItemText()
        {
            // The salesman column is 6 wide and the table count is 6. The two money columns are 12
            // each for type 1 (36 in all) and 16 each for type 2 (44 in all).
            var row = new PrintRow();
            var text = string.Empty;
            text += GetLeftStr("业务员", 6);
            if (DefaultShowType == 1)
            {
                text += GetRightStr("收银金额", 12);
            }
            else if (DefaultShowType == 2)
            {
                text += GetRightStr("收银金额", 16);
            }
            if (DefaultShowType == 1)
            {
                text += GetRightStr("赠送金额", 12);
            }
            else if (DefaultShowType == 2)
            {
                text += GetRightStr("赠送金额", 16);
            }
            text += GetRightStr("桌数", 6);

            row.AddCell(text);
            return row;
        }
        /// <summary>
        /// 订台统计
        /// </summary>
        /// <returns></returns>
        public PrintRow GetBookStatisticsPrintItem(BookStatisticsViewModel model)
        {
            // Values fill the header's columns in the same order and widths, with both amounts
            // formatted through DecimalFormat.
            var row = new PrintRow();
            var text = string.Empty;
            text += GetLeftStr(model.SalesMan, 6);
            if (DefaultShowType == 1)
            {
                text += GetRightStr(model.OrderAmount.DecimalFormat(), 12);
            }
            else if (DefaultShowType == 2)
            {
                text += GetRightStr(model.OrderAmount.DecimalFormat(), 16);
            }
            if (DefaultShowType == 1)
            {
                text += GetRightStr(model.PresentMoney.DecimalFormat(), 12);
            }
            else if (DefaultShowType == 2)
            {
                text += GetRightStr(model.PresentMoney.DecimalFormat(), 16);
            }
            // TableNum is cast to decimal before NumFormat is applied.
            text += GetRightStr(((decimal)model.TableNum).NumFormat(), 6);

            row.AddCell(text);
            return row;
        }
        #endregion

        #region 菜品销售统计

        /// <summary>
        /// 菜品销售统计表头内容
        /// </summary>
        /// <returns></returns>
        public PrintRow GetDirectDishesStatisticsPrintItemText()
        {
            // Type 1 splits 32 columns as 6 + 8 + 6 + 6 + 6. Type 2 gives each of the five columns
            // 8, for a total of 40.
            var row = new PrintRow();
            var text = string.Empty;
            if (DefaultShowType == 1)
            {
                text += GetLeftStr("仓库", 6);
                text += GetRightStr("物料", 8);
                text += GetRightStr("期初", 6);
                text += GetRightStr("销售", 6);
                text += GetRightStr("结存", 6);
            }
            else if (DefaultShowType == 2)
            {
                text += GetLeftStr("仓库", 8);
                text += GetRightStr("物料", 8);
                text += GetRightStr("期初", 8);
                text += GetRightStr("销售", 8);
                text += GetRightStr("结存", 8);
            }
            row.AddCell(text);
            return row;
        }
        /// <summary>
        /// 菜品销售统计
        /// </summary>
        /// <returns></returns>
        public PrintRow GetDirectDishesStatisticsPrintItem(DirectDishesStatisticsViewMode model)
        {
            // The material name is right-aligned like its header label. Opening, sold and
            // remaining quantities are formatted through DecimalFormat.
            var row = new PrintRow();
            var text = string.Empty;
            if (DefaultShowType == 1)
            {
                text += GetLeftStr(model.WarehouseName, 6);
                text += GetRightStr(model.MaterialName, 8);
                text += GetRightStr(model.BeginningNum.DecimalFormat(), 6);
                text += GetRightStr(model.SellMaterialNum.DecimalFormat(), 6);
                text += GetRightStr(model.ResidueNum.DecimalFormat(), 6);
            }
            else if (DefaultShowType == 2)
            {
                text += GetLeftStr(model.WarehouseName, 8);
                text += GetRightStr(model.MaterialName, 8);
                text += GetRightStr(model.BeginningNum.DecimalFormat(), 8);
                text += GetRightStr(model.SellMaterialNum.DecimalFormat(), 8);
                text += GetRightStr(model.ResidueNum.DecimalFormat(), 8);
            }

            row.AddCell(text);
            return row;
        }
        #endregion

        #region 订台信息打印
        /// <summary>
        /// The reservation header spans two rows. The first has table, customer name and phone (10
        /// or 18, then 10 and 12, for 32 or 40 in all). The second has deposit and booking type (12
        /// + 20 = 32).
        /// </summary>
        public List<PrintRow> GetBookItemText()
        {
            var result = new List<PrintRow>();
            var row = new PrintRow();
            var text = string.Empty;
            if (DefaultShowType == 1)
            {
                text += GetLeftStr("餐台", 10);
            }
            else if (DefaultShowType == 2)
            {
                text += GetLeftStr("餐台", 18);
            }
            text += GetCenterStr("客户姓名", 10);
            text += GetCenterStr("手机", 12);
            row.AddCell(text);
            result.Add(row);

            row = new PrintRow();
            text = string.Empty;
            text += GetLeftStr("订金", 12);
            text += GetLeftStr("预订类型", 20);
            row.AddCell(text);
            result.Add(row);
            return result;
        }

        /// <summary>
        /// Produces two rows per reservation in the header's widths. The header centres the name
        /// and phone labels, while the values here are left-aligned in the same 10- and 12-wide
        /// columns.
        /// </summary>
        public List<PrintRow> GetBookItem(ReservationOrder item)
        {
            var result = new List<PrintRow>();
            var row = new PrintRow();
            var text = string.Empty;
            if (DefaultShowType == 1)
            {
                text += GetLeftStr(item.TableName, 10);
            }
            else if (DefaultShowType == 2)
            {
                text += GetLeftStr(item.TableName, 18);
            }
            text += GetLeftStr(item.CustomerName, 10);
            text += GetLeftStr(item.CustomerPhone, 12);
            row.AddCell(text);
            result.Add(row);

            row = new PrintRow();
            text = string.Empty;
            // The deposit is formatted through DecimalFormat and sits under the 订金 label on the
            // second row.
            text += GetLeftStr(item.Deposit.DecimalFormat(), 12);
            // Only an OffLine source prints as an in-store booking. Every other source type prints as
            // an online booking.
            text += GetLeftStr(item.BookOrderType == OnlineOrderSourceType.OffLine ? "店内预订" : "线上预订", 20);
            row.AddCell(text);
            result.Add(row);
            return result;
        }
        #endregion

        #region 餐台开台时间打印

        /// <summary>
        /// The first row has the table (10 or 18 wide) and the serial number (22 wide), totalling
        /// 32 or 40. The second row holds the start-time label.
        /// </summary>
        public List<PrintRow> GetTableTimerItemText()
        {
            var result = new List<PrintRow>();
            var row = new PrintRow();
            var text = string.Empty;
            if (DefaultShowType == 1)
            {
                text += GetLeftStr("餐台", 10);
            }
            else if (DefaultShowType == 2)
            {
                text += GetLeftStr("餐台", 18);
            }
            text += GetLeftStr("流水号", 22);
            row.AddCell(text);
            result.Add(row);

            row = new PrintRow();
            text = string.Empty;
            text += GetLeftStr("开始时间", 20);
            row.AddCell(text);
            result.Add(row);
            return result;
        }

        /// <summary>
        /// Produces the two rows that match the header: table and serial number first, then the
        /// start time.
        /// </summary>
        public List<PrintRow> GetTableTimerItem(TableTimerPrintModel item)
        {
            var result = new List<PrintRow>();
            var row = new PrintRow();
            var text = string.Empty;
            if (DefaultShowType == 1)
            {
                text += GetLeftStr(item.TableName, 10);
            }
            else if (DefaultShowType == 2)
            {
                text += GetLeftStr(item.TableName, 18);
            }
            // The serial number is centred in its 22-wide column.
            text += GetCenterStr(item.SerialNum.ToString(), 22);
            row.AddCell(text);
            result.Add(row);

            row = new PrintRow();
            text = string.Empty;
            // The date pattern always yields 19 characters, which fits the 20-wide column.
            text += GetLeftStr(item.BeginTime.ToString("yyyy-MM-dd HH:mm:ss"), 20);
            row.AddCell(text);
            result.Add(row);

            return result;
        }
        #endregion
    }
}
