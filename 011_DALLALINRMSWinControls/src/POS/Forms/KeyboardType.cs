/*
 * Keyboard layouts with explicit values; Auto=0 is the default value.
 */
using DALLALIN.RMS.WinControls;

namespace DALLALIN.RMS.WinControls.POS.Forms
{
    public enum KeyboardType
    {
        Auto=0,
        Number=1,
        Handwritten=2,
        FullKeyBoard=3,
        Pinyin=4
    }
}
