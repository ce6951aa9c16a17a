/*
 * Lists the comparison operators a query condition can use, from pattern matches and ordering to
 * set membership and null tests.
 */
namespace DALLALIN.RMS.Infrastructure.ORM
{
    /// <summary>
    /// SQL中比较符名称
    /// </summary>
    public enum OperationType
    {
        Like,
        LeftLike,
        RightLike,
        Equal,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        In,
        NotIn,
        NotEqual,
        NotLike,
        IsNull,
        IsNotNull,
        NullOrEmpty,
        NotNullOrEmpty
    }
}
