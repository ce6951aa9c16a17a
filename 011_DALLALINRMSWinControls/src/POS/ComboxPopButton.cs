/*
 * A drop-down button built on a picture box that takes its look from the current application skin.
 * Setting RegionType finds the first entry in ApplicationStyle.Current.ComboxPopButtonStyles with
 * that region and copies its colors, font and images onto the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 下拉按钮
    /// </summary>
    public class ComboxPopButton : ExPictureBox
    {
        public ComboxPopButton()
            : base()
        {
        }

        public ComboxPopButton(IContainer container)
            : base(container)
        {

        }
        #region Object Fields

        private RegionType _regionType;
        private SelectedControlStyle _style;

        #endregion
        #region Object Properties

        public RegionType RegionType
        {
            get
            {
                return _regionType;
            }
            set
            {
                _regionType = value;
                // FirstOrDefault yields null when no style has this region. In that case nothing
                // below is applied, so the control keeps whatever look it already had.
                _style = ApplicationStyle.Current.ComboxPopButtonStyles.FirstOrDefault(t => t.RegionType == _regionType);
                // RegionType.None skips styling even if the skin defines a style for it.
                if (_regionType != RegionType.None && _style != null)
                {
                    this.BackColor = _style.BackColor;
                    this.ForeColor = _style.ForeColor;
                    ExFontColor = _style.ForeColor;
                    ExFont = _style.Font;
                    this.Font = _style.Font;
                    this.BackgroundImage = _style.BackgroundImg;
                    // The pressed image is the style's selected background and the released image
                    // is its normal background.
                    ExDownBitmap = _style.SelectedBackgroundImg;
                    ExUpBitmap = _style.BackgroundImg;
                    ExManualPoint = true;
                    ExPoint = new Point(2, 5);
                }
            }
        }
        #endregion
    }
}
