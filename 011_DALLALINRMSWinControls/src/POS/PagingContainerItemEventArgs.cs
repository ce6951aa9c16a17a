/*
 * Arguments for an event about one item of a paging container, carrying the item's control and a
 * settable mouse position on it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页容器内容项事件参数
    /// </summary>
    public class PagingContainerItemEventArgs : EventArgs
    {
        /// <summary>
        /// 内容项控件
        /// </summary>
        public Control ItemControl { get; private set; }

        /// <summary>
        /// 内容项绑定的数据（控件的Tag）
        /// </summary>
        public object ItemData
        {
            // Read from the control's Tag on each call, and null when no control was given.
            get { return ItemControl == null ? null : ItemControl.Tag; }
        }

        /// <summary>
        /// 鼠标在内容项上的位置
        /// </summary>
        public Point Local { get; set; }

        public PagingContainerItemEventArgs(Control itemControl)
        {
            this.ItemControl = itemControl;
        }
    }
}
