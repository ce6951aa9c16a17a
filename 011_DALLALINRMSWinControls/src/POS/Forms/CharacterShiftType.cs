/*
 * Case selection with Lower=1 and Upper=2, so the default value 0 names neither.
 */
namespace DALLALIN.RMS.WinControls.POS.Forms
{
    public enum CharacterShiftType
    {
        Lower=1,
        Upper=2
    }
}
