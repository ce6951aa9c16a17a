/*
 * Manages pre-orders attached to a consumption: each one keeps its dishes as JSON in DishData and
 * moves from PreSubmit through Submit to Imported. The set of pre-orders is loaded at
 * construction, and their payment mappings are read lazily on first use. A single loaded pre-order
 * can be rendered as a pre-settlement cash bill limited to its own dishes and mapped payments. A
 * submitted pre-order can be imported into the consumption's order inside a database transaction,
 * and kitchen and table bills are printed after the commit.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    public class PreConsumptionService
    {
        public List<PreConsumptionInfo> PreConsumptions { get; set; } = new List<PreConsumptionInfo>();
        /// <summary>
        /// Filled on the first read of PaymentMapping from the pre-orders loaded at that moment.
        /// Later changes to PreConsumptions, or mappings added by SavePayMapping, do not refresh
        /// it.
        /// </summary>
        private List<PreConsumptionPayMappingInfo> _paymentMapping;
        public List<PreConsumptionPayMappingInfo> PaymentMapping
        {
            get
            {
                if (_paymentMapping == null)
                {
                    _paymentMapping = GetPaymentMappings();
                }
                return _paymentMapping;

            }
        }
        public PreConsumptionInfo PreSubmitInfo
        {
            // Returns the first pre-order still in the 待下单 state, or null when none is held.
            get { return PreConsumptions.Find(o => o.PreStatus == (int)PreConsumptionStatus.PreSubmit); }
        }
        /// <summary>
        /// A null status loads every pre-order of the consumption; otherwise only those in the
        /// given status are loaded.
        /// </summary>
        public PreConsumptionService(long consumptionId, PreConsumptionStatus? status, bool autoCreate = true)
        {
            if (status != null)
            {
                PreConsumptions = PreConsumptionBiz.Instance.GetByConsumptionIdAndStatus(consumptionId, status.Value);
                // With 待下单 and autoCreate, there is always one pre-order in that state after
                // construction: an empty one is stored and added if none exists.
                if (status == PreConsumptionStatus.PreSubmit && autoCreate == true && PreSubmitInfo == null)
                {
                    // The new pre-order starts with an empty JSON dish list and PreConsumptionId
                    // 0. The same object is added to PreConsumptions after Create, so anything
                    // Create sets on it is seen by later calls.
                    PreConsumptionInfo info = new PreConsumptionInfo()
                    {
                        ConsumptionId = consumptionId,
                        CreatedBy = (int)Business.Infrastructure.ServiceContext.Current.User.StaffId,
                        CreatedOn = RMSDateTime.Now,
                        DishData = "[]",
                        ImportStaffId = 0,
                        ImportTime = RMSDateTime.Now,
                        PreConsumptionId = 0,
                        PreStatus = (int)PreConsumptionStatus.PreSubmit,
                        SerialNumber = "",
                        StatusCode = 1,



                    };
                    PreConsumptionBiz.Instance.Create(info);
                    PreConsumptions.Add(info);
                }
            }
            else
            {
                PreConsumptions = PreConsumptionBiz.Instance.GetByConsumptionId(consumptionId);
            }

        }

        /// <summary>
        /// The list holds just the result of GetById, which meets the single-entry requirement of
        /// GetPreConsumptionPrintData.
        /// </summary>
        public PreConsumptionService(long preConsumptionId)
        {
            PreConsumptions = new List<PreConsumptionInfo>() { PreConsumptionBiz.Instance.GetById(preConsumptionId) };

        }

        public PGrid GetPreConsumptionPrintData(long cashBillId)
        {
            // Printing needs exactly one loaded pre-order, as with the id constructor; zero or
            // several entries throw.
            if (PreConsumptions.Count != 1)
            {
                throw new MessageException("数据错误,找到下单数据");
            }
            PreConsumptionInfo preInfo = PreConsumptions[0];

            var orderDishes = GetOrderDishes(preInfo);
            ConsumptionSettle settle = null;
            settle = new ConsumptionSettle(preInfo.ConsumptionId, SettleMode.SnackDining, LoadROMDataType.FromROM);
            //清空用户点菜数据,只有结算中的菜品，如果没有使用下单菜品，将无法支付

            settle.Orders.ForEach(o => o.AllDishes = new List<OrderDishViewModel>());
            // A payment is kept only if some mapping has its PaymentId. The filter is applied to
            // each payment item's list and to the consumption-level list.
            var paymapings = this.PaymentMapping;
            //只保留这次点菜的支付方式
            settle.PaymentItems.ForEach(pay =>
            {
                pay.Payments.RemoveAll(t => !paymapings.Exists(p => p.PaymentId == t.PaymentId));
            });
            settle.ConsumptionPayments.RemoveAll(t => !paymapings.Exists(p => p.PaymentId == t.PaymentId));
            //清空点菜数据
            UserOrderDishDataBiz.Instance.ClearOrderData();
            //重新添加用户点菜页面的数据
            BusinessService.Instance.AddDishToOrderData(preInfo.ConsumptionId, orderDishes, false, true);
            // Amounts are recomputed while the pre-order's dishes sit in the user order data, and
            // the clear that follows empties that data again once they are computed.
            settle.RefreshAllAmount();
            UserOrderDishDataBiz.Instance.ClearOrderData();

            // The mode is switched to PreSettle after the amounts are computed and before the
            // print source is built from the settlement's first order.
            settle.Mode = SettleMode.PreSettle;
            CashDataSource source = ConsumptionSettle.GetPrintSourceOfReadPay(settle, settle.Orders[0], settle.MemberCardInfo, true);
            PrintBiz.Instance.SetCashDataSourceTicketPayment(ref source);
            // Each print raises PrintCount by one and writes back only that column.
            preInfo.PrintCount++;
            PreConsumptionBiz.Instance.Update(preInfo, "PrintCount");
            return PrtEngine.Instance.GetCashBill(new List<CashDataSource> { source }, cashBillId);

        }
        public List<OrderDishViewModel> GetOrderDishes(PreConsumptionInfo info)
        {
            // DishData holds the JSON list written by SavePreSumbitDishes, and a new pre-order's
            // "[]" yields an empty list.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<OrderDishViewModel>>(info.DishData);
        }
        public void SavePreSumbitDishes(List<OrderDishViewModel> dishes)
        {
            var preSubmitInfo = PreSubmitInfo;
            // Without a pre-order in the 待下单 state the dishes are silently not saved.
            if (preSubmitInfo != null)
            {
                preSubmitInfo.DishData = Newtonsoft.Json.JsonConvert.SerializeObject(dishes);
                PreConsumptionBiz.Instance.Update(preSubmitInfo);

            }
        }

        private List<PreConsumptionPayMappingInfo> GetPaymentMappings()
        {

            List<PreConsumptionPayMappingInfo> result = new List<PreConsumptionPayMappingInfo>();
            // With no loaded pre-orders the query is skipped and an empty list is returned.
            if (PreConsumptions != null && PreConsumptions.Count > 0)
            {
                result = PreConsumptionBiz.Instance.GetPayMapping(PreConsumptions.Select(o => o.PreConsumptionId).ToList());

            }
            return result;

        }
        /// <summary>
        /// Links a payment to the given pre-order through its PreConsumptionId, and the cached
        /// PaymentMapping list is left unchanged.
        /// </summary>
        internal void SavePayMapping(long paymentId, PreConsumptionInfo preSubmitInfo)
        {
            PreConsumptionBiz.Instance.Create(new PreConsumptionPayMappingInfo()
            {
                CreatedBy = (int)Business.Infrastructure.ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                MappingId = 0,
                PaymentId = paymentId,
                PreConsumptionId = preSubmitInfo.PreConsumptionId,
                StatusCode = 1
            });
        }
        public void Import(PreConsumptionInfo info)
        {
            // Only a pre-order in the Submit state can be imported; any other state throws before
            // anything is changed.
            if (info.PreStatus != (int)PreConsumptionStatus.Submit)
            {
                throw new MessageException("状态不正确，不允许操作");
            }
            try
            {
                // The status update is made on a deep copy, so the caller's info object keeps its
                // old PreStatus, ImportStaffId and ImportTime.
                var copyInfo = ObjectCopyUtil.DeepCloneByEmit(info);
                // OrderBy on a bool puts false before true, so an order whose IsMain is not 1 is
                // picked first, and the main order is picked only when no other order exists.
                var order = OrderBiz.Instance.GetOrdersByConsumptionId(copyInfo.ConsumptionId).OrderBy(o => o.IsMain == 1).FirstOrDefault();
                var dishes = GetOrderDishes(info);

                DbUtil.DataManager.BeginTransaction();
                // Imported dishes keep the pre-order's creator, while the importing staff member
                // is recorded separately in ImportStaffId.
                dishes.ForEach(o => o.CreatedBy = info.CreatedBy);

                ConsumptionOrder.LockOrder(order.OrderId);

                var result = BusinessService.Instance.CreateDiningOrderDish(new SaveOrderDishViewModel()
                {
                    IsAllowBill = true,
                    IsFromDCB = false,
                    IsPrintKit = true,
                    IsPrintTableBill = false,
                    IsSnack = false,
                    IsUseTran = false,
                    NeedCheckPrice = false,
                    OrderDishes = dishes,
                    OrderIds = new List<long> { order.OrderId },
                    SaleOutCanOrder = true,
                    SaleOutContinue = true,
                    SaleOutDishes = new List<OrderDishViewModel>()
                });
                copyInfo.PreStatus = (int)PreConsumptionStatus.Imported;
                copyInfo.ImportStaffId = (int)Business.Infrastructure.ServiceContext.Current.User.StaffId;
                copyInfo.ImportTime = RMSDateTime.Now;
                PreConsumptionBiz.Instance.Update(copyInfo, "PreStatus,ImportStaffId,ImportTime");
                List<PreConsumptionDishMappingInfo> dishMappings = new List<PreConsumptionDishMappingInfo>();
                dishes.ForEach(dish =>
                {

                    // One mapping row per imported dish links its OrderDishId, read from the same
                    // dish objects passed to CreateDiningOrderDish, to the pre-order.
                    dishMappings.Add(new PreConsumptionDishMappingInfo()
                    {
                        CreatedBy = (int)Business.Infrastructure.ServiceContext.Current.User.StaffId,
                        CreatedOn = RMSDateTime.Now,
                        MappingId = 0,
                        OrderDishId = dish.OrderDishId,
                        PreConsumptionId = copyInfo.PreConsumptionId,
                        StatusCode = 1
                    });
                });
                PreConsumptionBiz.Instance.CreateDishMapping(dishMappings);
                // Printing runs only after the commit, using the kitchen texts and order data in
                // the result; a null result skips printing.
                DbUtil.DataManager.CommitTransaction();
                if (result != null)
                {
                    var prtOrders = result.Data;

                    LocalPrint.Instance.PrintLocalKitBill(result.ListPrtGridText, DeviceConfig.Default);
                    PrintService.Instance.PrintLocalTableBill(prtOrders);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, the transaction is rolled back, and the original
                // exception is rethrown.
                LogUtil.Error("导入数据错误", ex);
                DbUtil.DataManager.RollbackTransaction();

                throw;
            }

        }
    }
}
