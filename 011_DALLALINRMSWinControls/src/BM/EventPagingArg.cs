/*
 * Event data that carries a page index fixed at construction. PageIndex has no setter, so handlers
 * can only read it.
 */
using System;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 分页事件参数
    /// </summary>
    public class EventPagingArg : EventArgs
    {
        private int _intPageIndex;
        public EventPagingArg(int PageIndex )
        {
            this._intPageIndex = PageIndex;
          
        }


        public  int PageIndex 
        {
            get { return this._intPageIndex; }
        }
    }
}
