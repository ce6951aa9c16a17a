/*
 * Print data access with constructors only; one binds a given SqlSugar client.
 */
using SqlSugar;

namespace DALLALIN.RMS.Business.Dals
{
    public class PrintBusiness : BaseBusiness
    { 
        public PrintBusiness() { }

        public PrintBusiness(SqlSugarClient db)
        {
            SetDbClient(db);
        }
    }
}
