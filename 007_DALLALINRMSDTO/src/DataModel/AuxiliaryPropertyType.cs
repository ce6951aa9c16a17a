using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// AuxilaryPropertyType 对应 类型
    /// </summary>
    public enum AuxiliaryPropertyType
    {
        /// <summary>
        /// 职务
        /// </summary>
        [EnumDescription("职务")]
        Positions = 1,
        /// <summary>
        /// 学历
        /// </summary>
        [EnumDescription("学历")]
        Education = 2,
        /// <summary>
        /// 民族
        /// </summary>
        [EnumDescription("民族")]
        Nation = 3,
        /// <summary>
        /// 籍贯
        /// </summary>
        [EnumDescription("籍贯")]
        NativePlace = 4,
        /// <summary>
        /// 年销售额
        /// </summary>
        [EnumDescription("年销售额")]
        YearSale=5,
        /// <summary>
        /// 注册资本
        /// </summary>
        [EnumDescription("注册资本")]
        RegisteredCapital=6,
        /// <summary>
        /// 企业规模
        /// </summary>
        [EnumDescription("企业规模")]
        StaffCount=7,
        /// <summary>
        /// 开户银行
        /// </summary>
        [EnumDescription("开户银行")]
        Bank=8,
        /// <summary>
        /// 行业
        /// </summary>
        [EnumDescription("行业")]
        Industry=9,
        /// <summary>
        /// 所有制
        /// </summary>
        [EnumDescription("所有制")]
        Ownership=10,

        /// <summary>
        /// 联系类型
        /// </summary>
        [EnumDescription("联系类型")]
        Contact = 11
        
    }
}
