/*
 * Read-only text box for a date and time that is picked through a shared pop-up board. Pressing
 * the mouse places the DataTimeBoard singleton just below or above the box, points it at this box
 * with a starting date, and shows it. Typed keys are swallowed, so the text comes from the Value
 * setter, formatted with DataFormat, or empty for DateTime.MinValue. On the first mouse press the
 * box hooks mouse events on its ancestors and their other children, so a click elsewhere hides the
 * board.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.WinControls.POS.Forms;

namespace DALLALIN.RMS.WinControls
{
    public class ExDateTimeTextBox : ExTextBox
    {
        private System.ComponentModel.IContainer components;

        public ExDateTimeTextBox()
        {
            InitializeComponent();
            this.Position = KeyboardStartPosition.Down;
        }

        public KeyboardStartPosition Position { get; set; }

        [DllImport("user32.dll", EntryPoint = "ClientToScreen")]
        public static extern int ClientToScreen(IntPtr hWnd, ref Point lpPoint);

        /// <summary>
        /// Unlike the parameterless constructor, this one does not set Position, so it stays at the
        /// enum's default value.
        /// </summary>
        public ExDateTimeTextBox(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }


        /// <summary>
        /// The default shows a four-digit year, month and day, then hours in 24-hour form and
        /// minutes.
        /// </summary>
        private string _dateFormat = "yyyy-MM-dd HH:mm";
        public string DataFormat
        {
            get { return _dateFormat; }
            set { _dateFormat = value; }
        }

        private DateTime _value = RMSDateTime.MinValue;
        public DateTime Value
        {
            get { return _value; }
            // DateTime.MinValue clears the text; any other value is formatted with DataFormat. The
            // box takes focus on every assignment.
            set
            {
                _value = value;
                if (_value == DateTime.MinValue)
                {
                    this.Text = string.Empty;
                }
                else
                {
                    this.Text = _value.ToString(this.DataFormat);
                }
                this.Focus();
            }
        }


        /// <summary>
        /// Guards the one-time hook-up of hide handlers, done on the first mouse press, so it uses
        /// the parent chain as it stands at that moment.
        /// </summary>
        private bool _registerClickEvent;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!_registerClickEvent)
            {
                CreateHideVirtualKeyBoardEvent();
                _registerClickEvent = true;
            }
            // Converts the box's top-left corner to screen coordinates. Below mode adds the box
            // height; above mode subtracts the board height. If the board would pass the primary
            // screen's right edge it shifts left so its right edge lines up with the box's: a box
            // at x 900, 120 wide, with a 300-wide board on a 1024-wide screen gives 900 - 300 +
            // 120 = 720.
            Point pos = new Point(0, 0);
            ClientToScreen(this.Handle, ref pos);
            if (Position == KeyboardStartPosition.Down)
            {
                pos.Y = pos.Y + this.Size.Height;
                if ((pos.X + DataTimeBoard.Instance.Width) > Screen.PrimaryScreen.Bounds.Width)
                {
                    pos.X = pos.X - DataTimeBoard.Instance.Width + this.Width;
                }
            }
            else
            {
                pos.Y -= DataTimeBoard.Instance.Height;
                if ((pos.X + DataTimeBoard.Instance.Width) > Screen.PrimaryScreen.Bounds.Width)
                {
                    pos.X = pos.X - DataTimeBoard.Instance.Width + this.Width;
                }
            }
            DataTimeBoard.Instance.InputControl = null;
            DataTimeBoard.Instance.InputControl = this;
            DataTimeBoard.Instance.Location = pos;
            // With no date yet, the board starts one hour after the current RMSDateTime.
            if (_value == DateTime.MinValue)
            {
                DataTimeBoard.Instance.CurrentSelDate = RMSDateTime.Now.AddHours(1);
            }
            else
            {
                DataTimeBoard.Instance.CurrentSelDate = _value.ToDateTime(RMSDateTime.Now);
            }
            DataTimeBoard.Instance.Show();
            DataTimeBoard.Instance.BringToFront();

            this.Focus();
            // Click is raised once, by the text box on release.

        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Every key press is marked handled, so no characters reach the text.
            e.Handled = true;

        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base handlers still see the key; it is marked handled afterwards.
            base.OnKeyDown(e);
            e.Handled = true;
        }

        private void CreateHideVirtualKeyBoardEvent()
        {
            //向DateTimeTextBox的父容器、祖父容器添加事件，用来关闭键盘UI  
            Control parent = this.Parent;
            // Walks from the parent up to the top-level control. Each ancestor gets a MouseClick
            // handler and each of its direct children other than this box gets a MouseDown
            // handler, both hiding the board. Controls added after the first mouse press are not
            // covered.
            while (parent != null) //直到遇到Winodw  
            {
                parent.MouseClick += (sender, ev) =>
                {
                    this.HideVirtualKeyBoard();
                };
                foreach (Control ctrl in parent.Controls)
                {
                    if (!ctrl.Equals(this))
                    {
                        ctrl.MouseDown += (sender, ev) =>
                        {
                            this.HideVirtualKeyBoard();
                        };
                    }
                }
                parent = parent.Parent;
            }
        }

        void HideVirtualKeyBoard()
        {
            DataTimeBoard.Instance.HideForm();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }



}
