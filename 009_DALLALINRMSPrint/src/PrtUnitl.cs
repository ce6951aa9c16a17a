/*
 * Gathers static printing helpers: fixed entries for the local printer and the local table ticket,
 * both with id 0, the bytes per line for each page width, a lookup of the default system bill
 * format, and a conversion of an order dish record into OrderDish through ObjectCopyUtil.CopyFrom.
 * Every member is static, so all callers share the public fields and any of them can reassign
 * them.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// 打印开发封装类
    /// </summary>
    public class PrtUnitl
    {
        public static string AddDishText = "加菜";
        //本地打印机
        public static int LocalPrinterID = 0;

        public static string LocalPrinterName = "[本地打印机]";

        /// <summary>
        /// Built once when the class is initialised, from the values LocalPrinterID and
        /// LocalPrinterName hold at that moment; later assignments to those fields are not passed
        /// on to this object.
        /// </summary>
        public static DALLALIN.RMS.DTO.DataModel.PosPrinterInfo LocalPrinterModel
            = new DTO.DataModel.PosPrinterInfo() { PrinterId = LocalPrinterID, PrinterName = LocalPrinterName };

        //本地台单
        public static int LocalTableKitchenOfferId = 0;

        public static DALLALIN.RMS.DTO.DataModel.PosKitchenOfferInfo LocalTableKitchenOfferInfo
            = new DTO.DataModel.PosKitchenOfferInfo()
            {
                KitchenOfferId = LocalTableKitchenOfferId,
                OfferName = "[本地台单]",
                PrintBillType = (int)DALLALIN.RMS.DTO.PrtBillType.TableBill,
                StatusCode = (int)DALLALIN.RMS.DTO.EntityStatus.Normal
            };


        /// <summary>
        /// 根据页宽类型获取单行的字节数
        /// </summary>
        /// <param name="pageWidthType">页宽类型</param>
        /// <returns></returns>
        public static int GetByteLengthByPageWidth(DALLALIN.RMS.DTO.PageWidthType pageWidthType)
        {
            // Width58 gives 32, Width76 gives 40 and Width80 gives 48; any other page width falls
            // back to 32.
            int byteCount = 32;
            switch (pageWidthType)
            {
                case DALLALIN.RMS.DTO.PageWidthType.Width58:
                    byteCount = 32;
                    break;
                case DALLALIN.RMS.DTO.PageWidthType.Width76:
                    byteCount = 40;
                    break;
                case DALLALIN.RMS.DTO.PageWidthType.Width80:
                    byteCount = 48;
                    break;
            }
            return byteCount;
        }


        ///获取默认单据样式
        public static long GetBillFormatDefaulId(List<DALLALIN.RMS.DTO.DataModel.PosPrintFormatMasterInfo> list, DALLALIN.RMS.DTO.PrtBillType prtBillType)
        {
            // Tag bills are matched on page width 7 and every other bill type on Width58. In both
            // cases only system formats of the requested bill type qualify, and the first such
            // entry in the list wins.
            if (prtBillType == DALLALIN.RMS.DTO.PrtBillType.TagBill)
            {
                var posPrintFormatMasterInfo = list.Find(o => o.IsSystem == (int)DALLALIN.RMS.DTO.LogicType.Yes &&
     o.PageWidthType == 7 && o.BillTypeNo == (int)prtBillType);
                if (posPrintFormatMasterInfo != null)
                {

                    return posPrintFormatMasterInfo.PrintFormatMasterId;
                }
            }
            else
            {
                var posPrintFormatMasterInfo = list.Find(o => o.IsSystem == (int)DALLALIN.RMS.DTO.LogicType.Yes &&
                 o.PageWidthType == (int)DALLALIN.RMS.DTO.PageWidthType.Width58
                     && o.BillTypeNo == (int)prtBillType);

                if (posPrintFormatMasterInfo != null)
                {

                    return posPrintFormatMasterInfo.PrintFormatMasterId;
                }
            }

            // 0 is returned when nothing matches; a null list throws at Find.
            return 0;
        }

        /// <summary>
        /// 转化为菜品类型 
        /// </summary>
        /// <returns></returns>
        public static DALLALIN.RMS.DTO.OrderDish ConvertToOrderDish(DALLALIN.RMS.DTO.DataModel.OrderDishInfo orderDishInfo)
        {
            return DALLALIN.RMS.BusinessLogicCommon.ObjectCopyUtil.CopyFrom<DALLALIN.RMS.DTO.DataModel.OrderDishInfo, DALLALIN.RMS.DTO.OrderDish>(orderDishInfo);
        }
    }
}
