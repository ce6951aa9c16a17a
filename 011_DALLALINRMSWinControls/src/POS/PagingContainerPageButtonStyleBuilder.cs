using System;
using System.ComponentModel;
using System.Globalization;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页按钮样式在属性窗口中展开编辑
    /// </summary>
    public class PagingContainerPageButtonStyleBuilder : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            PageBtnStyle style = value as PageBtnStyle;
            if (destinationType == typeof(string) && style != null)
            {
                // The collapsed row shows the button type and where the buttons sit.
                return string.Format("{0}, {1}", style.PageBtnType, style.PageBtnAlignment);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
