/*
 * Gives BaseBusiness a concrete form that can be bound to a given SqlSugarClient.
 */
using SqlSugar;

namespace DALLALIN.RMS.Business.Dals;

public class CommonBusiness : BaseBusiness
{
    public CommonBusiness()
    {
    }

    public CommonBusiness(SqlSugarClient db)
    {
        SetDbClient(db);
    }
}
