/*
 * Holds one printable cell of a print grid: its text, image, barcode or QR code content, its
 * alignment, its colour and its reserved width. The Fs setter converts a font size or a signed
 * mode code into a matching pair of Fs and Fst, so the setter keeps the two consistent. Txt, the
 * preview and GetCellTextBn all read Fs, Fst and Bn. An empty Txt is filled with spaces sized from
 * Bn and Fs, so a blank cell still takes up its width.
 */
using System;
using System.Drawing;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Print.PrintEngine
{
    [Serializable]
    public class PCell
    {
        private string _text = string.Empty;

        /// <summary>
        /// 单元格内容
        /// </summary>
        public string Txt
        {
            get
            {
                // An empty cell is padded once with spaces, and the result is stored back into
                // _text. Larger fonts get fewer spaces: with Bn 10 and Fs 18, the count is 10 * (9
                // / 18) = 5. Fs never returns zero or less, so the division is safe.
                if (string.IsNullOrEmpty(_text))
                {
                    //计算空格占位
                    int count = (int)(Bn * (9.0m / Fs));

                    _text = _text.PadBRight(count, ' ');
                }
                return _text;
            }
            set
            {
                _text = value;
            }
        }
        /// <summary>
        /// 单元格类型
        /// </summary>
        public PCellType CellType { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public string Img { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// Read-only alias of Barcode; the preview checks Barcode for blanks but encodes this
        /// value.
        /// </summary>
        public string BarcodeValue
        {
            get
            {
                return Barcode;
            }
        }
        public string QRCode { get; set; }
        /// <summary>
        /// 对齐方式
        /// </summary>
        public TextAlign Hl { get; set; }
        /// <summary>
        /// 字体大小,默认是9
        /// </summary>
        public decimal Fs
        {
            get
            {
                if (_fontSize <= 0)
                {
                    return 9;
                }
                return _fontSize;

            }

            // Assigning Fs also sets Fst, so set Fst directly only after Fs, or the setter
            // overwrites it.
            set
            {
                _fontSize = value;
                //设置字体大小
                if (_fontSize > 0)
                {
                    // The sizes 18, 28 and 36 select the matching width mode. The sizes 10, 12 and
                    // 16 keep their own size in Normal mode.
                    if (_fontSize == 18m)
                    {
                        Fst = FontSizeType.DoubleWidth;
                        _fontSize = 18m;
                    }
                    else if (_fontSize == 28m)
                    {
                        Fst = FontSizeType.ThreeWidth;
                        _fontSize = 28m;
                    }
                    else if (_fontSize == 36m)
                    {
                        Fst = FontSizeType.FourHeightWidth;
                        _fontSize = 36m;
                    }
                    else if (_fontSize == 10m
                        || _fontSize == 12m
                        || _fontSize == 16m)
                    {
                        Fst = FontSizeType.Normal;
                    }
                    else
                    {
                        // Any other positive value is read as a mode code. Width modes get their
                        // fixed size (DoubleWidth becomes 18). Height or height-width modes fall
                        // back to size 9. Unknown codes become Normal at 9.
                        Fst = (FontSizeType)Math.Abs(_fontSize);
                        if (Fst == FontSizeType.DoubleWidth)
                        {
                            _fontSize = 18m;
                        }
                        else if (Fst == FontSizeType.ThreeWidth)
                        {
                            _fontSize = 28m;
                        }
                        else if (Fst == FontSizeType.FourHeightWidth)
                        {
                            _fontSize = 36m;
                        }
                        else if (Fst == FontSizeType.DoubleHeight
                            || Fst == FontSizeType.DoubleHeightWidth
                            || Fst == FontSizeType.ThreeHeight
                            || Fst == FontSizeType.ThreeHeightWidth)
                        {
                            _fontSize = 9m;
                        }
                        else {
                            Fst = FontSizeType.Normal;
                            _fontSize = 9m;
                        }
                    }
                }
                else
                {
                    // Zero or negative input is also read as a mode code by its absolute value.
                    // Unlike the positive branch, an unmatched code keeps whatever Fst the cast
                    // produced, and the size is set to 9.
                    Fst = (FontSizeType)Math.Abs(_fontSize);
                    if (Fst == FontSizeType.DoubleWidth)
                    {
                        _fontSize = 18m;
                    }
                    else if (Fst == FontSizeType.ThreeWidth)
                    {
                        _fontSize = 28m;
                    }
                    else if (Fst == FontSizeType.FourHeightWidth)
                    {
                        _fontSize = 36m;
                    }
                    else
                    {
                        _fontSize = 9;
                    }
                }


            }
        }

        decimal _fontSize = 9;

        public FontSizeType Fst { get; set; }
        private PrtFontColor _fontColor;

        public PrtFontColor Fc
        {
            get { return _fontColor; }
            set { _fontColor = value; }
        }


        /// <summary>
        /// Only Black and Red are mapped; any other colour value draws as black.
        /// </summary>
        public Color GetFontColor()
        {
            Color color = Color.Black;
            switch (_fontColor)
            {
                case PrtFontColor.Black:
                    color = Color.Black;
                    break;
                case PrtFontColor.Red:
                    color = Color.Red;
                    break;
                default:
                    break;
            }
            return color;
        }
        /// <summary>
        /// 占用宽度
        /// </summary>
        public int Bn { get; set; }
        /// <summary>
        /// 条码占用宽度
        /// </summary>
        public int Iw { get; set; }

        /// <summary>
        /// Returns the printed width of the text, scaling the string's BLength by the width
        /// multiplier for the mode; only mode codes 3, 4, 6, 7 and 20 widen it.
        /// </summary>
        public int GetCellTextBn()
        {
            // Reads the backing field, not Txt, so the space padding counts only after Txt has
            // been read once. Example: a text with BLength 4 in DoubleWidth gives 8.
            int iCount = _text.BLength();
            switch (Fst)
            {
                case FontSizeType.DoubleWidth:
                case FontSizeType.DoubleHeightWidth:
                    iCount *= 2;
                    break;
                case FontSizeType.ThreeWidth:
                case FontSizeType.ThreeHeightWidth:
                    iCount *= 3;
                    break;
                case FontSizeType.FourHeightWidth:
                    iCount *= 4;
                    break;
                case FontSizeType.Normal:
                case FontSizeType.DoubleHeight:
                case FontSizeType.ThreeHeight:
                default:
                    break;
            }
            return iCount;
        }
    }
}
