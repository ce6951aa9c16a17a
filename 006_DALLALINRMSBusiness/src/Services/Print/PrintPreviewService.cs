/*
 * Builds a preview image for stored print content: it unpacks LZ4-compressed JSON, deserializes it
 * as label or general print data by ticket type, renders a bitmap for the cached printer's paper
 * type, and returns it as a Base64 data URI.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print.Tool;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.Print
{
    /// <summary>
    ///     打印预览
    /// </summary>
    public class PrintPreviewService
    {
        /// <summary>
        /// 打印预览
        /// </summary>
        /// <param name="content"></param>
        /// <param name="printerId"></param>
        /// <param name="printTicketType"></param>
        /// <returns></returns>
        public static async Task<string> GetPrintRecordImageBase64(string content, long printerId, PrintTicketType printTicketType)
        {
            // The content must be LZ4-compressed JSON text.
            var aaa=CompressUtil.UnCompressStrByLZ4(content);
            string imgbase64 = "";
            // Values from 500 to 599 select label printing; any other value, e.g. 100, selects
            // general printing.
            int printType = (int)printTicketType;
            BaseTool printTool = null;
            BasePrintData printData = null;
            //打印内容转换
            if (printType >= 500 && printType < 600)
            {
                printTool = new LabelPrintTool();
                printData = JsonConvert.DeserializeObject<LabelPrintData>(aaa);
            }
            else
            {
                printTool = new PrintTool();
                printData = JsonConvert.DeserializeObject<PrintData>(aaa);
            }
            // If no cached printer matches this id, the paper type is never set and the tool's
            // default applies.
            var b = DataCache.Instance.PrinterInfos.FirstOrDefault(x => x.PrinterId == printerId);
            if (b != null)
            {
                printTool.SetPaperType((PrinterPaperType)(b.PaperType));
            }
            // The bitmap and the stream are disposed when the method returns.
            using var bitmap = await printTool.PrintDataToBitmap(printData, 1);
            using MemoryStream memoryStream = new MemoryStream();
            bitmap.Save(memoryStream, bitmap.RawFormat);
            // ToArray copies the whole stream contents, whatever the stream's current position.
            byte[] imageBytes = memoryStream.ToArray();

            // 转换为 Base64 字符串
            imgbase64 = "data:image/png;base64," + Convert.ToBase64String(imageBytes);
            return imgbase64;
        }
    }
}
