/*
 * Describes one piece of text to print and how it looks: the text, its alignment, colour, bytes
 * per line (32 unless set) and a font size held both as a point value and as a FontSizeType.
 * SetFontSize is the one member that derives both font values from a single number and keeps them
 * paired. The plain property setters change each value on its own.
 */
using System;

namespace DALLALIN.RMS.Print
{
    public class PrintCell
    {
        /// <summary>
        /// 字体大小
        /// </summary>
        private DALLALIN.RMS.DTO.FontSizeType fontSizeType = DALLALIN.RMS.DTO.FontSizeType.Normal;
        private DALLALIN.RMS.DTO.TextAlign align;
        private PrtColor _fontColor;

        /// <summary>
        /// Setting this directly leaves FontSize unchanged; call SetFontSize when the two must
        /// agree.
        /// </summary>
        public DALLALIN.RMS.DTO.FontSizeType FontSizeType
        {
            get { return fontSizeType; }
            set { fontSizeType = value; }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        public float FontSize { get; set; }
        /// <summary>
        /// 打印内容文字
        /// </summary>
        private string _text = string.Empty;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// 打印对齐方式
        /// </summary>
        public DALLALIN.RMS.DTO.TextAlign Align
        {
            get { return align; }
            set { align = value; }
        }

        /// <summary>
        /// 一行的个数
        /// </summary>
        private int byteOfNum = 32;

        public int ByteOfNum
        {
            get { return byteOfNum; }
            set { byteOfNum = value; }
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        public PrtColor FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                _fontColor = value;
            }
        }


        /// <summary>
        /// Point sizes 18, 28 and 36 pick DoubleWidth, ThreeWidth and FourHeightWidth, and 10, 12
        /// and 16 keep their size with Normal. Any other number is read as a FontSizeType code, and
        /// the type then sets the size: 18, 28 or 36 for those three types, otherwise 9.
        /// </summary>
        public void SetFontSize(decimal fontSize)
        {
            FontSize = (float)fontSize;
            // Zero and negative input skip the point-size table and go straight to the code path
            // in the else branch.
            if (FontSize > 0)
            {
                if (FontSize == 18)
                {
                    FontSizeType = DALLALIN.RMS.DTO.FontSizeType.DoubleWidth;
                    FontSize = 18;
                }
                else if (FontSize == 28)
                {
                    FontSizeType = DALLALIN.RMS.DTO.FontSizeType.ThreeWidth;
                    FontSize = 28;
                }
                else if (FontSize == 36)
                {
                    FontSizeType = DALLALIN.RMS.DTO.FontSizeType.FourHeightWidth;
                    FontSize = 36;
                }
                else if (FontSize == 10 || FontSize == 12 || FontSize == 16)
                {
                    FontSizeType = DALLALIN.RMS.DTO.FontSizeType.Normal;
                }
                else
                {
                    // The int cast drops the fraction, so 14.5 becomes code 14. Unless 14 is the
                    // value of one of the named types tested next, the cell ends up Normal at size
                    // 9.
                    FontSizeType = (DALLALIN.RMS.DTO.FontSizeType)(int)(Math.Abs(FontSize));
                    if (FontSizeType == DALLALIN.RMS.DTO.FontSizeType.DoubleWidth)
                    {
                        FontSize = 18;
                    }
                    else if (FontSizeType == DALLALIN.RMS.DTO.FontSizeType.ThreeWidth)
                    {
                        FontSize = 28;
                    }
                    else if (FontSizeType == DALLALIN.RMS.DTO.FontSizeType.FourHeightWidth)
                    {
                        FontSize = 36;
                    }
                    else
                    {
                        // The four height-only and height-width types survive this step but still
                        // print at size 9; every other code is reset to Normal.
                        if (FontSizeType != DALLALIN.RMS.DTO.FontSizeType.DoubleHeight && FontSizeType != DALLALIN.RMS.DTO.FontSizeType.DoubleHeightWidth &&
                            FontSizeType != DALLALIN.RMS.DTO.FontSizeType.ThreeHeight && FontSizeType != DALLALIN.RMS.DTO.FontSizeType.ThreeHeightWidth)
                        {
                            FontSizeType = DALLALIN.RMS.DTO.FontSizeType.Normal;
                        }

                        FontSize = 9;
                    }
                }
            }
            else
            {
                // Unlike the positive path, this branch keeps any code, even one with no named
                // member, instead of resetting it to Normal; -2 becomes code 2.
                FontSizeType = (DALLALIN.RMS.DTO.FontSizeType)(int)(Math.Abs(FontSize));

                if (FontSizeType == DALLALIN.RMS.DTO.FontSizeType.DoubleWidth)
                {
                    FontSize = 18;
                }
                else if (FontSizeType == DALLALIN.RMS.DTO.FontSizeType.ThreeWidth)
                {
                    FontSize = 28;
                }
                else if (FontSizeType == DALLALIN.RMS.DTO.FontSizeType.FourHeightWidth)
                {
                    FontSize = 36;

                }
                else
                {
                    FontSize = 9;
                }
            }
        }

    }

  
}
