/*
 * Sends printer management requests, each naming a Printer operation and handing a payload to the
 * inherited PostData. Only saving reshapes its input: it maps a view model onto a BiPrinterInfo
 * before posting, while the other calls post ids directly or wrapped in anonymous objects.
 */
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business.Apis
{
    public class PrinterApi : BaseApi
    {
        /// <summary>
        /// 新增或保存打印机信息
        /// </summary>
        /// <param name="printerVModel">打印机信息</param>
        /// <returns>返回打印机信息</returns>
        public async Task<BiPrinterInfo> SavePrinter(PrinterViewModel printerVModel)
        {
            // Enum settings are cast to their int values. IsDetection is always sent as 1 and
            // IsOpenCashBox as 0, whatever the view model holds. ModifiedBy reads the staff id
            // from ServiceContext.Current, so a current user must be set before calling.
            var model = new BiPrinterInfo
            {
                PrinterId = printerVModel.PrinterId,
                BeepCount = printerVModel.BeepCount,
                BottomBlankCount = printerVModel.BottomBlankCount,
                ConnectType = (int)printerVModel.ConnectType,
                IsDetection = 1,
                IsOpenCashBox = 0,
                NetPrinterIp = printerVModel.NetPrinterIp,
                PaperType = (int)printerVModel.PaperType,
                PrinterBrand = (int)printerVModel.PrinterBrand,
                PrinterName = printerVModel.PrinterName,
                OffsetX = printerVModel.OffsetX,
                OffsetY = printerVModel.OffsetY,
                IsReversePrint = printerVModel.IsReversePrint,
                PrinterStatus = (int)printerVModel.PrinterStatus,
                PrinterType = (int)printerVModel.PrinterType,
                PrintMode = (int)printerVModel.PrintMode,
                StandbyPrinterId = printerVModel.StandbyPrinterId,
                NetMsgPort = printerVModel.NetMsgPort,
                NetTestPort = printerVModel.NetTestPort,
                RetryCount = printerVModel.RetryCount,
                TerminalId = printerVModel.TerminalId,
                DeviceId = printerVModel.DeviceId,
                ModifiedOn = DateTime.Now,
                ModifiedBy = ServiceContext.Current.User.StaffId,
                IsEnable = printerVModel.IsEnable,
            };
            // The mapped model is posted, not the view model, and the BiPrinterInfo that PostData
            // yields is returned.
            return await PostData<BiPrinterInfo>("Printer.SavePrinter", model);
        }

        /// <summary>
        /// 删除打印机
        /// </summary>
        /// <param name="id">打印机id</param>
        public async Task<bool> DeletePrinter(long id)
        {
            // The id is posted as the bare payload, not wrapped in an object.
            return await PostData<bool>("Printer.DeletePrinter", id);
        }


        /// <summary>
        /// 启用打印机
        /// </summary>
        /// <param name="id">打印机id</param>
        /// <param name="enable">1:启用，0:禁用</param>
        public async Task<bool> EnbalePrinter(long id,int enable)
        {
            // Both arguments go in one anonymous object with members id and enable, and the
            // operation name keeps the method's EnbalePrinter spelling.
            return await PostData<bool>("Printer.EnbalePrinter", new { id = id, enable = enable });
        }

        /// <summary>
        /// 关联取餐规则
        /// </summary>
        /// <param name="printerId">打印机id</param>
        /// <param name="ticketOutIds">取餐规则ids</param>
        public async Task<List<BiPrinterTicketOutMapInfo>> RelatedTicketOut(long printerId, List<long> ticketOutIds)
        {
            // Both arguments go in one anonymous object, and the result is the list of
            // printer-to-pickup-rule mapping records.
            return await PostData<List<BiPrinterTicketOutMapInfo>>("Printer.RelatedTicketOut", new { printerId = printerId, ticketOutIds = ticketOutIds });
        }
    }
}
