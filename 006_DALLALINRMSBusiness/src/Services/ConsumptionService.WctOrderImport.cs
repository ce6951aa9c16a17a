/*
 * Records an incoming scan-to-order order in pos_wct_order and then either leaves it for staff to
 * import or imports it at once through BeginImportWctOrder. Null config values are normalised
 * first, then the log row is looked up by WctOrderId. If that row has status 2, it returns success
 * straight away. If there is no row, it creates one with a data type and any add-on error, and may
 * stop with WAIT_IMPORT after notifying staff. Any exception is logged and returned as IMPORT_FAIL
 * rather than thrown. The shorter overload runs the same path under operator id 0 and a fixed
 * system name.
 */
using Dapper;
using DocumentFormat.OpenXml.Drawing.Charts;
using Flurl.Http;
using Flurl.Http.Configuration;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using SqlSugar;
using System.Collections.Concurrent;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Web;
using static DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using static DALLALIN.RMS.Common.Extends.EnumExtend;
using static DALLALIN.RMS.Models.Consts.PartnerOperateStatisticsConst;
using static DALLALIN.RMS.Models.ConstYml.AppSettingsModel;
using static DALLALIN.RMS.Models.ViewModels.OrderModels.OfflineDataStatusDetailVModel;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 扫码点餐订单导入服务
        /// </summary>
        /// <returns>返回 导入结果</returns>
        public static async Task<WctOrderImportResultVModel> ImportWctOrder(long onlineDataId, WctOrderDataModel orderData, int operatorId, string operatorName)
        {
            WctOrderImportResultVModel result = new WctOrderImportResultVModel();
            try
            {
                BaseService.BuildServieContext();

                // Null config values are normalised on the order, on each pay's Pay, and on every
                // dish and promo before the order data is serialised into the log row or imported.
                CommonUtil.HandConfigNullValue(orderData.Order);
                foreach (var item in orderData.OrderPays)
                {
                    CommonUtil.HandConfigNullValue(item.Pay);
                }
                foreach (var item in orderData.OrderDishes)
                {
                    CommonUtil.HandConfigNullValue(item);
                }
                foreach (var item in orderData.OrderPromos)
                {
                    CommonUtil.HandConfigNullValue(item);
                }


                OrderBusiness orderBusiness = new OrderBusiness();

                //1 已导入
                var wctOrder = orderBusiness.QueryFirstOrDefault<PosWctOrderInfo>(t => t.WctOrderId == orderData.WctOrderId);
                // Status 2 means this order was already imported, so the existing log id is
                // returned as success and nothing is imported again. A row with any other status
                // skips creation and the notify branch and goes straight to a fresh import
                // attempt.
                if (wctOrder?.Status == 2)
                {
                    result.ImportLogId = wctOrder.Id;
                    result.Status = WctOrderImportStatus.IMPORT_SUCCESS;
                    return result;
                }
                else if (wctOrder is null)
                {
                    // A new log row starts at Status 1 and StatusCode 1 and keeps the whole order
                    // serialised in OrderData, so a waiting order can be imported later from this
                    // row.
                    PosWctOrderInfo wctOrderInfo = new PosWctOrderInfo()
                    {
                        BusinessDate = DataCache.Instance.CurrentBusinessDate,
                        Id = SnowFlakeUtil.GetId(),
                        OnlineDataId = onlineDataId,
                        WctOrderId = orderData.WctOrderId,
                        Status = 1,
                        CreatedBy = operatorId,
                        CreatedOn = DateTime.Now,
                        CreatedOrg = ShopConfig.Instance.OrgId,
                        OrderData = JsonConvert.SerializeObject(orderData),
                        ModifiedBy = 0,
                        ModifiedOn = DateTime.Now,
                        StatusCode = 1,
                        MemberMobile = orderData.Order.MemberMobile,
                        MemberName = orderData.Order.MemberName,
                        WctOrderSerial = orderData.SerialNumber,
                        OrderAmount = orderData.Order.TotalActualAmount,
                        OrderTime = orderData.OrderTime,
                        IsNewOrder = orderData.IsNewOrder,
                        OrderProperty = (int)orderData.Order.OrderProperty,
                        TableName = orderData.Order.TableName,
                        ConsumptionSerialNumber = string.Empty
                    };
                    wctOrder = wctOrderInfo;

                    // Only an add-on order (IsNewOrder 0) that names a consumption is checked. A
                    // missing consumption, or one at or past STATUS_DELETED, only sets ErrMsg on
                    // the log row, and the row is still created.
                    if (orderData.Order.ConsumptionId > 0 && orderData.IsNewOrder == 0)
                    {
                        var consumption = orderBusiness.GetById<PosConsumptionInfo>(orderData.Order.ConsumptionId, "");
                        wctOrder.ConsumptionSerialNumber = consumption?.SerialNumber ?? "";
                        if (consumption is null)
                        {
                            wctOrder.ErrMsg = "消费单不存在";
                        }
                        else if (consumption.ConsumptionStatus >= (int)ConsumptionStatus.STATUS_DELETED)
                        {
                            wctOrder.ErrMsg = "消费单已结账或作废";
                        }
                    }


                    // DataType (数据类型: 1=菜品订单, 2=菜品订单+预付金订单, 3=预付金订单)
                    if (orderData.OrderPays?.Count > 0)
                    {
                        if (orderData.OrderDishes?.Count > 0)
                        {
                            wctOrder.DataType = 2;
                        }
                        else
                        {
                            wctOrder.DataType = 3;
                        }
                    }
                    else if (orderData.OrderDishes?.Count > 0)
                    {
                        wctOrder.DataType = 1;
                    }
                    else
                    {
                        // Neither pays nor dishes gives 0, which is outside the three listed
                        // types; for example, pays with no dishes gives 3.
                        wctOrder.DataType = 0;
                    }

                    // The row is inserted before any notification or import, so its id exists for
                    // the notify payload and for the consumption_id read after import.
                    orderBusiness.Create(wctOrder);

                    //如果是扫码点餐模式（2），并且有点菜明细。 则推送通知和语音
                    if (DataCache.Instance.WctConfig.OrderReceivingMethod == 2 && !orderData.OrderDishes.IsNullOrEmpty())
                    {
                        // When orders are received by scan-to-order (2) and dishes are present,
                        // nothing is imported here. Staff get a notice carrying the order id and
                        // log id, a voice prompt and a list refresh, and the caller gets
                        // WAIT_IMPORT.
                        NotifyMsgService.AddNotifyMsg(new NotifyMsgVModel
                        {
                            Content = $"您有一笔扫码点餐订单需导入，请及时处理！",
                            NotifyMsgLevel = BusinessLogicCommon.Enums.NotifyMsg.NotifyMsgLevel.INFO,
                            NotifyMsgType = BusinessLogicCommon.Enums.NotifyMsg.NotifyMsgType.POS_WCT_DATA,
                            RelationData = JsonConvert.SerializeObject(new WctDataNoteVModel
                            {
                                WctOrderId = wctOrder.WctOrderId,
                                WctOrderLogId = wctOrder.Id
                            }
                            ),
                            TargetId = ShopConfig.Instance.OrgId
                        });
                        // The null-conditional invoke makes the voice prompt and the refresh do
                        // nothing when no client handler is registered.
                        ClientBusinessDelegate.PlayVoice?.Invoke("您有一笔扫码点餐订单需要导入", 1, true);
                        //刷新数据
                        ClientBusinessDelegate.SendNeedImportWctOrderRefreshMsg?.Invoke();

                        result.ImportLogId = wctOrder.Id;
                        result.Status = WctOrderImportStatus.WAIT_IMPORT;
                        return result;
                    }
                }


                // Set before importing, so the log id is also returned when the import fails or
                // throws.
                result.ImportLogId = wctOrder.Id;
                var ret = await BeginImportWctOrder(orderData, operatorId, operatorName);

                // BeginImportWctOrder returns empty or whitespace text on success and error text
                // on failure.
                if (!ret.IsNullOrWhiteSpace())
                {
                    result.ErrMsg = ret;
                    result.Status = WctOrderImportStatus.IMPORT_FAIL;
                }
                else
                {
                    // After a successful import the consumption_id column is read back from this
                    // log row; a null or unconvertible value gives 0.
                    result.ConsumptionId = TryConvertUtil.ToLong(orderBusiness.AdoGetScalar($"SELECT consumption_id FROM pos_wct_order WHERE id={wctOrder.Id}"), 0);
                    result.Status = WctOrderImportStatus.IMPORT_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the database calls above, becomes IMPORT_FAIL
                // with its message; ImportLogId keeps whatever was set before the failure.
                LogUtil.Error("订单导入异常！", ex);
                result.ErrMsg = ex.Message;
                result.Status = WctOrderImportStatus.IMPORT_FAIL;
            }

            return result;
        }


        /// <summary>
        /// Entry point for system-triggered imports: the same flow with operator id 0 and a fixed
        /// system operator name.
        /// </summary>
        public static async Task<WctOrderImportResultVModel> ImportWctOrder(long onlineDataId, WctOrderDataModel orderData)
        {
            var result = await ImportWctOrder(onlineDataId, orderData, 0, "系统服务");
            return result;
        }
    }
}
