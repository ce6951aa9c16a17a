/*
 * Describes one grid column: its data member name, header, width, alignment, editing and
 * visibility flags, and an optional function that supplies each cell's value. Subclasses add
 * settings for their own kind of column and override ColumnType, which the base reports as Text.
 * The constructors chain down to the parameterless one, so its defaults are set first and the
 * longer overloads then overwrite only the fields they take. CreateColumn builds a subclass by
 * name from a BMGridColumnType value, so every enum member passed to it needs a class named
 * BMGrid<member>Column in this namespace.
 */
using System;

using FlexCell;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BMGridColumn
    {
        public bool IsDishNumColumn { get; set; }
        /// <summary>
        /// 列是否默认隐藏
        /// </summary>
        public bool IsHideDefault { get; set; }

        /// <summary>
        /// 列是否永久隐藏
        /// </summary>
        public bool IsHideForever { get; set; }

        /// <summary>
        /// 列最大长度
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// 单元格列名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 列头名
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// 列宽
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 单元格从数据，（如果为Null 则从Rows行数据相应的列取数据）
        /// </summary>
        public Func<object, object> Data { get; set; }

        public bool IsAutoMerge { get; set; }

        public string FormatString { get; set; }

        /// <summary>
        /// Subclasses override this to report their kind; a plain BMGridColumn reports Text, the
        /// same value as BMGridTextColumn.
        /// </summary>
        public virtual BMGridColumnType ColumnType
        {
            get
            {
                return BMGridColumnType.Text;
            }
        }

        /// <summary>
        /// 默认的单元格对齐格式
        /// </summary>
        public AlignmentEnum DefaultAlignMent { get; set; }

        /// <summary>
        /// 只读列
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// 键盘可操作 此属性
        /// </summary>
        public bool TabStop { get; set; }

        /// <summary>
        /// 列可见
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// 是否根据列值 自动调整宽度
        /// </summary>
        public bool IsAutoFit { get; set; }

        /// <summary>
        /// 表格添加列时携带的数据
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BMGridColumn()
        {
            // Defaults: width 100, no merging, centred, reachable by keyboard, visible, no
            // auto-fit and read-only. MaxLength is Int16.MaxValue, which is 32767.
            this.Width = 100;
            this.IsAutoMerge = false;
            this.DefaultAlignMent = AlignmentEnum.CenterCenter;
            this.TabStop = true;
            this.MaxLength = Int16.MaxValue;
            this.IsVisible = true;
            this.IsAutoFit = false;
            this.IsReadOnly = true;

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BMGridColumn(string dataMember, string headerText)
            : this()
        {
            // This runs after the parameterless constructor, so the name and header are set on top
            // of its defaults.
            this.Name = dataMember;
            this.HeaderText = headerText;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isAutoMerge">自动合并</param>
        public BMGridColumn(string dataMember, string headerText, bool isAutoMerge)
            : this(dataMember, headerText)
        {
            // This is chained through (dataMember, headerText), so Name and HeaderText are already
            // set before this flag is assigned.
            this.IsAutoMerge = isAutoMerge;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BMGridColumn(string dataMember, string headerText, Func<object, object> data)
            : this(dataMember, headerText)
        {
            this.Data = data;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isAutoMerge">自动合并</param>
        public BMGridColumn(string dataMember, string headerText, Func<object, object> data, bool isAutoMerge)
            : this(dataMember, headerText, data)
        {
            // This is chained through the (dataMember, headerText, data) overload, so Name,
            // HeaderText and Data are set before this flag.
            this.IsAutoMerge = isAutoMerge;
        }

        /// <summary>
        /// 创建BMGrid列
        /// </summary>
        public static BMGridColumn CreateColumn(BMGridColumnType type,string dataMember, string headerText, Func<object, object> data)
        {
            // Builds the type name from the namespace and the enum member's name, so Combox gives
            // DALLALIN.RMS.WinControls.BM.BMGridComboxColumn, then creates it with its public
            // parameterless constructor so the subclass keeps its own defaults. Type.GetType
            // without an assembly name looks only in the calling assembly and mscorlib, so the
            // subclass must live in this assembly.
            BMGridColumn column = Activator.CreateInstance(Type.GetType(string.Format("{0}.BMGrid{1}Column", typeof(BMGridColumn).Namespace, type.ToString()))) as BMGridColumn;

            // Thrown when the created object is not a BMGridColumn.
            if (null == column)
            {
                throw new Exception("找不到类型为:" + type.ToString() + "列对象");
            }

            // Only the name, header and data function are set here; every other setting keeps the
            // default from the subclass constructor.
            column.Name = dataMember;

            column.HeaderText = headerText;

            column.Data = data;

            return column;
        }
    }
}
