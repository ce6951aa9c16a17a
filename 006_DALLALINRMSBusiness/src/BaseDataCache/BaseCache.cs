/*
 * Defines what each cache type must provide: a way to load its data, removal that can be limited
 * to the local copy, and whether it maps to a table.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public abstract class BaseCache
    {
        public abstract void RemoveCache(bool onlyLocal);

        public abstract void InitCacheData();
        
        public virtual string CacheKey
        {
            get
            {
                return this.GetType().FullName.Replace(".", "_");
            }
        }

        public abstract bool IsTableEntity();
    }
}
