/*
 * Sends a settled bill to Kingdee Stars as a sales order and an outbound order, on a background
 * task so that checkout does not wait for it. PostData maps the bill header, dishes and payments
 * into an order. It uses KingdeeStarsService lookups for the customer, warehouse, unit, material,
 * settle account and pay type IDs. It then uploads the order twice and writes a JSON copy. Each
 * failure writes a file in a shared folder, and the file's suffix records which step failed.
 * PostFailData later reads those files, retries the matching step and deletes each file whose
 * retry succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using static DALLALIN.RMS.Services.ExternalSystems.KingdeeStarsService;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostDataForSettledKingdeeStarsOpenApi : INewExternalDataForSettled
    {
        /// <summary>
        /// Folder under the app base directory that both methods share. The suffixes .errordertxt,
        /// .erroutordertxt and .errbilltxt mark retry work, and .txt holds the record of each
        /// order.
        /// </summary>
        private static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "KingdeeStarsOpenApi");

        /// <summary>
        /// Only PostFailData checks this; PostData builds and uploads the order regardless.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return KingdeeStarsService.Intance.Enable;
            }
        }
        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments, List<OrderDishViewModel> dishes)
        {
            //先保存数据到文件中
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            // 异步，不应该写在主业务，会影响客户数据结果及结账速度
            Task.Factory.StartNew(() =>
            {
                // Each bill's files are named from its serial number, an underscore, then the bill
                // date as 14 digits, so a retried bill reuses the same names.
                string fileName = Path.Combine(filePath, consumption.SerialNumber + "_" + consumption.BillDate.ToString("yyyyMMddHHmmss"));
                order _order = new order();
                try
                {
                    _order.billsource = "ISV";
                    _order.billdate = consumption.BillDate;
                    _order.customerid_id = KingdeeStarsService.Intance.GetCustomerId("线下POS");

                    _order.billstockid_id = KingdeeStarsService.Intance.GetWarehouseId("新吧台");
                    _order.outsidepkid = consumption.SerialNumber;
                    _order.ignorewarn = true;

                    // Both totals take the bill's amount due rather than a sum of the dish lines,
                    // so they need not equal price times quantity summed over the lines.
                    _order.totalamount = consumption.NeedPayAmount;
                    _order.totalinsamount = consumption.NeedPayAmount;

                    _order.material_entity = new List<orderdish>();
                    if (dishes != null && dishes.Count > 0)
                    {
                        dishes.ForEach((dish) =>
                        {
                            // 退菜
                            if(dish.DishNum<=0 || dish.DishNum - dish.DishReturnCount <= 0)
                            {
                                // Skips lines that are fully returned. DishNum 2 with
                                // DishReturnCount 2 gives 0 and is dropped, while DishNum 3 with 1
                                // returned is sent with qty 2.
                                return;
                            }
                            orderdish _orderdish = new orderdish();
                            // The unit is looked up from the portion name and also passed to
                            // GetDish, so the material ID depends on both the dish name and the
                            // unit.
                            long unitId = KingdeeStarsService.Intance.GetUnitId(dish.DishPortions);

                            _orderdish.materialid_id = KingdeeStarsService.Intance.GetDish(dish.DishName, unitId);
                            _orderdish.price = dish.DishPrice;
                            _orderdish.qty = dish.DishNum - dish.DishReturnCount;
                            _orderdish.unit_id = unitId;

                            // Every line ships from the order's warehouse, and its tax price
                            // equals its price.
                            _orderdish.stockid_id = _order.billstockid_id;
                            _orderdish.taxprice = _orderdish.price;
                            
                            _order.material_entity.Add(_orderdish);
                        });
                    }
                    // Payment mapping has its own catch. A lookup that throws stops the loop but
                    // keeps the payments already added, and the order is still uploaded without
                    // the rest.
                    try
                    {
                        _order.payment_entry = new List<orderpayment>();
                        if (payments != null && payments.Count > 0)
                        {
                            payments.ForEach((orderpayment) =>
                            {
                                PaymentPatternInfo payInfo = PaymentPatternBiz.Instance.GetById(orderpayment.PaymentTypeId);
                                if(payInfo == null)
                                {
                                    // Payments whose type has no payment pattern are left out of
                                    // the order.
                                    return;
                                }
                                long settleaccountid_id = KingdeeStarsService.Intance.GetSettleAccountId(payInfo.PaymentPatternName,payInfo.PaymentPatternSerial);
                                long paytypeid_id = KingdeeStarsService.Intance.GetPayTypeId(payInfo.PaymentPatternName);
                                decimal paid_amount = orderpayment.ActuallyPayMoney;
                                _order.payment_entry.Add(new orderpayment { settleaccountid_id=settleaccountid_id,paytypeid_id=paytypeid_id,paid_amount=paid_amount});
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("获取或保存金蝶星辰结算方式error", ex);
                    }

                    // This stays 0 when SaveOrder throws, and the outbound upload still runs,
                    // because the two uploads are retried separately.
                    long id = 0;
                    try
                    {
                        id = KingdeeStarsService.Intance.SaveOrder(_order);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("上传金蝶星辰数据(销售订单)error", ex);
                        // The whole built order is stored, so the retry resends it without redoing
                        // any lookup.
                        SerializerUtil.SerializeToFileWithJSON(_order, fileName + ".errordertxt");
                    }
                    try
                    {
                        KingdeeStarsService.Intance.SaveOutBoundOrder(_order);
                    }
                    catch(Exception ex)
                    {
                        LogUtil.Error("上传金蝶星辰数据(销售出库单)error", ex);
                        SerializerUtil.SerializeToFileWithJSON(_order, fileName + ".erroutordertxt");
                    }

                    // The saved order ID goes only into the .txt record, because it is set after
                    // the error files are written.
                    _order.id = id;                   
                    SerializerUtil.SerializeToFileWithJSON(_order, fileName + ".txt");
                }
                catch (Exception ex)
                {
                    LogUtil.Error("上传金蝶星辰数据error", ex);
                    // A lookup that fails before the uploads leaves the order incomplete, so the
                    // bill itself is saved and PostFailData builds and sends it again.
                    SerializerUtil.SerializeToFileWithJSON(Tuple.Create(consumption, payments, dishes), fileName + ".errbilltxt");
                }

            });
        }

        public void PostFailData()
        {
            if (IsEnabled == false)
            {
                return;
            }

            // Copies the shared folder path into a local variable of the same name.
            string filePath = PostDataForSettledKingdeeStarsOpenApi.filePath;
            if(!Directory.Exists(filePath))
            {
                return;
            }
            
            // Sales orders are retried before outbound orders, and each file is retried on its
            // own; a failure leaves the file in place for the next call.
            var orderFiles= Directory.GetFiles(filePath, "*.errordertxt");
            
            foreach (var fileName in orderFiles)
            {
                try
                {
                    order orderInfo = SerializerUtil.DeserializeFormFileWithJSON<order>(fileName);
                    var id = KingdeeStarsService.Intance.SaveOrder(orderInfo);
                    // The file is deleted only after SaveOrder returns, and the new ID is not
                    // stored.
                    File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("上传金蝶星辰数据(销售订单)error", ex);
                }
            }
            var outOrderFiles= Directory.GetFiles(filePath, "*.erroutordertxt");
            foreach (var fileName in outOrderFiles)
            {
                try
                {
                    order orderInfo = SerializerUtil.DeserializeFormFileWithJSON<order>(fileName);
                    KingdeeStarsService.Intance.SaveOutBoundOrder(orderInfo);
                    File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("上传金蝶星辰数据(销售订单)error", ex);
                }
            }
            // Bills whose order could not be built are built and sent again from the start; a new
            // failure saves them again under the same name, so the file is removed first.
            var billFiles = Directory.GetFiles(filePath, "*.errbilltxt");
            foreach (var fileName in billFiles)
            {
                try
                {
                    var bill = SerializerUtil.DeserializeFormFileWithJSON<Tuple<ConsumptionInfo, List<ConsumptionPaymentInfo>, List<OrderDishViewModel>>>(fileName);
                    // A file that deserializes to null is kept and read again on later calls.
                    if (bill != null)
                    {
                        File.Delete(fileName);
                        // PostData runs on a background task, so this returns before the upload
                        // finishes. A file from a new failure is not in billFiles, which was
                        // gathered earlier, so it waits for the next call.
                        PostData(bill.Item1, bill.Item2, bill.Item3);
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("上传金蝶星辰数据error", ex);
                }
            }
        }
    }
}
