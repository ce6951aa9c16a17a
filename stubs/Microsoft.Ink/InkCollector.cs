// Stand-in for the Tablet PC ink collector (Microsoft.Ink.InkCollector): this system has no pen or ink input,
// so the collector stays empty and never raises Stroke.
namespace Microsoft.Ink
{
    public delegate void InkCollectorStrokeEventHandler(object sender, InkCollectorStrokeEventArgs e);

    public class InkCollectorStrokeEventArgs : EventArgs
    {
    }

    public class InkCollector : IDisposable
    {
        public InkCollector(IntPtr handle)
        {
            Ink = new Ink();
        }

        public bool Enabled { get; set; }

        public bool CollectingInk { get; private set; }

        public Ink Ink { get; private set; }

        public event InkCollectorStrokeEventHandler Stroke;

        public void Dispose()
        {
            Enabled = false;
        }
    }
}
