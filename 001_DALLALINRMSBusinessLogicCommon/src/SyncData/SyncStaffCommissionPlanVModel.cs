using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的员工提成计划实体类
    /// </summary>
    public class SyncStaffCommissionPlanVModel
    {
        /// <summary>
        /// 计划id
        /// </summary>
        public long PlanId { get; set; }

        /// <summary>
        /// 组织id
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 计划的序列号
        /// </summary>
        public string PlanSerial { get; set; }

        /// <summary>
        /// 计划名称
        /// </summary>
        public string PlanName { get; set; }

        /// <summary>
        /// 计划适用的组织列表，使用逗号分隔
        /// </summary>
        public string ValidOrgIds { get; set; }

        /// <summary>
        /// 提成类型
        /// </summary>
        public int CommissionType { get; set; }

        /// <summary>
        /// 是否长期，为1时，validBeginDate和validEndDate不生效，开启长期
        /// </summary>
        public int IsAllDate { get; set; }

        /// <summary>
        /// 有效开始日期
        /// </summary>
        public DateTime ValidBeginDate { get; set; }

        /// <summary>
        /// 有效结束日期
        /// </summary>
        public DateTime ValidEndDate { get; set; }

        /// <summary>
        /// 营销计算规则
        /// </summary>
        public string CommissionRule { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }

        /// <summary>
        /// 创建来源
        /// </summary>
        public int CreatedSource { get; set; }

        /// <summary>
        /// 创建机构Id
        /// </summary>
        public long CreatedOrg { get; set; }

        /// <summary>
        /// 创建者Id
        /// </summary>
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }

        /// <summary>
        /// 修改者Id
        /// </summary>
        public long ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public System.DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public System.DateTime TimeStamp { get; set; }
    }
}
