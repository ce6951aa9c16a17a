using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace DALLALIN.RMS.Tests.WinControls
{
    // Runs window code on an STA thread, as a WinForms program does, and passes on its exception.
    internal static class Sta
    {
        public static void Run(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        // A left mouse press on a control, as the user's click raises it.
        public static void Press(Control control)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
        }

        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
        }
    }
}
