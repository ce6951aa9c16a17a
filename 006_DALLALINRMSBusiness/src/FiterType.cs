/*
 * Three filter choices, numbered 0 to 2: login name, computer code, none.
 */
namespace DALLALIN.RMS.Business
{
    internal enum FiterType
    {
        LoginName = 0,
        ComputerCode = 1,
        None = 2
    }
}
