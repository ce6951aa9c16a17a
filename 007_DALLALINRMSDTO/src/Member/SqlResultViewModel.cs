namespace DALLALIN.RMS.DTO.Member
{
    /// <summary>
    /// Carries a SQL key and the salt that goes with it. The two fields are meant to be used as a
    /// pair.
    /// </summary>
    public class SqlResultViewModel
    {
        /// <summary>
        /// 标识该Sql的唯一键
        /// </summary>
        public string Sql { get; set; }
        /// <summary>
        /// 盐，用于加密拼接SQL的功能
        /// </summary>
        public string Salt { get; set; }
    }
}
