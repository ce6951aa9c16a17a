/*
 * Fetches orders waiting for import, imports each dining order through an externally registered
 * delegate, and uploads the result status. SetImportDiningOrderAction must run before importing,
 * because ImportDiningOrder calls the stored delegate for each order. Orders that are not dining
 * orders are skipped and no status is uploaded for them.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services.Wct
{
    public class WctService:BaseService
    {
        /// <summary>
        /// A single static slot shared by every caller in the process; the most recent Set call
        /// wins.
        /// </summary>
        static Func<long,WctOrderDataModel, Task<WctOrderImportResultVModel>>? ImportDiningOrderAction;

        public static void SetImportDiningOrderAction(Func<long, WctOrderDataModel, Task<WctOrderImportResultVModel>> importDiningOrderAction)
        {
            ImportDiningOrderAction = importDiningOrderAction;
        }

        public static async Task ImportWctOrder()
        {
            var orders = await new WctApi().GetWaitImportOrders();
            if (orders == null || orders.Count == 0)
            {
                return;
            }

            foreach (var order in orders)
            {
                try
                {
                    switch (order.OrderType)
                    {
                        case Models.Enums.Wct.WctOrderType.Dining:
                            await ImportDiningOrder(order);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged and the loop goes on, so one bad order does not block
                    // the rest.
                    LogUtil.Error($"导入微餐厅订单[{order.WctOrderId}]失败", ex);
                    continue;
                }
            }
        }

        public static async Task ImportDiningOrder(WaitImportOrdersResponseModel order)
        {
            var api=new WctApi();
            var orderData= CompressUtil.UnCompressStrByLZ4Messpack<WctOrderDataModel>(order.OrderData);
            //尝试导入订单，如果报库存不足，则重试三次
            WctOrderImportResultVModel importRes=await ImportDiningOrderAction?.Invoke(order.Id, orderData);
            if (importRes.Status==Models.Enums.Wct.WctOrderImportStatus.StockNotEnough)
            {
                //重试三次
                int tryCount = 3;
                // These three attempts follow the first one, so the delegate runs at most four
                // times per order, and the last result is the one reported.
                for (int i = 0; i < tryCount; i++)
                {
                    importRes=await ImportDiningOrderAction?.Invoke(order.Id, orderData);
                    if (importRes.Status != Models.Enums.Wct.WctOrderImportStatus.StockNotEnough)
                    {
                        break;
                    }
                }
            }
            // The final status is uploaded even when it is a failure or still StockNotEnough.
            await api.UploadOrderImportStatus(new Models.ParamModel.Wct.UploadOrderImportStatusRequestModel
            {
                Id = order.Id,
                Status = importRes.Status,
                ErrorMsg = importRes.ErrMsg,
                ImportLogId=importRes.ImportLogId,
                ConsumptionId=importRes.ConsumptionId
            });
        }

        public static async Task<bool> CheckIsHandleByWctOrderId(long wctOrderId)
        {
            // Returns true only when a matching PosWctOrderInfo row has Status 2 and StatusCode 1.
            return await new CommonBusiness().ExistsAsync<Models.Entitys.PosWctOrderInfo>(t => t.WctOrderId == wctOrderId&&t.Status==2&&t.StatusCode==1);
        }
    }
}
