/*
 * Marks a handler class with the sync data type it processes, kept in DataType; only classes can
 * carry it.
 */
using System;

namespace DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SyncDataTypeAttribute : System.Attribute
    {
        /// <summary>
        /// 数据集类型
        /// </summary>
        public BusinessLogicCommon.SyncData.SyncDataType DataType { get; set; }

        public SyncDataTypeAttribute(BusinessLogicCommon.SyncData.SyncDataType dataType)
        {
            DataType = dataType;
        }
    }
}
