/*
 * Event arguments carrying a single page index, fixed at construction and exposed read-only
 * through PageIndex.
 */
using System;

namespace DALLALIN.RMS.WinControls
{
    public class EventPagingArg : EventArgs
    {
        private int _intPageIndex;

        public EventPagingArg(int PageIndex)
        {
            this._intPageIndex = PageIndex;
        }

        public int PageIndex
        {
            get
            { return _intPageIndex; }
        }
    }
}
