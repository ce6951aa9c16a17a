/*
 * Prints one data object through an installed printer driver, handing each page of a PrintDocument
 * to a caller-supplied drawing callback. The callback reports whether more remains. The document
 * goes on to further pages only when the instance was built to allow more than one.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Print;

namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// 驱动打印：通过系统打印机驱动输出，每页内容由printPerPage画出
    /// </summary>
    public class DriverPrint<T> : IPrintDriver<T> where T : class
    {
        /// <summary>
        /// 画一页，参数为画布、页高、数据、字体；返回true表示还有内容未画完
        /// </summary>
        private Func<Graphics, float, T, string, bool> _printPerPage;
        private bool _isNeedPrintMorePage;
        private string _fontName;

        public DriverPrint(Func<Graphics, float, T, string, bool> printPerPage, bool isNeedPrintMorePage, string fontName)
        {
            _printPerPage = printPerPage;
            _isNeedPrintMorePage = isNeedPrintMorePage;
            _fontName = fontName;
        }

        public ActionMessage Print(string printerName, T lstPrt, string fontName)
        {
            if (!string.IsNullOrWhiteSpace(fontName))
            {
                // A non-blank font name replaces the stored one and stays in effect for later
                // calls on this instance.
                _fontName = fontName;
            }
            try
            {
                using (PrintDocument document = new PrintDocument())
                {
                    document.PrinterSettings.PrinterName = printerName;
                    if (!document.PrinterSettings.IsValid)
                    {
                        return new ActionMessage(false, string.Format("找不到打印机：{0}", printerName));
                    }
                    // StandardPrintController prints without showing a progress dialog.
                    document.PrintController = new StandardPrintController();
                    document.PrintPage += (sender, e) =>
                    {
                        // The same lstPrt goes to every page, so the callback itself must track
                        // how far it has drawn. PageBounds height is in hundredths of an inch.
                        bool hasMore = _printPerPage(e.Graphics, e.PageBounds.Height, lstPrt, _fontName);
                        // 不需要多页时只打第一页
                        e.HasMorePages = hasMore && _isNeedPrintMorePage;
                    };
                    document.Print();
                }
                return new ActionMessage(true);
            }
            catch (Exception ex)
            {
                LogUtil.Error(string.Format("驱动打印失败：{0}", printerName), ex);
                return new ActionMessage(false, ex.Message);
            }
        }
    }
}
