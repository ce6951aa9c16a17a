/*
 * A CheckBox themed by region: setting RegionType looks up the first entry with that region in
 * ApplicationStyle.Current.LabelOrCheckBoxStyles, then copies its fore colour and font and clears
 * the back colour to transparent.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls.Base
{
	public class ExCheckBox : CheckBox
	{
		private LabelRegionType _regionType;

		private LabelStyle _style;

		private System.ComponentModel.IContainer components;

		[System.ComponentModel.Description("所属区域,用于确定主题作用样式")]
		public LabelRegionType RegionType
		{
			get
			{
				return _regionType;
			}
			set
			{
				this._regionType = value;
				_style = ApplicationStyle.Current.LabelOrCheckBoxStyles.FirstOrDefault((t) => t.RegionType == _regionType);
				// Region value 0 or no matching style leaves colours and font as they were, though
				// the new region is still stored; the style is read only here, so a later theme
				// switch is not picked up until RegionType is set again.
				if (_regionType != 0 && _style != null)
				{
					this.BackColor = System.Drawing.Color.Transparent;
					this.ForeColor = _style.ForeColor;
					this.Font = _style.Font;
				}
			}
		}

		public ExCheckBox()
		{
			InitializeComponent();
		}

		public ExCheckBox(System.ComponentModel.IContainer container)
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
