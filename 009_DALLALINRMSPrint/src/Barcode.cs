/*
 * Renders a string as a CODE_128 barcode image through ZXing, and recognises two kinds of order
 * barcode by their first letter and length; Equals compares instances by their stored value.
 */
using System;
using System.Drawing;
using ZXing;
using DALLALIN.RMS.Infrastructure;


namespace DALLALIN.RMS.Print
{
    public class Barcode { 
        private string _barcode = string.Empty;
        public string BarCodeValue
        {
            get
            {
                return _barcode;
            }
        }

        public static Image GetBarcodeImage(int height, int width,string barcode)
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.CODE_128;
            // Width and height go straight into the ZXing encoding options, so the image is
            // produced at the size the caller asks for.
            writer.Options = new ZXing.Common.EncodingOptions { Width = width, Height = height };


            //创建位图对象并写入图片
            return writer.Write(barcode);
        }

        /// <summary>
        /// 是否是美团外卖的条码
        /// </summary>
        public static bool IsMeiTuanBarCode(string barcodeValue)
        {
            if (string.IsNullOrEmpty(barcodeValue))
            {
                return false;
            }
            // Example: "M20240001" has 9 characters and starts with "M", so it is accepted; any
            // 13-character value is rejected, whatever letter it starts with.
            return barcodeValue.StartsWith("M") && barcodeValue.Length <= 12;
        }

        /// <summary>
        /// 是否是饿了么的条码
        /// </summary>
        public static bool IsElemeBarCode(string barcodeValue)
        {
            if (string.IsNullOrEmpty(barcodeValue))
            {
                return false;
            }
            return barcodeValue.StartsWith("E") && barcodeValue.Length <= 12;
        }

        public override bool Equals(object obj) 
        {
            Barcode compare = obj as Barcode;
            if (compare == null) {
                return false;
            }
            // An empty or whitespace value on the other side always makes the result false, so two
            // instances that both hold an empty value are never equal.
            if (string.IsNullOrWhiteSpace(compare.BarCodeValue)) {
                return false; 
            }
            return this.BarCodeValue.Equals(compare.BarCodeValue);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
