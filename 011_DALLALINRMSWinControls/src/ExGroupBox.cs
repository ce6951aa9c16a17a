/*
 * Group box that owns a components container, which is disposed along with the box.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    public class ExGroupBox : GroupBox
    {
        private System.ComponentModel.IContainer components;

        public ExGroupBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers with the given container, so disposing that container disposes the box; a null
        /// container throws when Add is called.
        /// </summary>
        public ExGroupBox(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();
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
