// Stand-in for the Microsoft.PointOfService enumerations the OPOS printer uses.
namespace Microsoft.PointOfService
{
    /// <summary>
    /// Each enum keeps one or two library members, with the library's numbers.
    /// </summary>
    public enum ControlState
    {
        Busy = 3
    }

    public enum PowerNotification
    {
        Enabled = 1
    }

    public enum MapMode
    {
        Metric = 4
    }

    public enum PrinterStation
    {
        Receipt = 2
    }

    public enum PrinterTransactionControl
    {
        Transaction = 11,
        Normal = 12
    }

    public enum BarCodeSymbology
    {
        EanJan13 = 104
    }

    public enum BarCodeTextPosition
    {
        Below = -13
    }
}
