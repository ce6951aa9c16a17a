/*
 * Produces a new 24-bit black-and-white copy of a bitmap, pixel by pixel, and leaves the source
 * unchanged.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    /// 图片颜色处理
    /// </summary>
    public class ColorMatrix
    {
        /// <summary>
        /// 黑白处理：灰度低于阈值的点为黑色，其余为白色（透明点按白色处理）
        /// </summary>
        public Bitmap ConvertBlackAndWhite(Bitmap source, int threshold)
        {
            Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < source.Height; y++)
            {
                for (int x = 0; x < source.Width; x++)
                {
                    Color pixel = source.GetPixel(x, y);
                    // The gray level is an integer weighted average. For example, (200,100,50)
                    // gives 124200/1000 = 124, which is black for a threshold of 128. Pixels with
                    // alpha under 128 stay white whatever their gray level.
                    int gray = (pixel.R * 299 + pixel.G * 587 + pixel.B * 114) / 1000;
                    bool black = pixel.A >= 128 && gray < threshold;
                    result.SetPixel(x, y, black ? Color.Black : Color.White);
                }
            }
            return result;
        }
    }
}
