/*
 * Upload queue status: pending is 1, success is 2; 0 is unnamed.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum UploadMessageQueueStatusType
    {
        Pending = 1,
        Success = 2,
    }
}
