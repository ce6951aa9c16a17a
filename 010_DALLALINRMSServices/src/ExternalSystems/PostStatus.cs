/*
 * Outcome of a post to an external system, stored as 0 or 1.
 */
namespace DALLALIN.RMS.Services.ExternalSystems
{
    public enum PostStatus
    {
        Failed = 0,
        Success = 1
    }
}
