/*
 * A ListBox themed by region: setting RegionType picks the first entry with that region from
 * ApplicationStyle.Current.DefaultCollectionControlStyles and applies its colours with a single
 * fixed border.
 */
using System.Linq;
using System.Windows.Forms;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls.Base
{
	public class ExListBox : ListBox
	{
		private BodyOrDialogRegionType _regionType;

		private ControlStyle _skinStyle;

		private System.ComponentModel.IContainer components;

		[System.ComponentModel.Description("获取或设置当前的区域标识")]
		public BodyOrDialogRegionType RegionType
		{
			get
			{
				return _regionType;
			}
			set
			{
				this._regionType = value;
				_skinStyle = ApplicationStyle.Current.DefaultCollectionControlStyles.FirstOrDefault((t) => t.RegionType == _regionType);
				// Region value 0 or no matching style skips all styling, but the region is still
				// stored.
				if (_regionType != 0 && _skinStyle != null)
				{
					this.BackColor = _skinStyle.BackColor;
					this.ForeColor = _skinStyle.ForeColor;
					this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
					// Disabled colours depend on Enabled at the moment RegionType is set; this
					// class does not reapply them when Enabled changes later.
					if (!base.Enabled)
					{
						this.BackColor = _skinStyle.DisabledBackColor;
						this.ForeColor = _skinStyle.DisabledForeColor;
					}
					// Forces a repaint so the new colours and border show at once.
					this.Invalidate();
				}
			}
		}

		public ExListBox()
		{
			InitializeComponent();
		}

		public ExListBox(System.ComponentModel.IContainer container)
		{
			container.Add(this);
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
