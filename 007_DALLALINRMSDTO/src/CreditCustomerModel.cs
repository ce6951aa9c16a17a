using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{

    /// <summary>
    /// A credit customer with quotas, running totals, the latest credit and repayment, and lists of
    /// anniversaries, cars and points. The three lists start out empty, not null. Flags such as
    /// IsMember and IsEnable are stored as ints.
    /// </summary>
    [Serializable]
    public class CreditCustomerModel
    {

        /// <summary>
        /// 挂账客户编号
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 是否带来的会员
        /// </summary>
        public int IsMember { get; set; }
        /// <summary>
        /// 唯一编码
        /// </summary>
        public string Serial { get; set; }
        /// <summary>
        /// 挂账客户名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 会员性质
        /// </summary>
        public int MemberNature { get; set; }
        /// <summary>
        /// 会员等级名称
        /// </summary>
        public string Level { get; set; }
        /// <summary>
        /// 会员等级Id
        /// </summary>
        public int LevelId { get; set; }
        /// <summary>
        /// 助记符
        /// </summary>
        public string MnemonicCode { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }
        /// <summary>
        /// 生日
        /// </summary>
        public System.DateTime? Birthday { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 个人喜好
        /// </summary>
        public string Favor { get; set; }
        /// <summary>
        /// 会员手机
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// 业务员ID
        /// </summary>
        public int SalesmanId { get; set; }
        /// <summary>
        /// 创建人组织
        /// </summary>
        public int CreatedOrg { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public int CreatedBy { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
        /// <summary>
        /// 最后编辑人
        /// </summary>
        public int ModifiedBy { get; set; }
        /// <summary>
        /// 最后编辑时间
        /// </summary>
        public System.DateTime ModifiedOn { get; set; }
        /// <summary>
        /// 挂账每日额度
        /// </summary>
        public decimal DayQuota { get; set; }
        /// <summary>
        /// 已使用当日额度
        /// </summary>
        public decimal UsedDayQuota { get; set; }
        /// <summary>
        /// 总额度
        /// </summary>
        public decimal TotalQuota { get; set; }
        /// <summary>
        /// 预警信息
        /// </summary>
        public string WarnQuotaInfo { get; set; }
        /// <summary>
        /// 累计挂账金额
        /// </summary>
        public decimal TotalCreditAmount { get; set; }
        /// <summary>
        /// 累计还账金额
        /// </summary>
        public decimal TotalPaidAmount { get; set; }
        /// <summary>
        /// 已用挂账额度
        /// </summary>
        public decimal TotalRemainAmount { get; set; }
        /// <summary>
        /// 最近一次挂账金额
        /// </summary>
        public decimal LastCreditAmount { get; set; }
        /// <summary>
        /// 最近一次挂账时间
        /// </summary>
        public System.DateTime LastCreditTime { get; set; }
        /// <summary>
        /// 最近一次挂账组织ID
        /// </summary>
        public int LastCreditOrgId { get; set; }
        /// <summary>
        /// 最近一次挂账操作员ID
        /// </summary>
        public int LastCreditStaffId { get; set; }
        /// <summary>
        /// 最近一次还账金额
        /// </summary>
        public decimal LastPaidAmount { get; set; }
        /// <summary>
        /// 最近一次还账时间
        /// </summary>
        public System.DateTime LastPaidTime { get; set; }
        /// <summary>
        /// 最近一次还账组织ID
        /// </summary>
        public int LastPaidOrgId { get; set; }
        /// <summary>
        /// 最近一次还账操作员ID
        /// </summary>
        public int LastPaidStaffId { get; set; }

        /// <summary>
		/// 纪念日列表
		/// </summary>
        public List<CustomerAnniversaryModelDTO> CustomerAnniversaryList { get; set; } = new List<CustomerAnniversaryModelDTO>();

        /// <summary>
        /// 个人车辆
        /// </summary>
        public List<CustomerCarModelDTO> CustomerCarList { get; set; } = new List<CustomerCarModelDTO>();

        /// <summary>
        /// 个人积分信息
        /// </summary>
        public List<CustomerCreditorModelDTO> CustomerCreditorList { get; set; } = new List<CustomerCreditorModelDTO>();


    }

    /// <summary>
    /// 客户纪念日信息
    /// </summary>
    [Serializable]
    public class CustomerAnniversaryModelDTO
    {
        /// <summary>
        /// 构造
        /// </summary>
        public CustomerAnniversaryModelDTO() { }
        /// <summary>
        /// 挂账客户编号Id
        /// </summary>
        public uint CustomerAnniversaryId { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public uint CustomerId { get; set; }
        /// <summary>
        /// 纪念日信息
        /// </summary>
        public DateTime AnniversaryDate { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// 创建人组织
        /// </summary>
        public uint CreatedOrg { get; set; }

        /// <summary>
        /// 创建人Id
        /// </summary>
        public uint CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }

    }

    /// <summary>
    /// 客户车辆信息
    /// </summary>
    [Serializable]
    public class CustomerCarModelDTO
    {
        /// <summary>
        /// 构造
        /// </summary>
        public CustomerCarModelDTO() { }
        /// <summary>
        /// 挂账客户车辆编号
        /// </summary>
        public uint CustomerCarId { get; set; }

        /// <summary>
        /// 挂账客户编号Id
        /// </summary>
        public uint CustomerId { get; set; }

        /// <summary>
        /// 车牌号码
        /// </summary>
        public string CarNo { get; set; }
        /// <summary>
        /// 车辆颜色
        /// </summary>
        public string CarColor { get; set; }
        /// <summary>
        /// 车辆型号
        /// </summary>
        public string CarBrand { get; set; }
        /// <summary>
        /// 创建人组织
        /// </summary>
        public uint CreatedOrg { get; set; }

        /// <summary>
        /// 创建人Id
        /// </summary>
        public uint CreatedBy { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }
    }

    /// <summary>
    /// 客户积分信息
    /// </summary>
    [Serializable]
    public class CustomerCreditorModelDTO
    {
        /// <summary>
        /// 构造
        /// </summary>
        public CustomerCreditorModelDTO() { }
        /// <summary>
        /// 挂账客户积分编号
        /// </summary>
        public uint CustomerCreditorId { get; set; }

        /// <summary>
        /// 挂账客户编号Id
        /// </summary>
        public uint CustomerId { get; set; }

        /// <summary>
        /// 积分名称
        /// </summary>
        public string CreditorName { get; set; }

        /// <summary>
        /// 创建人组织
        /// </summary>
        public uint CreatedOrg { get; set; }

        /// <summary>
        /// 创建人Id
        /// </summary>
        public uint CreatedBy { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }
    }
}
