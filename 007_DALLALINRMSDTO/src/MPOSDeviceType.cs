/*
 * Kinds of mobile terminal. NotMPOS is 0, the default value for an unset field.
 */
namespace DALLALIN.RMS.DTO
{
    public enum MPOSDeviceType
    {
        AndroidNormal = 1,

        IBox = 2,

        Lakala = 3,

        WangPos = 4,

        SunmiM1 = 5,

        SunmiV1 = 6,
        NotMPOS = 0,
        Ios = 7,
        MessageBox = 8,
        SoftPos = 9,
        MPOS_DC68 = 10,
    }
}
