/*
 * Refreshes a consumption's shop cart, then either deletes the cart record or keeps it by
 * refreshing the table's cart, depending on the order property and the online config's
 * AutoClearTable setting.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Business.Dals;
using SqlSugar;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        public async Task RefreshShopCart(ConsumptionLogic logic, long operatorId, string operatorName, SqlSugarClient db)
        {
            OrderBusiness oDal = new(db);
            // Runs the overload with the shared _orderLogic first, so the cart is refreshed before
            // its status is reset and it is removed.
            await RefreshShopCart(logic, _orderLogic, operatorId, operatorName, db);

            _shopCartInfo.StatusCode = 0;

            // Orders other than 堂食 always lose their cart record.
            if (logic.Consumption.OrderProperty != OrderPropertyType.堂食)
            {
                await oDal.DeleteAsync(_shopCartInfo);
            }
            else
            {
                // For 堂食, the cart is deleted only when AutoClearTable equals 1; any other value
                // keeps it.
                if (DataCache.Instance.OnlineConfig.AutoClearTable == 1)
                {
                    await oDal.DeleteAsync(_shopCartInfo);

                }
                else
                {
                    await RefreshStandShopCart(logic.Consumption.Id, db, null);
                }
            }
        }
    }
}
