/*
 * Tags a sync handler class with the property name it handles, such as "Department".
 */
namespace DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SyncDataHandleAttribute : Attribute
    {
        public string PropertyName { get; set; }

        public SyncDataHandleAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }
    }
}
