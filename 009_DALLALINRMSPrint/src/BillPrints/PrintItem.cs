/*
 * Shared print model pieces: EHeaderOrBottomPrintMode chooses which pages a bill's header or
 * bottom area prints on, and EBorderLineType switches an underline under a value on or off.
 * PrintItem holds one printed cell's text, size, font, color and alignment, plus the Value
 * delegate that turns a source object into its printed text.
 */
using System;
using System.Drawing;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Print.BillPrints
{
    /// <summary>
    /// No member is 0, so an unset mode matches none of them, and BillPrinter neither prints that
    /// area nor reserves its height.
    /// </summary>
    public enum EHeaderOrBottomPrintMode
    { 
        /// <summary>
        /// 仅打印首页
        /// </summary>
        OnlyFirstPage = 1, 
        /// <summary>
        /// 仅打印尾页
        /// </summary>
        OnlyEndPage =2,
        /// <summary>
        /// 首尾页都打印
        /// </summary>
        AllPage =3
    }

    //打印用数据模型，关键是要存储数据
    //目前我们公司只有单据是打印在出纸页面上而已，故适当的定制化设计能使复杂的问题简单化
    //单据打印相关

    #region 打印用数据对象模型

    public enum EBorderLineType
    { 
        /// <summary>
        /// 不打印线
        /// </summary>
        None = 0,
        /// <summary>
        /// 打印下划线
        /// </summary>
        UnderLine =1
    }
    
    /// <summary>
    /// 基础打印类模型
    /// </summary>
    [Serializable]
    public class PrintItem
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public int Width { get; set; }
         
        public int Height { set; get; }
        public Font Font { get; set; }
        public Color Color { get; set; }

        public ContentAlignment TextAlign { set; get; }
        /// <summary>
        /// Value receives a detail row or an area's Source object and returns the text to draw.
        /// </summary>
        private Func<object, string> _value;
        public Func<object, string> Value
        {
            set { _value = value; }
            get { return _value; }
        }

        /// <summary>
        /// Defaults: 12-point 宋体 font, black, top-left alignment, 20 high and 100 wide.
        /// </summary>
        public PrintItem()
        {
            Color = Color.Black;
            Font = new Font("宋体", 12f);
            TextAlign = ContentAlignment.TopLeft;
            Height = 20;
            Width = 100;
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Items are equal when their Names match ignoring case; a null Name equals only another
        /// null Name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is PrintItem))
            {
                return false;
            }

            return string.Equals(this.Name, ((PrintItem) obj).Name, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (this.Name == null ? "" : this.Name).GetHashCode();
        }
    }

    #endregion
}
