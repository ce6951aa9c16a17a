using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// The display names are set independently and are never derived from Info.
    /// </summary>
    public class OperationLogDetailViewModelNew
    {
        /// <summary>
        /// 操作日志信息
        /// </summary>
        public OperationLogInfo Info { get; set; }

        /// <summary>
        /// 日志模块类型名称
        /// </summary>
        public string LogModuleTypeName { get; set; }

        /// <summary>
        /// 日志功能类型名称
        /// </summary>
        public string LogFunctionTypeName { get; set; }

        /// <summary>
        /// 日志操作类型名称
        /// </summary>
        public string LogOperationTypeName { get; set; }

        /// <summary>
        /// 设备类型名称
        /// </summary>
        public string DeviceTypeName { get; set; }

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public OperationLogDetailViewModelNew()
        { }

        /// <summary>
        /// 带参构造函数
        /// </summary>
        /// <param name="info">操作日志信息</param>
        public OperationLogDetailViewModelNew(OperationLogInfo info)
        {
            // The name properties are not filled from info here and stay null until the caller
            // sets them. A null info is accepted as is.
            Info = info;
        }
    }
}
