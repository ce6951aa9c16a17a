/*
 * Declares an internal delegate for storing a keyed value with a timeout.
 */
namespace DALLALIN.RMS.Infrastructure
{
    #region delegate
    internal delegate bool SetMemcachedDataDelegate(string key, object value, int cacheTimeout);
    #endregion
}
