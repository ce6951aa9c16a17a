/*
 * A Panel that lets the user move and resize controls with the left mouse button. InitMouseEvent
 * hooks the panel's current children, or InitMouseAndContolStyle(Control) hooks one given control,
 * to three shared handlers. While no button is held, MouseMove classifies the pointer against a
 * 5-pixel edge band, setting the current mode and the panel's cursor. MouseDown records the press
 * point, and MouseMove with the left button then moves or resizes the sender according to that
 * mode. MouseLeave resets the mode to None.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.Base
{
    public class MoveControlPanel : Panel
    {
        /// <summary>
        /// Mode set by the last mouse move made with no button held; it decides what a left-button
        /// drag does.
        /// </summary>
        private MoveControlPanel.EMousePointPosition _currentMousePointPosition;
        /// <summary>
        /// Press point in the control's own coordinates; it is not updated during a drag. Moves and
        /// top or left edges shift the control itself, so the pointer keeps the same offset from
        /// the control and every step is measured from this fixed point.
        /// </summary>
        private Point p;
        /// <summary>
        /// Last pointer position used for right and bottom edges; it is updated after each step
        /// because the control's origin stays put, so the pointer's control-relative position keeps
        /// growing.
        /// </summary>
        private Point p1;
        private const int Band = 5;
        private const int MinWidth = 10;
        private const int MinHeight = 10;

        public MoveControlPanel()
        {
        }

        /// <summary>
        /// Only the left button records points, so a right click does not disturb an active drag's
        /// reference.
        /// </summary>
        private void ctrl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            this.p.X = e.X;
            this.p.Y = e.Y;
            this.p1.X = e.X;
            this.p1.Y = e.Y;
        }

        private void ctrl_MouseLeave(object sender, EventArgs e)
        {
            this._currentMousePointPosition = MoveControlPanel.EMousePointPosition.None;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Within 5 pixels of the left or right edge, Y then chooses the corner or side; otherwise
        /// the top or bottom band is tested, and anything else is a drag. For a 100x50 control,
        /// (2,48) is bottom-left because X&lt;5 and Y&gt;45, while (50,20) is a drag.
        /// </summary>
        private MoveControlPanel.EMousePointPosition GetMousePointPosition(
          Size size,
          Point e)
        {
            if (e.X >= -5 | e.X <= size.Width | e.Y >= -5 | e.Y <= size.Height)
            {
                if (e.X < 5)
                {
                    if (e.Y < 5)
                        return MoveControlPanel.EMousePointPosition.MouseSizeTopLeft;
                    if (e.Y > -5 + size.Height)
                        return MoveControlPanel.EMousePointPosition.MouseSizeBottomLeft;
                    return MoveControlPanel.EMousePointPosition.MouseSizeLeft;
                }
                if (e.X > -5 + size.Width)
                {
                    if (e.Y < 5)
                        return MoveControlPanel.EMousePointPosition.MouseSizeTopRight;
                    if (e.Y > -5 + size.Height)
                        return MoveControlPanel.EMousePointPosition.MouseSizeBottomRight;
                    return MoveControlPanel.EMousePointPosition.MouseSizeRight;
                }
                if (e.Y < 5)
                    return MoveControlPanel.EMousePointPosition.MouseSizeTop;
                if (e.Y > -5 + size.Height)
                    return MoveControlPanel.EMousePointPosition.MouseSizeBottom;
                return MoveControlPanel.EMousePointPosition.MouseDrag;
            }
            return MoveControlPanel.EMousePointPosition.None;
        }

        /// <summary>
        /// The left-button branch reuses the mode fixed before the press, so a fast drag that
        /// leaves the edge band keeps resizing the same edge.
        /// </summary>
        private void ctrl_MouseMove(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (e.Button == MouseButtons.Left)
            {
                switch (this._currentMousePointPosition)
                {
                    case MoveControlPanel.EMousePointPosition.MouseDrag:
                        // Example: pressed at p=(20,10), a move to e=(25,10) adds 5 to Left; the
                        // control is again under the pointer at offset (20,10), so the next event
                        // reports e close to p.
                        control.Left = control.Left + e.X - this.p.X;
                        control.Top = control.Top + e.Y - this.p.Y;
                        break;
                    case MoveControlPanel.EMousePointPosition.MouseSizeBottom:
                        // Bottom edge: the top stays fixed, so e.Y grows as the pointer moves; p1
                        // follows it so each event adds only its own step, and resetting it keeps
                        // a 3-pixel move from being counted twice.
                        control.Height = control.Height + e.Y - this.p1.Y;
                        this.p1.X = e.X;
                        this.p1.Y = e.Y;
                        break;
                    case MoveControlPanel.EMousePointPosition.MouseSizeBottomRight:
                        control.Width = control.Width + e.X - this.p1.X;
                        control.Height = control.Height + e.Y - this.p1.Y;
                        this.p1.X = e.X;
                        this.p1.Y = e.Y;
                        break;
                    case MoveControlPanel.EMousePointPosition.MouseSizeRight:
                        control.Width = control.Width + e.X - this.p1.X;
                        this.p1.X = e.X;
                        this.p1.Y = e.Y;
                        break;
                    case MoveControlPanel.EMousePointPosition.MouseSizeTop:
                        // Top edge: Top moves down and Height shrinks by the same amount, so the
                        // bottom edge stays where it is; because the control's top follows the
                        // pointer, the fixed p still gives the right step.
                        control.Top = control.Top + (e.Y - this.p.Y);
                        control.Height = control.Height - (e.Y - this.p.Y);
                        break;
                    case MoveControlPanel.EMousePointPosition.MouseSizeLeft:
                        control.Left = control.Left + e.X - this.p.X;
                        control.Width = control.Width - (e.X - this.p.X);
                        break;
                    // Corner cases combine the two sides' rules: the left or top side uses the
                    // fixed p and the right or bottom side uses p1, with p1 updated whenever one
                    // of those sides changed.
                    case MoveControlPanel.EMousePointPosition.MouseSizeBottomLeft:
                        control.Left = control.Left + e.X - this.p.X;
                        control.Width = control.Width - (e.X - this.p.X);
                        control.Height = control.Height + e.Y - this.p1.Y;
                        this.p1.X = e.X;
                        this.p1.Y = e.Y;
                        break;
                    case MoveControlPanel.EMousePointPosition.MouseSizeTopRight:
                        control.Top = control.Top + (e.Y - this.p.Y);
                        control.Width = control.Width + (e.X - this.p1.X);
                        control.Height = control.Height - (e.Y - this.p.Y);
                        this.p1.X = e.X;
                        this.p1.Y = e.Y;
                        break;
                    case MoveControlPanel.EMousePointPosition.MouseSizeTopLeft:
                        control.Left = control.Left + e.X - this.p.X;
                        control.Top = control.Top + (e.Y - this.p.Y);
                        control.Width = control.Width - (e.X - this.p.X);
                        control.Height = control.Height - (e.Y - this.p.Y);
                        break;
                }
                // After any move or resize, width and height are clamped to at least 10 pixels;
                // the early return only skips the height clamp when the height is already 10 or
                // more.
                if (control.Width < 10)
                    control.Width = 10;
                if (control.Height >= 10)
                    return;
                control.Height = 10;
            }
            else
                this.SetCursorStyle(e, control);
        }

        /// <summary>
        /// Uses the pointer position in the sender's coordinates, but sets the cursor on this panel
        /// rather than on the hovered control.
        /// </summary>
        private void SetCursorStyle(MouseEventArgs e, Control tempCtrl)
        {
            this._currentMousePointPosition = this.GetMousePointPosition(tempCtrl.Size, e.Location);
            switch (this._currentMousePointPosition)
            {
                case MoveControlPanel.EMousePointPosition.None:
                    this.Cursor = Cursors.Arrow;
                    break;
                case MoveControlPanel.EMousePointPosition.MouseDrag:
                    this.Cursor = Cursors.SizeAll;
                    break;
                case MoveControlPanel.EMousePointPosition.MouseSizeBottom:
                case MoveControlPanel.EMousePointPosition.MouseSizeTop:
                    this.Cursor = Cursors.SizeNS;
                    break;
                case MoveControlPanel.EMousePointPosition.MouseSizeRight:
                case MoveControlPanel.EMousePointPosition.MouseSizeLeft:
                    this.Cursor = Cursors.SizeWE;
                    break;
                case MoveControlPanel.EMousePointPosition.MouseSizeTopRight:
                case MoveControlPanel.EMousePointPosition.MouseSizeBottomLeft:
                    this.Cursor = Cursors.SizeNESW;
                    break;
                case MoveControlPanel.EMousePointPosition.MouseSizeTopLeft:
                case MoveControlPanel.EMousePointPosition.MouseSizeBottomRight:
                    this.Cursor = Cursors.SizeNWSE;
                    break;
            }
        }

        /// <summary>
        /// Hooks only the children present at call time; controls added later need
        /// InitMouseAndContolStyle(Control). A second call adds a second set of handlers, so each
        /// drag step would then be applied twice.
        /// </summary>
        public void InitMouseEvent()
        {
            for (int index = 0; index < this.Controls.Count; ++index)
            {
                this.Controls[index].MouseDown += new MouseEventHandler(this.ctrl_MouseDown);
                this.Controls[index].MouseLeave += new EventHandler(this.ctrl_MouseLeave);
                this.Controls[index].MouseMove += new MouseEventHandler(this.ctrl_MouseMove);
            }
        }

        public void InitMouseAndContolStyle()
        {
            this.InitMouseEvent();
        }

        /// <summary>
        /// Hooks any control, including one outside this panel, to the same handlers; the cursor
        /// still changes on this panel.
        /// </summary>
        public void InitMouseAndContolStyle(Control control)
        {
            control.MouseDown += new MouseEventHandler(this.ctrl_MouseDown);
            control.MouseLeave += new EventHandler(this.ctrl_MouseLeave);
            control.MouseMove += new MouseEventHandler(this.ctrl_MouseMove);
        }

        /// <summary>
        /// Pointer zones: four sides, four corners that combine two sides each, a drag zone for the
        /// interior, and None.
        /// </summary>
        private enum EMousePointPosition
        {
            None,
            MouseSizeRight,
            MouseSizeLeft,
            MouseSizeBottom,
            MouseSizeTop,
            MouseSizeTopLeft,
            MouseSizeTopRight,
            MouseSizeBottomLeft,
            MouseSizeBottomRight,
            MouseDrag,
        }
    }
}
