/*
 * Holds the look of a selectable item, as TabStyle's items use it: back and text colours and
 * background images for the selected and hover states, a flag colour, an optional border when
 * selected, and a width.
 */
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    public class SelectedControlStyle:ControlStyle
    {

        public Color SelectedBackColor { get; set; }
        public Color HoverBackColor { get; set; }
        public Color SelectedForeColor { get; set; }

        public Color SelectedFlagColor { get; set; }

        public Color HoverForeColor { get; set; }

        public Image SelectedBackgroundImg { get; set; }

        public Image HoverBackgroundImg { get; set; }

        public bool DrawBorderWhenSeleced { get; set; }

        public Color BorderColorWhenSeleced { get; set; }

        public int Width { get; set; }
    }
}
