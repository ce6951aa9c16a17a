/*
 * Creates a single MaskLayer on first use and afterwards only shows or hides it; any exception
 * raised while showing or hiding is caught and ignored, so callers see no failure.
 */
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.Base
{
    public sealed class MaskLayerHandle
    {
        private MaskLayer _maskLayer;
        /// <summary>
        /// 显示蒙板.
        /// </summary>
        public void Show(Control control, int alpha)
        {
            try
            {
                // Only the first call creates the layer and adds it to the given control, docked
                // to fill and in front; later calls reuse it where it is and ignore their control
                // argument.
                if (_maskLayer == null)
                {
                    _maskLayer = new MaskLayer();
                    control.Controls.Add(_maskLayer);
                    _maskLayer.Dock = System.Windows.Forms.DockStyle.Fill;
                    _maskLayer.BringToFront();
                }
                _maskLayer.Enabled = true;
                _maskLayer.Visible = true;
            }
            catch
            { }
        }
        public void Hide()
        {
            try
            {
                if (_maskLayer != null)
                {
                    _maskLayer.Visible = false;
                    _maskLayer.Enabled = false;
                }
            }
            catch
            { }
        }
    }
}
