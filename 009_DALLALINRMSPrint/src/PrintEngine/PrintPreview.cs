/*
 * Draws an on-screen imitation of a printout for a list of PGrid objects inside a WinForms panel.
 * ShowPreview removes the panel's old children and adds a scrollable content panel. It then
 * attaches a Paint handler that walks grids, rows and cells on every repaint. Text is drawn with
 * GDI+, images come from a caller-supplied or static loader, and barcodes and QR codes are
 * generated on the fly. The x position advances per cell and y per row. The content panel is sized
 * only on its first paint. A static scroll handler is attached once per panel and passes vertical
 * scroll values back to the panel.
 */
using System;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DALLALIN.RMS.Print.PrintEngine
{
    public class PrintPreview
    {
        /// <summary>
        /// Shared loader used whenever ShowPreview gets no loader of its own; it is set through
        /// SetImageLoad.
        /// </summary>
        internal static Func<string, Image> _imageLoad;
        /// <summary>
        /// 销售模拟打印
        /// </summary>
        public static void ShowPreview(Panel pnlPrtPreview, PGrid printGrid, Func<string, Image> currentImageLoad = null)
        {
            // A null grid yields an empty list, so the panel is still cleared and left blank.
            List<PGrid> listPrtGrid = new List<PGrid>();
            if (printGrid != null)
            {
                listPrtGrid.Add(printGrid);
            }
            ShowPreview(pnlPrtPreview, listPrtGrid, currentImageLoad);
        }
        /// <summary>
        /// 销售模拟打印
        /// </summary>
        public static void ShowPreview(Panel pnlPrtPreview, List<PGrid> listPrtGrid, Func<string, Image> currentImageLoad = null)
        {
            // The old children are disposed and then cleared, so content panels from an earlier
            // preview, and their Paint handlers, do not stay attached.
            foreach (var control in pnlPrtPreview.Controls)
            {
                ((Control)control).Dispose();
            }
            pnlPrtPreview.Controls.Clear();
            pnlPrtPreview.AutoScroll = true;
            Panel contentPnl = new Panel();
            contentPnl.AutoScroll = true;
            pnlPrtPreview.Controls.Add(contentPnl);
            contentPnl.Location = new Point(8, 0);
            // Clicking either panel moves focus to the outer panel, which owns the scroll bars.
            contentPnl.Click += (obj, e) =>
            {
                if (!pnlPrtPreview.Focused)
                {
                    pnlPrtPreview.Focus();
                }
            };
            pnlPrtPreview.Click += (obj, e) =>
            {
                if (!pnlPrtPreview.Focused)
                {
                    pnlPrtPreview.Focus();
                }
            };
            //打印机当前使用的字体大小
            float defaultNormalHeight = PrintCommon.CalculateNormalRowHeight("宋体");
            //计算比例
            float per = ((defaultNormalHeight / 30f));

            // Layout is rebuilt from (0,0) on every repaint. Both fonts are created here and
            // disposed at the end of the handler.
            contentPnl.Paint += (object sender, PaintEventArgs e) =>
            {
                float x = 0;
                float y = 0;
                float itemHeight = 24;
                float maxWidth = 0;

                System.Drawing.Font font = new System.Drawing.Font("宋体", pnlPrtPreview.Font.Size);
                float defaultFz = font.Size;

                System.Drawing.Font defaultFont = new System.Drawing.Font("宋体", pnlPrtPreview.Font.Size);

                System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(pnlPrtPreview.ForeColor);
                System.Drawing.Graphics g = e.Graphics;


                listPrtGrid.ForEach((printGrid) =>
                {
                    printGrid.Rl.ForEach(row =>
                    {
                        x = 0;
                        // Each row starts 30 high. Text cells can only raise this height, but
                        // image, barcode and QR cells assign it directly, replacing the height
                        // reached so far in the row.
                        itemHeight = 30;
                        //行内内容
                        row.Cl.ForEach(cell =>
                        {
                            switch (cell.CellType)
                            {
                                case PCellType.Text:
                                    // Black maps to the panel's ForeColor, so default text follows
                                    // the panel's colours while red stays red.
                                    brush.Color = cell.GetFontColor();
                                    if (brush.Color == System.Drawing.Color.Black)
                                    {
                                        brush.Color = pnlPrtPreview.ForeColor;
                                    }
                                    // Scales the cell size against the base size 9: Fs 18 with a
                                    // panel font of 12 gives 24. Width modes ignore Fs and use 2,
                                    // 3 or 4 times the panel font size. Height-only modes keep Fs,
                                    // which the setter has reset to 9.
                                    float fz = (float)cell.Fs * (pnlPrtPreview.Font.Size / 9);
                                    if (cell.Fst == FontSizeType.DoubleWidth
                                        || cell.Fst == FontSizeType.DoubleHeightWidth)
                                    {
                                        fz = defaultFz * 2;
                                    }
                                    else if (cell.Fst == FontSizeType.ThreeWidth
                                        || cell.Fst == FontSizeType.ThreeHeightWidth)
                                    {
                                        fz = defaultFz * 3;
                                    }
                                    else if (cell.Fst == FontSizeType.FourHeightWidth)
                                    {
                                        fz = defaultFz * 4;
                                    }
                                    // The font from the previous text cell is disposed before the
                                    // next one is created, so at most one cell font is alive at a
                                    // time.
                                    if (font != null)
                                    {
                                        font.Dispose();
                                        font = null;
                                    }
                                    font = new System.Drawing.Font("宋体", fz.ToFloat());
                                    try
                                    {
                                        g.DrawString(cell.Txt, font, brush, x, y);
                                        // Spaces are measured as 'A', so padding spaces advance x
                                        // by a full glyph width like printed columns. If drawing
                                        // or measuring throws, the error is logged and x is not
                                        // advanced for that cell.
                                        SizeF size = g.MeasureString(cell.Txt.Replace(' ', 'A'), font);

                                        itemHeight = Math.Max(itemHeight, size.Height);
                                        x += size.Width;
                                        maxWidth = Math.Max(x, maxWidth);
                                    }
                                    catch (Exception ex)
                                    {
                                        LogUtil.Error("模拟打印错误", ex);
                                    }
                                    break;
                                case PCellType.Image:
                                    // Blank image names are skipped. Otherwise a per-call loader
                                    // takes priority over the static ImageLoad, and a null result
                                    // draws nothing and reserves no width.
                                    if (!string.IsNullOrWhiteSpace(cell.Img))
                                    {
                                        Image image = null;
                                        if (currentImageLoad == null)
                                        {
                                            image = ImageLoad(cell.Img);
                                        }
                                        else
                                        {
                                            image = currentImageLoad(cell.Img);
                                        }
                                        if (image != null)
                                        {
                                            // The reserved width is the width of Bn 'A' characters
                                            // in the default font. The image is offset only when
                                            // that width is larger than the image, and only for
                                            // Right or Center alignment. Example: reserved 100,
                                            // image 60, Center gives tx 20. Left alignment keeps
                                            // tx at 0.
                                            string strBarCodeSpace = "".PadLeft(cell.Bn,'A');
                                            SizeF size = g.MeasureString(strBarCodeSpace, defaultFont);
                                            itemHeight = image.Height;
                                            float tx = 0;
                                            if (size.Width > image.Width)
                                            {
                                                if (cell.Hl == TextAlign.Right)
                                                {
                                                    tx = size.Width - image.Width;
                                                }
                                                else if (cell.Hl == TextAlign.Center)
                                                {
                                                    tx = (size.Width - image.Width) / 2;
                                                }
                                            }
                                            g.DrawImage(image, new PointF(x + tx, y));
                                            x += size.Width;
                                            maxWidth = Math.Max(x, maxWidth);
                                        }
                                    }

                                    break;
                                case PCellType.BarCode:
                                    try
                                    {
                                        if (!string.IsNullOrWhiteSpace(cell.Barcode))
                                        {
                                            // The generated barcode bitmap is disposed by the
                                            // using block right after drawing. The row height is
                                            // then fixed at 70, and x advances by the Bn width.
                                            using (Image image = Barcode.GetBarcodeImage(60, 160, cell.BarcodeValue))
                                            {
                                                if (image != null)
                                                {
                                                    string strBarCodeSpace = "".PadLeft(cell.Bn, 'A');
                                                    SizeF size = g.MeasureString(strBarCodeSpace, defaultFont);

                                                    float tx = 0;
                                                    if (size.Width > image.Width)
                                                    {
                                                        if (cell.Hl == TextAlign.Right)
                                                        {
                                                            tx = size.Width - image.Width;
                                                        }
                                                        else if (cell.Hl == TextAlign.Center)
                                                        {
                                                            tx = (size.Width - image.Width) / 2;
                                                        }
                                                    }
                                                    g.DrawImage(image, new PointF(x + tx, y));
                                                    itemHeight = 70;
                                                    x += size.Width;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogUtil.Error("条码打印失败！", ex);
                                    }
                                    break;
                                case PCellType.QRCode:
                                    try
                                    {
                                        if (!string.IsNullOrWhiteSpace(cell.QRCode))
                                        {
                                            // The Bn width is used for alignment, and the Iw width
                                            // sets the side of the square QR bitmap. The row
                                            // height becomes that side plus a 5-pixel margin.
                                            string strSpace = "".PadLeft(cell.Bn, 'A');
                                            SizeF sizeSpace = g.MeasureString(strSpace, defaultFont);
                                            strSpace = "".PadLeft(cell.Iw, 'A');
                                            SizeF sizeImg = g.MeasureString(strSpace, defaultFont);
                                            int imageMargin = 5;
                                            using (Bitmap image = QRCode.GetQRCodeImage((int)sizeImg.Width, (int)sizeImg.Width, cell.QRCode))
                                            {
                                                if (image != null)
                                                {
                                                    float tx = 0;
                                                    if (sizeSpace.Width > image.Width)
                                                    {
                                                        if (cell.Hl == TextAlign.Right)
                                                        {
                                                            tx = sizeSpace.Width - image.Width;
                                                        }
                                                        else if (cell.Hl == TextAlign.Center)
                                                        {
                                                            tx = (sizeSpace.Width - image.Width) / 2;
                                                        }
                                                    }
                                                    g.DrawImage(image, new PointF(tx, y));
                                                    itemHeight = image.Width + imageMargin;
                                                    x += tx + sizeImg.Width;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogUtil.Error("二维码打印失败！", ex);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        });

                        // Each row then adds spacing for any row size above 30, scaled by per: Rs
                        // 50 with per 0.5 adds 10.
                        y += (itemHeight);
                        y += (((row.Rs - 30) * per).ToInt());
                    });

                });
                // Tag marks that the size has been set, so the content panel is sized from the
                // first layout only and later repaints do not resize it. The width comes from
                // maxWidth and the height from the final y plus 1.
                if (contentPnl.Tag == null)
                {
                    contentPnl.Size = new Size((int)maxWidth, (y + 1.0f).ToInt());
                    contentPnl.Tag = "true";
                }

                if (font != null)
                {
                    font.Dispose();
                }
                if (defaultFont != null)
                {
                    defaultFont.Dispose();
                }
            };

            // Removing before adding keeps repeated ShowPreview calls from stacking the same
            // static handler on one panel.
            pnlPrtPreview.Scroll -= ScrollEvent;
            pnlPrtPreview.Scroll += ScrollEvent;
        }

        /// <summary>
        /// Assumes the sender is a Panel. Only vertical scrolls strictly between Minimum and
        /// Maximum are copied to the scroll bar. Endpoint values and horizontal scrolls are left as
        /// they are.
        /// </summary>
        private static void ScrollEvent(object target, ScrollEventArgs ev)
        {
            System.Windows.Forms.Panel scrollPanel = target as System.Windows.Forms.Panel;
            if (ev.ScrollOrientation == ScrollOrientation.VerticalScroll)
            {
                if (ev.NewValue < scrollPanel.VerticalScroll.Maximum && ev.NewValue > scrollPanel.VerticalScroll.Minimum)
                {
                    scrollPanel.VerticalScroll.Value = ev.NewValue;
                }
            }
        }

        /// <summary>
        /// Never returns null. Without a registered loader it returns a function that yields null
        /// for every name, so image cells are skipped.
        /// </summary>
        public static Func<string, Image> ImageLoad
        {
            get
            {
                if (_imageLoad == null)
                {
                    return (str) =>
                    {
                        return null;
                    };
                }
                return _imageLoad;
            }
        }

        /// <summary>
        /// Applies to every preview that passes no loader of its own. Passing null restores the
        /// fallback that returns no images.
        /// </summary>
        public static void SetImageLoad(Func<string, Image> method)
        {
            _imageLoad = method;
        }
    }
}
