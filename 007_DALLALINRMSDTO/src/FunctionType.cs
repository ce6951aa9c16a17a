/*
 * Operation kinds numbered 1 to 5: add, edit, delete, verify, print.
 */
namespace DALLALIN.RMS.DTO
{
    public enum FunctionType
    {
        Add = 1,
        Edit = 2,
        Delete = 3,
        Verify = 4,
        Print = 5
    }
}
