using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 功能定义
    /// </summary>
    public interface IFunction
    {
        /// <summary>
        /// 功能名称
        /// </summary>
        string FunctionName { get; }

        /// <summary>
        /// 类型名称
        /// </summary>
        string[] ClassTypeName { get; }

        /// <summary>
        /// 操作
        /// </summary>
        Enum[] Operations { get; }

        /// <summary>
        /// 依赖的操作
        /// </summary>
        Enum[] OperationsDependence { get; }
    }
}
