/*
 * Sync state of a record: initial, synchronized, failed or uploaded.
 */
namespace DALLALIN.RMS.DTO
{
    public enum DataStatus
    {
        Initial = 0,
        Synchronized = 1,
        SynchronizeFailed = 2,
        Uploaded = 3
    }
}
