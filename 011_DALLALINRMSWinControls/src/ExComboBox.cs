/*
 * Wraps ComboBox with the designer constructors and component-container disposal, adding no
 * behaviour of its own.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
	public class ExComboBox : ComboBox
	{
		private IContainer components;

		public ExComboBox()
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Adding to the container lets the container dispose this control.
		/// </summary>
		public ExComboBox(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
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
