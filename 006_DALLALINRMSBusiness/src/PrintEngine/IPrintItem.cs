using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 打印项抽象类。定义公用属性和行为
    /// </summary>
    public interface IPrintItem : ICloneable
    {
        /// <summary>
        /// 集合类，在表格中有效
        /// </summary>
        List<IPrintItem> Cells { get; set; }

        /// <summary>
        /// 打印项值
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// 打印内容对象
        /// </summary>
        PrintPage PrintPage { get; set; }
        /// <summary>
        /// 得到对象统一唯一标识
        /// </summary>
        string ItemKey { get; }

        /// <summary>
        /// 打印格式项对象 
        /// </summary>
        PosPrintFormatDetailInfo PrintFormatDetailInfo { get; set; }

        /// <summary>
        /// 检测是否为空
        /// </summary>
        bool IsEmpty { get; }
    }
}
