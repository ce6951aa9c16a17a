/*
 * Sync states: Yes is zero and so the default, while Doing and No use 126 and 127.
 */
namespace DALLALIN.RMS.DTO
{
    public enum SyncStatus
    {
        Yes = 0,

        Doing = 126,

        No = 127
    }
}
