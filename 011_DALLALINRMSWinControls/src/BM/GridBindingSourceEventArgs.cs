/*
 * Event data holding a string flag that names a binding source; the flag can still be set after
 * construction.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    public class GridBindingSourceEventArgs : EventArgs
    {
        public string BindSourceFlag { get; set; }

        public GridBindingSourceEventArgs(string bindSourceFlag)
        {
            this.BindSourceFlag = bindSourceFlag;
        }
    }
}
