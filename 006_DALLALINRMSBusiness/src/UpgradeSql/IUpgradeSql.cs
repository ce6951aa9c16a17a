namespace DALLALIN.RMS.Business.UpgradeSql
{
    /// <summary>
    /// 升级语句
    /// </summary>
    public interface IUpgradeSql
    {
        /// <summary>
        /// 版本Id
        /// </summary>
        long VersionId { get; }

        /// <summary>
        /// 版本号
        /// </summary>
        string VersionNo { get; }

        /// <summary>
        /// 升级sql
        /// </summary>
        string Sql { get; }
    }
}
