/*
 * Builds GDI+ shapes for WinForms controls and draws text at explicit glyph positions. An image is
 * scanned row by row into a path of one-pixel-tall rectangles. The rectangles cover every pixel
 * whose colour differs from the top-left pixel. DrawTransparency then makes that path the
 * control's Region, so pixels of the background colour fall outside the control's shape. A
 * Rectangle extension returns a rounded-corner or plain path. DrawDriverString reads the native
 * GDI+ handles out of the managed drawing objects by reflection and passes them, with one position
 * per character, to the flat GDI+ API.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DALLALIN.RMS.Infrastructure
{
    public static class ExtendGDI
    {
        /// <summary>
        /// Flat GDI+ entry points take raw native handles, not managed objects, and positions holds
        /// one point per character of text.
        /// </summary>
        [DllImport("Gdiplus.dll", CharSet = CharSet.Unicode)]
        internal static extern int GdipMeasureDriverString(IntPtr graphics, string text, int length, IntPtr font, [In] PointF[] positions, int flags, IntPtr matrix, ref RectangleF bounds);

        [DllImport("Gdiplus.dll", CharSet = CharSet.Unicode)]
        internal static extern int GdipDrawDriverString(IntPtr graphics, string text, int length, IntPtr font, IntPtr brush, [In] PointF[] positions, int flags, IntPtr matrix);

        /// <summary>
        /// 获取图像的路径
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        static private unsafe GraphicsPath GetGraphicsPath(Image img)
        {
            if (img == null)
                return null;

            GraphicsPath path = new GraphicsPath(FillMode.Alternate); ;
            // The work is done on a copy, so the caller's image is never locked; the copy is
            // disposed once scanning ends.
            Bitmap bmp = new Bitmap(img);

            int width = bmp.Width, height = bmp.Height;
            // Locking as 24bpp gives three bytes per pixel whatever the source format, which is
            // why the pointer steps by 3 per pixel.
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            byte* scan0 = (byte*)data.Scan0.ToPointer();
            // This is the padding at the end of each row, not the full stride. For example, width
            // 5 uses 15 bytes; with Stride 16, one byte is skipped at the end of each row.
            int stride = data.Stride - width * 3;
            // The top-left pixel's three bytes are the background key. Only equality is tested, so
            // the order of the bytes in memory does not matter.
            int R = scan0[0];
            int G = scan0[1];
            int B = scan0[2];
            int startX = -1; //起始横坐标，如果没设置，则为-1

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++, scan0 += 3)
                {
                    if (startX == -1) //起始横坐标未设置，需要设置)
                    {
                        if (scan0[0] != R || scan0[1] != G || scan0[2] != B)  //当前点不透明时，设置该点为起始横坐标
                        {
                            startX = x;
                        }
                    }

                    // A run ends on the first background pixel after it. In a row laid out as
                    // background, fg, fg, background, the run starts at x=1 and ends at x=3,
                    // giving Rectangle(1, y, 2, 1).
                    if (startX > -1 && scan0[0] == R && scan0[1] == G && scan0[2] == B)//当前点透明，且起始横坐标已经被设置，则添加当前行的刚透明完的这部份为1个矩形
                    {
                        path.AddRectangle(new Rectangle(startX, y, x - startX, 1));
                        startX = -1;//重置起始横坐标
                    }


                    // A run still open at the row's end includes the last pixel, hence the +1.
                    // With width 4 and a run from x=2, this gives Rectangle(2, y, 2, 1). Runs
                    // therefore never continue into the next row.
                    if (x == width - 1 && startX > -1) //一行最后一个坐标时，且起始横坐标已经设置，则添加一个矩形（以解决不是所有行开头起始坐标都为0时，显示参差）
                    {
                        path.AddRectangle(new Rectangle(startX, y, x - startX + 1, 1));
                        startX = -1; ;//重置起始横坐标
                    }
                }


                // Skips the row padding so scan0 points at pixel 0 of the next row.
                scan0 += stride;
            }
            bmp.UnlockBits(data);
            bmp.Dispose();
            return path;
        }

        /// <summary>
        /// 设置图片透明点
        /// </summary>
        /// <param name="control"></param>
        /// <param name="img"></param>
        /// <returns></returns>
        static public void DrawTransparency(Control control, Image img)
        {

            // A null image leaves the control's current Region untouched.
            GraphicsPath path = GetGraphicsPath(img);
            if (path == null) return;

            control.Region = new Region(path);
        }


        /// <summary>
        /// 根据矩形以及圆角直径返回path边框
        /// Rectangle to GraphicsPath
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public static GraphicsPath GetGraphicsPath(this Rectangle rc, int r)
        {
            // r is both the width and the height of each corner arc's bounding box, so it acts as
            // the corner diameter. With rc (0,0,100,40) and r 10, each corner is rounded within a
            // 10x10 square.
            if (r > 0)
            {
                int rect_x = rc.X;
                int rect_y = rc.Y;
                int rect_width = rc.Width;
                int rect_height = rc.Height;
                GraphicsPath path = new GraphicsPath();
                // The arcs run clockwise from the top-left corner. Each sweeps 90 degrees, and
                // GDI+ joins consecutive arcs with straight edges.
                path.AddArc(rect_x, rect_y, r, r, 180, 90);
                path.AddArc(rect_x + rect_width - r, rect_y, r, r, 270, 90);
                path.AddArc(rect_x + rect_width - r, rect_y + rect_height - r, r, r, 0, 90);
                path.AddArc(rect_x, rect_y + rect_height - r, r, r, 90, 90);
                // Closing the figure adds the left edge from the last arc back to the first.
                path.CloseFigure();
                return path;
            }
            else
            {
                // A zero or negative r falls back to a plain rectangle.
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(rc);
                return path;
            }

        }

        /// <summary>
        /// 绘制驱动字符串
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="brush"></param>
        /// <param name="positions"></param>
        public static void DrawDriverString(Graphics graphics, string text, Font font, Brush brush, PointF[] positions)
        {
            // Passing a null matrix leaves matrixPtr as IntPtr.Zero in the full overload.
            DrawDriverString(graphics, text, font, brush, positions, null);
        }


        /// <summary>
        /// 绘制驱动字符串
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="brush"></param>
        /// <param name="positions"></param>
        /// <param name="matrix"></param>
        public static void DrawDriverString(Graphics graphics, string text, Font font, Brush brush, PointF[] positions, Matrix matrix)
        {
            if (graphics == null)
                throw new System.ArgumentNullException("graphics");
            if (text == null)
                throw new System.ArgumentNullException("text");
            if (font == null)
                throw new System.ArgumentNullException("font");
            if (brush == null)
                throw new System.ArgumentNullException("brush");
            if (positions == null)
                throw new System.ArgumentNullException("positions");

            // Reads the private native-handle fields of the managed objects, so this depends on
            // those field names existing in the loaded System.Drawing.
            IntPtr graphicsPtr = (IntPtr)typeof(Graphics).GetField("nativeGraphics", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(graphics);
            IntPtr fontPtr = (IntPtr)typeof(Font).GetField("nativeFont", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(font);
            IntPtr brushPtr = (IntPtr)typeof(Brush).GetField("nativeBrush", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(brush);
            IntPtr matrixPtr = IntPtr.Zero;
            if (matrix != null)
                matrixPtr = (IntPtr)typeof(Matrix).GetField("nativeMatrix", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(matrix);

            int flags = 0x0001;
            // text.Length is passed as the character count, so positions is expected to hold at
            // least that many points.
            GdipDrawDriverString(graphicsPtr, text, text.Length, fontPtr, brushPtr, positions, flags, matrixPtr);
        }
    }
}
