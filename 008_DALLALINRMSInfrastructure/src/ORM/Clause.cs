namespace DALLALIN.RMS.Infrastructure.ORM
{
    /// <summary>
    /// SQL查询条件AND OR语句枚举
    /// </summary>
    public enum Clause
    {
        /// <summary>
        /// Joins a condition to the ones before it.
        /// </summary>
        And,
        Or
    }
}
