using System;
using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 日志显示、查看操作日志详情视图展示
    /// </summary>
    public class OperationLogViewModelNew
    {
        /// <summary>
        /// 操作人ID
        /// </summary>
        public int Operator { get; set; }

        /// <summary>
        /// 操作描述
        /// </summary>
        public string OperationDetail { get; set; }

        /// <summary>
        /// 账单ID(关联rm_dining_consumption表)
        /// </summary>
        public long BillId { get; set; }

        /// <summary>
        /// 账单编号
        /// </summary>
        public string BillSerial { get; set; }

        /// <summary>
        /// 授权人ID(关联rm_backend_user表账号ID)
        /// </summary>
        public int Authorizer { get; set; }
    }

    /// <summary>
    /// 操作日志查询
    /// </summary>
    public class OperationLogQueryModel : OperationLogViewModelNew
    {
        /// <summary>
        /// 操作设备类型0收银、1餐厅、2扫码点单、3后台
        /// </summary>
        public TerminalsType? DeviceType { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginOperationTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndOperationTime { get; set; }

        /// <summary>
        /// 日志模块类型1、后台通用 2 收银系统3、餐厅系统
        /// </summary>
        public int LogModuleType { get; set; }

        /// <summary>
        /// 日志功能类型：0基本信息、1营业相关、2账单菜品相关、3库存相关业务、4会员相关、5系统设置、6数据管理、7外卖相关 8系统经营统计
        /// </summary>
        public int LogFunctionType { get; set; }


        /// <summary>
        /// 日志操作类型0 增1 改2查3删4登录5审核6打印7取消打印8自动触发
        /// </summary>
        public int LogOperationType { get; set; }

        /// <summary>
        /// 每页显示多少
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 选择第几页
        /// </summary>
        public int PageIndex { get; set; }

    }

}
