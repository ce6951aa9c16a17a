/*
 * Builds a single demo window hosting a text box, a paging container of 24 dish names, a
 * three-column grid and an embedded virtual keyboard. Both the paging container and the keyboard
 * feed the text box. Clicking an item puts its data into the box, and character keys from the
 * keyboard append to it or, for backspace, trim it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DALLALIN.RMS.WinControls;
using DALLALIN.RMS.WinControls.BM;
using DALLALIN.RMS.WinControls.POS;

namespace WinControlsExample
{
    /// <summary>
    /// One window with a text box, a paging container, a BM grid and the virtual keyboard.
    /// </summary>
    public class MainForm : Form
    {
        private readonly ExTextBox _textBox = new ExTextBox();
        private readonly PagingContainer _paging = new PagingContainer();
        private readonly BMGrid _grid = new BMGrid();
        private readonly VirtualKeyboard _keyboard = new VirtualKeyboard();

        public MainForm()
        {
            Text = "DALLALIN RMS WinControls";
            ClientSize = new Size(900, 620);
            BackColor = Color.WhiteSmoke;

            Label lblText = new Label { Text = "ExTextBox", Location = new Point(12, 12), AutoSize = true };
            _textBox.Location = new Point(12, 32);
            _textBox.Size = new Size(300, 24);
            _textBox.ExHideVirtualKey = true;
            _textBox.Text = "123";

            Label lblPaging = new Label { Text = "PagingContainer", Location = new Point(12, 68), AutoSize = true };
            _paging.Location = new Point(12, 88);
            _paging.Size = new Size(520, 130);
            _paging.BackColor = Color.FromArgb(60, 69, 76);
            _paging.ItemZoomType = PagingContainerItemZoomType.FixedSizeAndAutoNum;
            _paging.IsMultiRow = true;
            _paging.ItemDisplaySize = new Size(96, 54);
            _paging.ItemMargin = new Padding(4, 4, 0, 0);
            _paging.ItemBackgroundColor = Color.FromArgb(56, 186, 184);
            _paging.ItemForeColor = Color.White;
            _paging.ItemClickBackColor = Color.FromArgb(0, 127, 116);
            List<string> dishes = new List<string>();
            for (int i = 1; i <= 24; i++)
            {
                dishes.Add("菜品 " + i);
            }
            _paging.DataSource = dishes;
            // e.ItemData is the clicked entry from DataSource, here one of the dish strings, and
            // it replaces the text box contents.
            _paging.ItemClick += (s, e) => _textBox.Text = Convert.ToString(e.ItemData);

            Label lblGrid = new Label { Text = "BMGrid", Location = new Point(12, 230), AutoSize = true };
            _grid.Location = new Point(12, 250);
            _grid.Size = new Size(520, 300);
            // Each column reads its cell through the given lambda, which casts the row to
            // string[]. This means every row passed to SetDataSource must be a string array with
            // at least three entries.
            _grid.AddColumn("Code", "编号", 100, d => ((string[])d)[0]);
            _grid.AddColumn("Name", "名称", 200, d => ((string[])d)[1]);
            _grid.AddColumn("Price", "价格", 100, d => ((string[])d)[2]);
            List<string[]> rows = new List<string[]>();
            for (int i = 1; i <= 8; i++)
            {
                // For i = 1 the row is {"001", "菜品 1", "11.00"}.
                rows.Add(new[] { i.ToString("000"), "菜品 " + i, (10m + i).ToString("0.00") });
            }
            _grid.SetDataSource(rows);

            Label lblKeyboard = new Label { Text = "VirtualKeyboard", Location = new Point(560, 12), AutoSize = true };
            // The keyboard must stop being a top-level window before it can be added to Controls.
            // Show is called only after it has been added.
            _keyboard.TopLevel = false;
            _keyboard.FormBorderStyle = FormBorderStyle.None;
            _keyboard.Location = new Point(560, 32);
            // The callback receives every key the keyboard reports. OnKeyboardInput acts only on
            // Char input and treats the number as a character code.
            _keyboard.OnInputCallback = OnKeyboardInput;

            Controls.AddRange(new Control[] { lblText, _textBox, lblPaging, _paging, lblGrid, _grid, lblKeyboard, _keyboard });
            _keyboard.Show();
        }

        private void OnKeyboardInput(InputType type, int input)
        {
            // Any InputType other than Char leaves the text box unchanged.
            if (type == InputType.Char)
            {
                // Backspace removes the last character; other keys append theirs.
                _textBox.Text = input == 8
                    ? (_textBox.Text.Length > 0 ? _textBox.Text.Substring(0, _textBox.Text.Length - 1) : string.Empty)
                    : _textBox.Text + (char)input;
            }
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
