/*
 * Builds a QR code bitmap from a string with ZXing's BarcodeWriter. The returned Bitmap is new,
 * and the caller owns and disposes it.
 */
using System.Drawing;
using ZXing;
using ZXing.QrCode;

namespace DALLALIN.RMS.Print
{
    public class QRCode
    {
        /// <summary>
        /// 生成二维码图片，宽高为像素；内容按UTF-8编码，中文不乱码
        /// </summary>
        public static Bitmap GetQRCodeImage(int width, int height, string qrCode)
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE;
            writer.Options = new QrCodeEncodingOptions { Width = width, Height = height, CharacterSet = "UTF-8" };

            return writer.Write(qrCode);
        }
    }
}
