/*
 * A FlowLayoutPanel that only adds a components container, created in the constructor and disposed
 * along with the panel.
 */
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.Base
{
	public class ExFlowLayoutPanel : FlowLayoutPanel
	{
		private System.ComponentModel.IContainer components;

		public ExFlowLayoutPanel()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
