/*
 * Extends PrintPreviewControl so that scrolling past the top or bottom of the shown pages turns to
 * the previous or next row of pages. The constructor looks up private members of the base class by
 * name through reflection. The scroll handlers use them to read the scroll position and virtual
 * size, and to move the view with the private no-invalidate setter. Wheel scrolling goes through
 * SetScrollPosition and scroll bar line commands through WndProc. Both change StartPage by
 * Columns, bounded below by 0 and above by TotalPage, which the caller must set.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BMPrintPreviewControl : PrintPreviewControl
    {
        /// <summary>
        /// Handles to private base-class members, found once in the constructor and used by every
        /// scroll and getter method.
        /// </summary>
        private FieldInfo _positionField;
        private FieldInfo _virtualSize;
        private MethodInfo _setPositionNoInvalidateMethod;
        private FieldInfo _pageInfo;

        /// <summary>
        /// Toggles between 1 and 2 on every wheel event, whatever the direction. Edge paging is
        /// only checked when it is 2, so only every second wheel event can turn a page.
        /// </summary>
        private int skipPage = 1;


        public BMPrintPreviewControl()
        {
            var myType = typeof(PrintPreviewControl);

            _positionField = myType.GetField("position", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.ExactBinding);
            _setPositionNoInvalidateMethod = myType.GetMethod("SetPositionNoInvalidate", 
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.ExactBinding);

            _virtualSize = myType.GetField("virtualSize", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.ExactBinding);
            _pageInfo = myType.GetField("pageInfo", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.ExactBinding);
        }

        public int TotalPage { get; set; }

        private static readonly object EventPageNext = new object();
        private static readonly object EventPagePrev = new object();

        public event EventHandler OnPageNext
        {
            add { Events.AddHandler(EventPageNext, value); }
            remove { Events.RemoveHandler(EventPageNext, value); }
        }

        public event EventHandler OnPagePrev
        {
            add { Events.AddHandler(EventPagePrev, value); }
            remove { Events.RemoveHandler(EventPagePrev, value); }
        }


        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!SystemInformation.MouseWheelPresent)
            {
                return;
            }

            int scrollAmount;
            // The division is integer before conversion. With delta 120, scroll delta 120, 3 lines
            // and zoom 1.0 it gives 1*3*12*1 = 36 pixels, and a partial notch gives 0.
            float num = Math.Abs(e.Delta) / SystemInformation.MouseWheelScrollDelta;
            num *= SystemInformation.MouseWheelScrollLines;
            num *= 12f;
            num *= (float)Zoom;

            if (e.Delta < 0)
            {
                scrollAmount = (int)num;
            }
            else
            {
                scrollAmount = -(int)num;
            }

            SetScrollPosition(scrollAmount);

            base.OnMouseWheel(e);
        }

        private void SetScrollPosition(int scrollAmount)
        {
            var position = (Point) _positionField.GetValue(this);

            if (position.Y + scrollAmount < 0)
            {
                if (skipPage == 2)
                {
                    if (StartPage > 0)
                    {
                        // Paging back lands near the bottom of the previous row. The virtual
                        // height minus the control height is added to the near-zero current Y.
                        var height = Math.Max(Height, ((Size)_virtualSize.GetValue(this)).Height );

                        StartPage = Math.Max(0, StartPage - Columns);
                        scrollAmount = height - Height;
                    }

                    // Reset to 0 so the increment below leaves it at 1.
                    skipPage = 0;                 
                }

                skipPage += 1;
            }
            else
            {
                if (skipPage == 2)
                {
                    var height = Math.Max(Height, ((Size)_virtualSize.GetValue(this)).Height);

                    // Example with TotalPage 5 and Columns 2: StartPage 2 moves to 4. At 4 the
                    // check 6 < 5 fails, so the view stays.
                    if (position.Y + scrollAmount + Height > height && StartPage + Columns < TotalPage)
                    {
                        StartPage += Columns;

                        // Cancels the current offset so the new row is shown from its top.
                        scrollAmount = -position.Y;
                    }

                    skipPage = 0;
                }

                skipPage += 1;
            }

            _setPositionNoInvalidateMethod.Invoke(this, new object[] { new Point(position.X, position.Y + scrollAmount) });
        }


        protected override void WndProc(ref Message m)
        {
            const int WM_VSCROLL = 0x0115;

            if (m.Msg == WM_VSCROLL)
            {
                // The low word is the scroll request code; 0 is line up and 1 is line down.
                var wParam = (int)m.WParam & 0xFFFF;

                // Let the base handler do the real scrolling
                base.WndProc(ref m);

                // Now add the paging logic
                var position = (Point)_positionField.GetValue(this);

                // If there is no position we want to scroll to the previous page
                if (wParam == 0 && position.Y - 5 < 0)
                {
                    // Does nothing on the first row. Otherwise it shows the previous row scrolled
                    // to its bottom.
                    if (StartPage > 0)
                    {
                        var height = Math.Max(Height, ((Size)_virtualSize.GetValue(this)).Height);

                        StartPage = Math.Max(0, StartPage - Columns);
                        _setPositionNoInvalidateMethod.Invoke(this, new object[] { new Point(position.X, height - Height)});
                    }
                }

                // If we hit the bottom, move to the next page
                if (wParam == 1)
                {
                    var height = Math.Max(Height, ((Size)_virtualSize.GetValue(this)).Height);

                    // A 5-pixel margin: a line-down that leaves less than 5 pixels to the bottom
                    // counts as reaching it. It uses the same TotalPage bound as the wheel path.
                    if (position.Y + 5 + Height > height && StartPage + Columns < TotalPage)
                    {
                        StartPage += Columns;
                        _setPositionNoInvalidateMethod.Invoke(this, new object[] { new Point(position.X, 0) });
                    }
                }
                
                // Returning here keeps the message from reaching the base handler a second time.
                return;
            }

            base.WndProc(ref m);
        }

        public Point GetPosition()
        {
            return (Point) _positionField.GetValue(this);
        }

        /// <summary>
        /// Same bound the scroll code uses: the virtual height, never less than the control height.
        /// </summary>
        public int GetMaxHeight()
        {
            return Math.Max(Height, ((Size)_virtualSize.GetValue(this)).Height);
        }

        /// <summary>
        /// Exposes the base class's private page info array, read through reflection.
        /// </summary>
        public PreviewPageInfo[] GetPreviewPages()
        {
            return (PreviewPageInfo[]) _pageInfo.GetValue(this);
        }

    }

}
