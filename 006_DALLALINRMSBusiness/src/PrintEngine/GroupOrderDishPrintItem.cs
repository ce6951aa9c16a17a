/*
 * Builds the group heading line printed among ordered dishes. The constructor works out how many
 * bytes fit on one line for this item's font, then sets Value to the group name filled out with
 * '-', optionally followed by the group amount. Because Value is set here, the data-source lookup
 * is skipped when the line is built.
 */
using System;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class GroupOrderDishPrintItem : BasePrintItem
    {
        public override string ItemKey => "GroupOrderDish";

        public GroupOrderDishPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, OrderDish orderDish, GroupOrderDish group, PrintPage page) : base(printFormatDetailInfo)
        {

            this.PrintPage = page;

            int maxWidth = PrtUnitl.GetByteLengthByPageWidth((PageWidthType)this.PrintPage.PrintFormatMaster.PageWidthType);
            // Writes the page width back into the shared format detail, so anything else holding
            // that detail sees it too.
            printFormatDetailInfo.ByteWidth = maxWidth;

            #region 根据字体宽度，修改行分隔符的宽度
            int printFormatDetailInfoByteWidth = maxWidth;

            decimal fontSize = printFormatDetailInfo.FontSize;
            // Positive sizes are scaled against 9. Size 3 maps to 18, so a 48-byte line becomes 48
            // × 9/18 = 24; an unlisted size such as 12 gives 48 × 9/12 = 36.
            if (fontSize > 0)
            {
                decimal baseFontSize = 9;
                switch (fontSize)
                {
                    case 1:
                    case 2:
                    case 5:
                        baseFontSize = 9;
                        break;
                    case 3:
                    case 4:
                        baseFontSize = 18;
                        break;
                    case 6:
                    case 7:
                        baseFontSize = 27;
                        break;
                    case 20:
                        baseFontSize = 36;
                        break;
                    default:
                        baseFontSize = fontSize;
                        break;
                }

                printFormatDetailInfoByteWidth = (int)((decimal)printFormatDetailInfoByteWidth * (9m / baseFontSize));
            }
            else
            {
                // Zero or negative sizes are read as a FontSizeType by absolute value. Doubled,
                // tripled or quadrupled widths divide the byte count by integer division, and the
                // other listed members leave it unchanged.
                switch ((FontSizeType)(int)Math.Abs(fontSize))
                {
                    case FontSizeType.Normal:
                    case FontSizeType.ThreeHeight:
                    case FontSizeType.DoubleHeightWidth:
                        break;
                    case FontSizeType.DoubleHeight:
                    case FontSizeType.DoubleWidth:
                        printFormatDetailInfoByteWidth /= 2;
                        break;
                    case FontSizeType.ThreeWidth:
                    case FontSizeType.ThreeHeightWidth:
                        printFormatDetailInfoByteWidth /= 3;
                        break;
                    case FontSizeType.FourHeightWidth:
                        printFormatDetailInfoByteWidth /= 4;
                        break;
                }
            }
            #endregion

            // When GroupLineWay is neither ShowAmount nor ShowLine, Value stays unset, and a later
            // read falls back to the data-source lookup under "GroupOrderDish".
            if (group.GroupLineWay == PrtGroupLineType.ShowAmount)
            {
                if (group.Money >= 0)
                {
                    // Reserves room for the amount plus two. An amount of 12.5 formats as "12.50",
                    // giving padLength 7 and leaving 41 of 48 bytes for the dashed name.
                    int padLength = group.Money.ToString("f2").Length + 2;
                    printFormatDetailInfoByteWidth -= padLength;
                    Value = StringExpand.PadBSide(group.Name, printFormatDetailInfoByteWidth, '-') + (group.Money >= 0 ? StringExpand.PadBRight(group.Money.ToString("f2"), padLength, ' ') : "");
                }
                else
                {
                    // A negative amount is not printed, so the dashed name takes the full width.
                    Value = StringExpand.PadBSide(group.Name, printFormatDetailInfoByteWidth, '-');
                }
            }
            else if (group.GroupLineWay == PrtGroupLineType.ShowLine)
            {
                Value = StringExpand.PadBSide(group.Name, printFormatDetailInfoByteWidth, '-');
            }
        }
    }
}
