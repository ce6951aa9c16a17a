/*
 * Data-access class with no members of its own, optionally bound to a supplied SqlSugarClient.
 */
namespace DALLALIN.RMS.Business.Dals
{
    public class NotifyMsgBusiness : BaseBusiness
    {
        public NotifyMsgBusiness()
        { }

        public NotifyMsgBusiness(SqlSugarClient db)
        {
            this.SetDbClient(db);
        }
    }
}
