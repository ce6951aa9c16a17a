using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.Member
{
    /// <summary>
    /// Uses unsigned IDs, so a negative value from a signed source will not fit without an explicit
    /// conversion.
    /// </summary>
    [Serializable]
    public class MemberModelDTO
    {
        public MemberModelDTO()
        {
            // Each list starts empty so callers can add entries without a null check. A
            // deserializer or setter can still replace a list with null.
            memberCarList = new List<MemberCarModelDTO>();
            memberContactList = new List<MemberContactModelDTO>();
            memberCreditorList = new List<MemberCreditorModelDTO>();
            memberAnniversaryList = new List<MemberAnniversaryModelDTO>();
        }

        /// <summary>
        /// 会员ID
        /// </summary>                
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 会员号
        /// </summary>                
        public String MemberSerial { get; set; }

        /// <summary>
        /// 会员姓名
        /// </summary>                
        public String MemberName { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>                
        public String MnemonicCode { get; set; }

        /// <summary>
        /// 会员等级
        /// </summary>                
        public UInt32 MemberGradeId { get; set; }

        /// <summary>
        /// 会员类型(1:个人会员;2:企业会员)
        /// </summary>                
        public SByte MemberNature { get; set; }

        /// <summary>
        /// 性别（0：男 1：女）
        /// </summary>                
        public SByte? Sex { get; set; }

        /// <summary>
        /// 出生日期
        /// </summary>                
        public DateTime? Birthday { get; set; }

        /// <summary>
        /// 学历
        /// </summary>                
        public UInt32? EducationId { get; set; }

        /// <summary>
        /// 民族
        /// </summary>                
        public UInt32? NationId { get; set; }

        /// <summary>
        /// 职位
        /// </summary>                
        public UInt32? PositionId { get; set; }

        /// <summary>
        /// 原籍
        /// </summary>                
        public UInt32? NativePlaceId { get; set; }

        /// <summary>
        /// 注册时间
        /// </summary>                
        public DateTime? Regtime { get; set; }

        /// <summary>
        /// 年销售额
        /// </summary>                
        public UInt32? YearSaleId { get; set; }

        /// <summary>
        /// 注册资本
        /// </summary>                
        public UInt32? RegisteredCapitalId { get; set; }

        /// <summary>
        /// 员工人数
        /// </summary>                
        public UInt32? StaffCountId { get; set; }

        /// <summary>
        /// 开户银行
        /// </summary>                
        public UInt32? BankId { get; set; }

        /// <summary>
        /// 公司账号
        /// </summary>                
        public String BankInfo { get; set; }

        /// <summary>
        /// 执照号
        /// </summary>                
        public String IdentificationNumber { get; set; }

        /// <summary>
        /// 行业
        /// </summary>                
        public UInt32? IndustryId { get; set; }

        /// <summary>
        /// 性质
        /// </summary>                
        public UInt32? OwnershipId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>                
        public String Memo { get; set; }

        /// <summary>
        /// 邮编
        /// </summary>                
        public String Postcode { get; set; }

        /// <summary>
        /// 地址
        /// </summary>                
        public String Address { get; set; }

        /// <summary>
        /// 负责人
        /// </summary>                
        public String ContactName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>                
        public String Phone { get; set; }

        /// <summary>
        /// 发展人
        /// </summary>                
        public UInt32? SalesmanId { get; set; }

        /// <summary>
        /// 担保人
        /// </summary>                
        public UInt32? GuarantorId { get; set; }

        /// <summary>
        /// 头像地址
        /// </summary>                
        public UInt32? ImageId { get; set; }

        /// <summary>
        /// 爱好
        /// </summary>                
        public String Favor { get; set; }

        /// <summary>
        /// 创建组织
        /// </summary>                
        public UInt32 CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>                
        public UInt32 CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>                
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 会员来源
        /// </summary>                
        public SByte MemberSource { get; set; }

        /// <summary>
        /// 推荐码
        /// </summary>                
        public String ParentPromoCode { get; set; }

        /// <summary>
        /// 用户推荐码
        /// </summary>                
        public String PromoCode { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>                
        public UInt32 ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>                
        public DateTime ModifiedOn { get; set; }

        #region 会员预留联系人
        /// <summary>
        /// 会员车牌数组
        /// </summary>
        public List<MemberCarModelDTO> memberCarList { get; set; }
        /// <summary>
        /// 会员预留联系方式数组
        /// </summary>
        public List<MemberContactModelDTO> memberContactList { get; set; }
        /// <summary>
        /// 会员预留占用方数组
        /// </summary>
        public List<MemberCreditorModelDTO> memberCreditorList { get; set; }
        #endregion
        #region 会员预留日期
        /// <summary>
        /// 会员预留纪念日数组
        /// </summary>
        public List<MemberAnniversaryModelDTO> memberAnniversaryList { get; set; }
        #endregion
    }

    [Serializable]
    public class MemberCarModelDTO
    {

        /// <summary>
        /// These DTOs have explicit empty constructors, which keeps them constructible with no
        /// arguments by serializers.
        /// </summary>
        public MemberCarModelDTO() { }

        /// <summary>
        /// 会员车牌ID
        /// </summary>                
        public UInt32 MemberCarId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>                
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>                
        public String CarNo { get; set; }

        /// <summary>
        /// 车牌颜色
        /// </summary>                
        public String CarColor { get; set; }

        /// <summary>
        /// 车型
        /// </summary>                
        public String CarBrand { get; set; }

        /// <summary>
        /// 创建组织
        /// </summary>                
        public UInt32 CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>                
        public UInt32 CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>                
        public DateTime CreatedOn { get; set; }
    }

    [Serializable]
    public class MemberContactModelDTO
    {

        public MemberContactModelDTO() { }

        /// <summary>
        /// 会员联系人ID
        /// </summary>                
        public UInt32 MemberContactId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>                
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 联系人名称
        /// </summary>                
        public String ContactName { get; set; }

        /// <summary>
        /// 联系人类型
        /// </summary>                
        public Int32 ContactTypeId { get; set; }

        /// <summary>
        /// 联系人信息
        /// </summary>                
        public String ContactInfo { get; set; }

        /// <summary>
        /// 创建组织
        /// </summary>                
        public UInt32 CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>                
        public UInt32 CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>                
        public DateTime CreatedOn { get; set; }
    }

    [Serializable]
    public class MemberCreditorModelDTO
    {

        public MemberCreditorModelDTO() { }

        /// <summary>
        /// 会员占用方ID
        /// </summary>                
        public UInt32 MemberCreditorId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>                
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 占用方
        /// </summary>                
        public String CreditorName { get; set; }

        /// <summary>
        /// 创建组织
        /// </summary>                
        public UInt32 CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>                
        public UInt32 CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>                
        public DateTime CreatedOn { get; set; }
    }

    [Serializable]
    public class MemberAnniversaryModelDTO
    {

        public MemberAnniversaryModelDTO() { }

        /// <summary>
        /// 会员纪念日ID
        /// </summary>                
        public UInt32 MemberAnniversaryId { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>                
        public UInt32 MemberId { get; set; }

        /// <summary>
        /// 纪念日
        /// </summary>                
        public DateTime AnniversaryDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>                
        public String Memo { get; set; }

        /// <summary>
        /// 创建组织
        /// </summary>                
        public UInt32 CreatedOrg { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>                
        public UInt32 CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>                
        public DateTime CreatedOn { get; set; }
    }
}
