/*
 * A RadioButton whose only addition is a component container. The container is created in the
 * constructor and disposed with the button, and the second constructor also registers the button
 * with a supplied container.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    public class ExRadioButton : RadioButton
    {
        private System.ComponentModel.IContainer components;
        public ExRadioButton()
        {
            InitializeComponent();
        }

        public ExRadioButton(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
