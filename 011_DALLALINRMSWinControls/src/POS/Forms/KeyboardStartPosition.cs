/*
 * Keyboard opening positions; Auto is 0 and therefore the default value.
 */
using DALLALIN.RMS.WinControls;

namespace DALLALIN.RMS.WinControls.POS.Forms
{
    public enum KeyboardStartPosition
    {
        Auto = 0,
        Down,
        Up,
        Left,
        Right     
    }
}
