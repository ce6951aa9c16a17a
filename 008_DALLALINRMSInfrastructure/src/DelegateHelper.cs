/*
 * Delegate signatures for handing a selected item, scale weight readings, log text and serial-port
 * events to handlers.
 */
namespace DALLALIN.RMS.Infrastructure
{
    public delegate void SelectData<T>(T selData);


    public delegate void TOnShowWeight(int stable, int keyvalue, double weight, string sunit, string sflag);//委托

    public delegate void Tlog(string value);//委托
    public delegate void SerialPortEventHandler(object sender, SerialPortEventArgs e);
}
