/*
 * Numeric up-down box that refuses the '.' key when it shows no decimal places, and otherwise
 * behaves as NumericUpDown.
 */
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    public class ExNumericUpDown : NumericUpDown
    {
        private System.ComponentModel.IContainer components = null;

        public ExNumericUpDown()
        {
            InitializeComponent();
        }

        public ExNumericUpDown(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Marking the key handled before the base call stops the character. With DecimalPlaces
            // 2, '.' passes through as usual.
            if (DecimalPlaces == 0 && e.KeyChar == '.')
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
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
            components = new System.ComponentModel.Container();
        }

    }
}
