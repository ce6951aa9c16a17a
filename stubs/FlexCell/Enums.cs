// Replacement for the FlexCell grid control (Grid2000 FlexCell): its enumerations, with the values the callers use.
namespace FlexCell
{
    public enum AlignmentEnum
    {
        LeftCenter,
        CenterCenter,
        RightCenter
    }

    public enum CellTypeEnum
    {
        TextBox,
        ComboList,
        CheckBox,
        Button,
        Hyperlink,
        DateBox,
        TimeBox,
        DateTimeBox
    }

    public enum SelectionModeEnum
    {
        Free,
        ByRow,
        ByColumn,
        ByCell
    }

    public enum ResizeEnum
    {
        None,
        Columns
    }

    public enum BorderStyleEnum
    {
        None,
        FixedSingle
    }

    public enum SortIndicatorEnum
    {
        None,
        Ascending,
        Descending
    }

    public enum SortEnum
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// How the date editor shows a date.
    /// </summary>
    public enum DateFormatEnum
    {
        mmdd
    }

    /// <summary>
    /// How the time editor shows a time.
    /// </summary>
    public enum TimeFormatEnum
    {
        hh_mm
    }

    public enum EdgeEnum
    {
        All
    }

    public enum LineStyleEnum
    {
        None,
        Thin
    }

    /// <summary>
    /// What a report title is aligned to: the printable part of the page.
    /// </summary>
    public enum AlignToEnum
    {
        Printout
    }

    public enum MaskEnum
    {
        None,
        Number
    }

    public enum SearchModeEnum
    {
        IncrementalStartWith
    }
}
