using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print.PrintEngine;

namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// Prints finished grids on the printers of this POS: the receipt printer and the tag printer
    /// set in its DeviceConfig, or a printer given directly. Kitchen bills that the kitchen stations
    /// hand back for local printing arrive as serialized grids.
    /// </summary>
    public class LocalPrint
    {
        private static readonly LocalPrint instance = new LocalPrint();

        public static LocalPrint Instance
        {
            get { return instance; }
        }

        private LocalPrint()
        {
        }

        /// <summary>
        /// Prints the grid on the given printer.
        /// </summary>
        public ActionMessage Print(PGrid grid, PosPrinterInfo printer, byte copies = 1, bool isNeedPrintMorePage = true)
        {
            if (grid == null)
            {
                return new ActionMessage(false, "没有打印内容");
            }
            ActionMessage result = PrintCommon.Print(grid, printer, copies, isNeedPrintMorePage);
            if (!result.Success)
            {
                LogUtil.Warn("本地打印失败：" + result.Message);
            }
            return result;
        }

        /// <summary>
        /// Prints a POS bill on the printer of the device config (the local default config when
        /// none is given): tag bills on the tag printer, all others on the receipt printer, as
        /// many copies as the config sets for that bill type.
        /// </summary>
        public ActionMessage PrintPOS(PGrid grid, PrtBillType billType, DeviceConfig config)
        {
            DeviceConfig deviceConfig = config ?? DeviceConfig.Default;
            if (deviceConfig == null)
            {
                return new ActionMessage(false, "找不到POS的打印相关配置");
            }
            PosPrinterInfo printer = billType == PrtBillType.TagBill ? deviceConfig.TagPrinter : deviceConfig.Printer;
            if (printer == null)
            {
                LogUtil.Warn("未配置本机打印机，单据不打印：" + billType);
                return new ActionMessage(false, "未配置本机打印机");
            }
            return Print(grid, printer, GetCopies(billType, deviceConfig));
        }

        public ActionMessage PrintPOS(PGrid grid, int billType, DeviceConfig config)
        {
            return PrintPOS(grid, (PrtBillType)billType, config);
        }

        /// <summary>
        /// Prints the kitchen bills returned for local printing on the receipt printer of the
        /// device config; each item holds one serialized grid.
        /// </summary>
        public void PrintLocalKitBill(List<LocalPrintReturnResult> printResults, DeviceConfig config)
        {
            if (printResults == null || printResults.Count == 0)
            {
                return;
            }
            DeviceConfig deviceConfig = config ?? DeviceConfig.Default;
            PosPrinterInfo printer = deviceConfig?.Printer;
            if (printer == null)
            {
                LogUtil.Warn("未配置本机打印机，厨单不在本机打印");
                return;
            }
            foreach (LocalPrintReturnResult item in printResults)
            {
                if (item == null || string.IsNullOrWhiteSpace(item.PrintContent))
                {
                    continue;
                }
                try
                {
                    PGrid grid = SerializerUtil.DeserializeWithJSON<PGrid>(item.PrintContent);
                    if (grid != null && grid.Rl.Count > 0)
                    {
                        Print(grid, printer);
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("厨单本地打印异常：" + item.Type, ex);
                }
            }
        }

        /// <summary>
        /// A short page for checking that a printer is reachable and prints.
        /// </summary>
        public PGrid GetTestPrintGrid()
        {
            PGrid grid = new PGrid();
            AddTextRow(grid, "打印测试", 18.0m, (int)TextAlign.Center);
            AddTextRow(grid, "--------------------------------", 9.0m, (int)TextAlign.Left);
            AddTextRow(grid, "打印机连接正常", 9.0m, (int)TextAlign.Left);
            AddTextRow(grid, "打印时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 9.0m, (int)TextAlign.Left);
            return grid;
        }

        private static void AddTextRow(PGrid grid, string text, decimal fontSize, int align)
        {
            PRow row = new PRow();
            row.AddCell(text, fontSize, PrtFontColor.Black, 32, align);
            grid.Rl.Add(row);
        }

        private static byte GetCopies(PrtBillType billType, DeviceConfig config)
        {
            int copies;
            switch (billType)
            {
                case PrtBillType.CashBill:
                    copies = config.CashPrintNum;
                    break;
                case PrtBillType.SendBill:
                    copies = config.SendBillPrintNum;
                    break;
                case PrtBillType.ReadyPayBill:
                    copies = config.ReadyPayPrintNum;
                    break;
                case PrtBillType.TableBill:
                    copies = config.TableBillPrintNum;
                    break;
                case PrtBillType.TagBill:
                    copies = config.TagBillPrintNum;
                    break;
                default:
                    copies = 1;
                    break;
            }
            return (byte)Math.Max(0, Math.Min(copies, byte.MaxValue));
        }
    }
}
