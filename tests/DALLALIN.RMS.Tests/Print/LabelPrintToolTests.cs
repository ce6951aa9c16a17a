using System.Text;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Print.Tool;
using Xunit;

namespace DALLALIN.RMS.Tests.Print
{
    // LabelPrintTool: a label template filled from a data object is drawn and sent as a TSPL BITMAP.
    public class LabelPrintToolTests
    {
        [Fact]
        public async Task LabelTemplateBecomesTsplBitmap()
        {
            var tool = new LabelPrintTool();
            tool.SetPaperType(PrinterPaperType.Paper40x30);
            var ticket = new LabelTicket();
            ticket.Rows.Add(new LabelTicketRow { RowType = LabelTicketRowType.Value, DataNameList = "DishName", Width = 300, Height = 40, Style = new LabelTicketStyle { FontSize = 24 } });
            ticket.Rows.Add(new LabelTicketRow { RowType = LabelTicketRowType.Value, DataNameList = "Remark", Y = 40, Width = 300, Height = 40, Style = new LabelTicketStyle { FontSize = 24 } });

            var data = tool.GetPrintData(ticket, new { DishName = "可乐", Remark = "" });
            var commands = await tool.PrintDataToByte(data, 0);

            // 40x30 mm at 203 dpi is 319x239 dots, 40 bytes a row
            var nl = Environment.NewLine;
            Assert.Equal("SIZE 40 mm,30 mm" + nl + "GAP 3 mm,0 mm" + nl + "CLS" + nl + "DERECTION 0" + nl + "REFERENCE 0 mm,0 mm" + nl
                + "SET TEAR ON" + nl + "BITMAP 0,0,40,239,0,", Encoding.ASCII.GetString(commands[0]));
            Assert.Equal(40 * 239, commands[1].Length);
            // the dish name is drawn (dark dots are 0 bits), the empty remark row is dropped
            Assert.Contains(commands[1], b => b != 0xFF);
            Assert.Single(((DALLALIN.RMS.Print.PrintModel.LabelPrintData)data).PrintRows);
            Assert.Equal("PRINT 1", Encoding.ASCII.GetString(commands[3]));
        }
    }
}
