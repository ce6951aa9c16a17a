/*
 * Builds the print data for a takeout delivery bill, maintains kitchen-print offer extensions and
 * kitchen print queues, and supplies the fixed option lists used by print format settings. Each
 * extension ties a dish or dish type to an original kitchen offer. Extensions are validated before
 * they are saved. The active extensions are cached under KitOfferExtendCacheKey:
 * GetPrtKitOfferExtendList fills that cache, and edits and deletes clear it so the next read
 * reloads. Queue rows are created in batches and marked deleted through a status column rather
 * than removed. Success or failure is recorded on the row, and a reprint inserts fresh copies of
 * existing rows.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Business.Infrastructure;
using System.Drawing;
using System.Linq;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.Business.Repositories;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Print;
using System.Net.Http;
using ParameterCollection = Evt.Framework.Common.ParameterCollection;
using OrderBy = Evt.Framework.Common.OrderBy;
using SortTypeEnum = Evt.Framework.Common.SortTypeEnum;
using OrderByCollection = Evt.Framework.Common.OrderByCollection;

namespace DALLALIN.RMS.Business
{
    public partial class PrintBiz : BaseBiz
    {
        /// <summary>
        /// Assembles a SendBillDataSource from the dining order, its takeout record and an optional
        /// member card. order and takeout must be non-null, because their members are read without
        /// checks. The staff list is loaded once and reused for the waiter, cashier and operator
        /// lookups; staff that are not found leave those fields at their defaults.
        /// </summary>
        public SendBillDataSource GetWeMallSendDataSource(DiningOrderInfo order, WemallTakeoutOrderInfo takeout, MemberCardViewModel memberCard)
        {
            SendBillDataSource result = null;
            var staffs = StaffBiz.Instance.FindStaffList();

            result = new SendBillDataSource();
            result.TranFlowNo = order.SerialNumber;
            var waiterId = order.Waiter;
            var waiter = staffs.Find(u => u.StaffId == waiterId);
            if (waiter != null)
            {
                result.WaiterNo = waiter.StaffSerial;
                result.WaiterName = waiter.StaffName;
            }
            // The order's CreatedBy value is matched against StaffId to find the cashier.
            var cashierNo = order.CreatedBy;
            var cashier = staffs.Find(u => u.StaffId == cashierNo);
            if (cashier != null)
            {
                result.CashierNo = cashier.StaffSerial;
                result.CashierName = cashier.StaffName;
            }
            result.OpenTableTime = order.CreatedOn;
            result.SettleTime = order.BillDate;

            int tableId = order.DiningTableId;
            // The table is looked up only for a positive id, so BrandNo and TableName stay unset
            // for orders with no table.
            if (tableId > 0)
            {
                var table = TableBiz.Instance.GetDiningTableById(tableId);
                if (table != null)
                {
                    result.BrandNo = table.TableSerial;
                    result.TableName = table.TableName;
                }
            }

            result.OpenTableNo = order.SerialNumber.ToString(); //先直接将单号复制
            result.PersonNum = (decimal)order.PeopleNum;

            result.MerchantName = ServiceContext.Current.Shop.ShopName;
            result.PrintCount = 1;
            // SnackType is cast to the enum; any value not listed below gets an empty bill type
            // label.
            var snackOrderType = (SnackOrderType)order.SnackType;
            switch (snackOrderType)
            {
                case SnackOrderType.Room:
                    result.SnackBillType = "堂食";
                    break;
                case SnackOrderType.CustomerTake:
                    // The chained assignment writes the same label into both TableName and
                    // SnackBillType, replacing any table name set above.
                    result.TableName = result.SnackBillType = "外带";
                    break;
                case SnackOrderType.Send:
                    result.SnackBillType = "送餐";
                    break;
                case SnackOrderType.ReturnOrder:
                    result.SnackBillType = "快餐" + ROMConfig.ReturnOrderDescption;
                    break;
                default:
                    result.SnackBillType = "";
                    break;
            }

            // The print parameters are needed here because POS_COOK_WITH_PRICE is passed on to the
            // dish list query.
            PrintParamSettingVModel printParam = Instance.GetPrintParamConfig();
            string address = takeout.Address;
            // Address must be non-null here. When it contains "@#", only the text before the first
            // separator is printed, so "A@#B" becomes "A".
            if (takeout.Address.IndexOf("@#") > -1)
            {
                address = takeout.Address.Split("@#")[0];
            }
            result.CustomerAddr = address;
            result.CustomerName = takeout.ContactName;
            result.CustomerPhone = takeout.ContactMobile;
            result.TotalDiscountAmount = order.DiscountAmount;
            result.BillDiscount = order.Discount;

            result.ListOrderDish = GetPrintOrderDishList(order.OrderId, printParam.POS_COOK_WITH_PRICE, DateTime.MinValue);
         
            //操作员
            var tmpOrderDisher = GetDataSourceOrderDisher(result.ListOrderDish, staffs);
            if (tmpOrderDisher != null)
            {
                result.OrderDisher = tmpOrderDisher.StaffSerial;
                result.OrderDisherName = tmpOrderDisher.StaffName;
            }

            result.ServiceCost = order.ServiceFee;
            result.FillMinimumChargeCost = decimal.Zero;
            result.TimeOutCost = decimal.Zero;
            result.ManualCutMoney = order.ManualCutMoney;
            result.OtherCost = decimal.Zero;
            result.ConsumptionAmount = order.ConsumptionAmount;
            result.PreferentialAmount = order.PreferentialAmount;
            result.SmallAmount = order.SmallAmount;
            result.ShowPayAmount = order.NeedPayAmount;

            result.ListPaymentPattern = new List<PaymentPatternPrt>();

            result.MemberCardId = order.MemberCardId;
            result.InvoiceMoney = decimal.Zero;

            result.ListPaymentPattern = GetPrtPaymentPatternList(order.ConsumptionId, DateTime.MinValue);

            if (memberCard != null)
            {
                result.VipName = memberCard.MemberName;
                result.VipCardNo = memberCard.MemberCardNo;
                // The member's mobile is masked by HideMoblie, which also receives the merchant
                // code, rather than being printed raw.
                result.VipPhone = CommonUtil.HideMoblie(memberCard.Mobile, ShopConfig.Instance.MerchantCode);
            }

            #region 获取备注
            string cRemark = takeout.Remark;
            // A null Remark gives an empty message.
            result.CustomerMessage = (cRemark ?? string.Empty).Trim();
            result.TakeoutCreatedOn = takeout.CreatedOn;
            result.TakeoutNo = takeout.Daysn.ToString();
            result.TakeoutLongNo = takeout.OrderId;
            result.TakeoutSource = "聚微量";
            result.ExpectedArrival = "立即送达";
            // The default arrival label is replaced only when the expected time has non-whitespace
            // text; that time is printed with a suffix appended.
            if (!string.IsNullOrWhiteSpace(takeout.ExpectDeliverTime))
            {
                result.ExpectedArrival = takeout.ExpectDeliverTime + "(预订)";
            }
            // For LogisticType 2, 4 or 6 a further suffix is appended to whatever ExpectedArrival
            // already holds, so a booked time can carry both suffixes.
            if (new int[] { 2, 4, 6 }.Contains(takeout.LogisticType))
            {
                result.ExpectedArrival += "(自提)";
            }

            #region 获得聚微量订单序列号
            TakeoutDeliveryInfo takeoutDeliveryInfo = null;
            // The delivery record is looked up by third-party type 8 and the takeout order id as a
            // string; when none exists, no bar code is set.
            takeoutDeliveryInfo = TakeoutDeliveryBiz.Instance.GetByThirdId(8, takeout.OrderId.ToString());
            if (takeoutDeliveryInfo != null)
            {
                // The bar code is "993" followed by the delivery id left-padded with zeros to 20
                // digits. For example, id 57 gives "993" plus eighteen zeros plus "57", 23
                // characters in all.
                result.TakeoutBarCode = "993" + takeoutDeliveryInfo.TakeoutDeliveryId.ToString().PadLeft(20, '0');
            }
            #endregion

            #endregion

            return result;
        }

        /// <summary>
        /// 厨打方案-修改厨打方案扩展
        /// </summary>
        public void EditKitchenOfferExtend(PosKitchenOfferExtendInfo model)
        {
            // StatusCode is forced to 1 before validation, so an edited extension is always saved
            // as active.
            model.StatusCode = 1;
            CheckKitchenOffenExtendValue(model);

            // With ActionType 1 the save is rejected if any other extension exists for the same
            // dish and original offer. In every other case it is rejected only if another
            // forbidding extension exists for that pair. Either way, a forbidding extension must
            // be alone for its dish and original offer.
            if (model.ActionType == 1) //原方案禁打
            {
                ConditionCollection cds = new ConditionCollection();
                cds.Add(new Condition("DishId", model.DishId));
                cds.Add(new Condition("OriginalKitchenOfferId", model.OriginalKitchenOfferId));
                // The record's own id is excluded so that re-saving an unchanged extension does
                // not conflict with itself.
                cds.Add(new Condition("KitchenOfferExtendId", model.KitchenOfferExtendId, OperationType.NotEqual));

                if (GetRepository<PosKitchenOfferExtendInfo>().IsExists(cds))
                {
                    throw new BusinessException("此菜已设置，不允许禁打");
                }
            }
            else
            {
                ConditionCollection cds = new ConditionCollection();
                cds.Add(new Condition("DishId", model.DishId));
                cds.Add(new Condition("OriginalKitchenOfferId", model.OriginalKitchenOfferId));
                cds.Add(new Condition("ActionType", (int)KitchenPrintExtendActionType.Forbid));
                cds.Add(new Condition("KitchenOfferExtendId", model.KitchenOfferExtendId, OperationType.NotEqual));

                if (GetRepository<PosKitchenOfferExtendInfo>().IsExists(cds))
                {
                    throw new BusinessException("此菜已禁打，不允许设置");
                }
            }

            GetRepository<PosKitchenOfferExtendInfo>().Update(model);
            // The cache is cleared after the update so that GetPrtKitOfferExtendList reloads from
            // the repository on its next call.
            RemoveCache(KitOfferExtendCacheKey);
        }

        /// <summary>
        /// 厨打方案-删除厨打方案扩展
        /// </summary>
        public void DeleteKitchenOfferExtendById(int id)
        {
            // Clears the same cache as an edit, so a deleted extension stops appearing in cached
            // reads.
            GetRepository<PosKitchenOfferExtendInfo>().Delete(id);
            RemoveCache(KitOfferExtendCacheKey);
        }

        /// <summary>
        /// Checks the target in priority order: a positive DishId checks the dish, otherwise a
        /// positive DishTypeId checks the category, otherwise the model is rejected. A StatusCode
        /// of 0 counts as missing. The new offer is checked only when its id is positive, but the
        /// original offer is always required.
        /// </summary>
        private void CheckKitchenOffenExtendValue(PosKitchenOfferExtendInfo model)
        {
            if (model.DishId > 0)
            {
                DishInfo dishModel = DishBiz.Instance.GetDish(model.DishId);
                if (dishModel == null || dishModel.StatusCode == 0)
                {
                    throw new BusinessException("出现错误：商品不存在");
                }
            }
            else if (model.DishTypeId > 0)
            {
                // 判断商品类别是否存在
                DishTypeInfo dishTypeModel = DishCategoryBiz.Instance.GetDishTypeById(model.DishTypeId);
                if (dishTypeModel == null || dishTypeModel.StatusCode == 0)
                {
                    throw new BusinessException("出现错误：商品类别不存在");
                }
            }
            else
            {
                throw new BusinessException("出现错误：商品或商品小类不存在");
            }

            // 判断厨打方案
            if (model.KitchenOfferId > 0)
            {
                PosKitchenOfferInfo kitchenOfferModel = GetKitchenOfferInfo(model.KitchenOfferId);
                if (kitchenOfferModel == null || kitchenOfferModel.StatusCode == 0)
                {
                    throw new BusinessException("出现错误：厨打方案不存在");
                }
            }

            PosKitchenOfferInfo originalKitchenOfferModel = null;
            // The local-table offer id has no stored row, so the in-memory
            // PrtUnitl.LocalTableKitchenOfferInfo stands in for the lookup.
            if (model.OriginalKitchenOfferId == PrtUnitl.LocalTableKitchenOfferId) { // 虚拟的本地台厨打方案
                originalKitchenOfferModel = PrtUnitl.LocalTableKitchenOfferInfo;
            }
            else {
                originalKitchenOfferModel = GetKitchenOfferInfo(model.OriginalKitchenOfferId);
            }
            if (originalKitchenOfferModel == null || originalKitchenOfferModel.StatusCode == 0)
            {
                throw new BusinessException("出现错误：原厨打方案不存在");
            }

            // When the original offer's PrintBillType is 999, only the Forbid action is accepted.
            if (originalKitchenOfferModel.PrintBillType == 999 && model.ActionType != (int)KitchenPrintExtendActionType.Forbid)  // 台单方案只能设置为禁打
            {
                throw new BusinessException("出现错误：台单厨打方案只能设置禁打");
            }

        }

        /// <summary>
        /// 获取本机的扩展厨打方案
        /// </summary>
        public List<PosKitchenOfferExtendInfo> GetLocalTablePrtKitOfferExtendList() {

            // Filters the cached list to extensions whose original offer is the local-table offer
            // and whose ActionType is 1; ToList returns a separate list from the one FindAll
            // produced.
            return GetPrtKitOfferExtendList().FindAll(o => o.OriginalKitchenOfferId == PrtUnitl.LocalTableKitchenOfferId && o.ActionType == 1).ToList();
        }

        public List<PosKitchenOfferExtendInfo> GetPrtKitOfferExtendList()
        {
            // Works as a cache-aside read. Only rows with status_code 1 are loaded. An empty
            // result is still a non-null list, so it stays cached until an edit or delete clears
            // the key.
            var prtKitOfferExtendList = GetFromCache<List<PosKitchenOfferExtendInfo>>(KitOfferExtendCacheKey);
            if (prtKitOfferExtendList == null)
            {
                ConditionCollection cds = new ConditionCollection();
                cds.Add(new Condition("status_code", 1));
                prtKitOfferExtendList = GetRepository<PosKitchenOfferExtendInfo>().ListModel(cds);

                SetCacheValue(KitOfferExtendCacheKey, prtKitOfferExtendList);
            }
            return prtKitOfferExtendList;
        }
        /// <summary>
        /// 判断当前厨打方案扩展是否已存在
        /// </summary>
        public bool IsKitOfferExtendExists(PosKitchenOfferExtendInfo model)
        {
            // Unlike the check in EditKitchenOfferExtend, this query also matches ActionType and
            // the new KitchenOfferId. The dish and dish type filters are appended only when their
            // ids are positive.
            var sql = string.Format(@"SELECT 1 FROM `kitchen_offer_extend` WHERE 
                        original_kitchen_offer_id={0} 
                        AND action_type={1} 
                        AND kitchen_offer_id={2} AND status_code=1
                        {3}
                        {4}"
                        , model.OriginalKitchenOfferId
                        , model.ActionType
                        , model.KitchenOfferId
                        , model.DishId > 0 ? string.Format(" and dish_id={0}", model.DishId) : ""
                        , model.DishTypeId > 0 ? string.Format(" and dish_type_id={0}", model.DishTypeId) : "");
            // Returns true only when the scalar converts to 1, that is, when the SELECT produced a
            // row.
            return GetRepository<PosKitchenOfferExtendInfo>().DBManager.IData.ExecuteScalar(sql).ToInt() == 1;
        }

        public List<PosPrinterInfo> FindPrinterFromKitOffer()
        {
            return Repositories.PrintRepository.Instance.FindPrinterFromKitOffer();
        }
        /// <summary>
        /// 创建厨打本地队列
        /// </summary>
        public List<KitLocalPrtQueueInfo> CreateLocalKitPrtQueue(List<KitPrtQueueInfo> list)
        {
            // Null or empty input returns an empty list without touching the database.
            List<KitLocalPrtQueueInfo> listNew = new List<KitLocalPrtQueueInfo>();
            if (list == null || list.Count <= 0)
                return listNew;
            list.ForEach(model =>
            {
                // Each local row copies the queue's content fields, starts with IsPrintAgain 0 and
                // StatusCode 1, keeps the source CreatedBy and is stamped with the current RMS
                // time.
                listNew.Add(new KitLocalPrtQueueInfo
                {
                    BillDishCount = model.BillDishCount,
                    BillDishNames = model.BillDishNames,
                    BillDishUnit = model.BillDishUnit,
                    BillType = model.BillType,
                    DiningTableName = model.DiningTableName,
                    IsPrintAgain = 0,
                    KitOfferId = model.KitOfferId,
                    KitType = model.KitType,
                    OrderTime = model.OrderTime,
                    PrintContent = model.PrintContent,
                    StatusCode = 1,
                    TerminalId = model.TerminalId,
                    PrtSort = model.PrtSort,
                    CreatedBy = model.CreatedBy,
                    CreatedOn = RMSDateTime.Now,
                });
            });
            // The rows are inserted in one batch, and the same objects are returned to the caller.
            GetRepository<KitLocalPrtQueueInfo>().CreateBatch(listNew);
            return listNew;
        }
        /// <summary>
        /// 更新本地厨打队列为已补打
        /// </summary>
        public void UpdateLocalKitPrtQueueIsPrintAgain(List<KitLocalPrtQueueInfo> list)
        {
            // At least one row is required; an empty selection throws instead of running an UPDATE
            // with an empty IN list.
            if (list == null || list.Count < 1)
            {
                throw new BusinessException("请选择需要补打的数据！");
            }

            // Builds a quoted, comma-separated id list; for ids 3 and 5 the loop gives "'3','5',",
            // and TrimEnd then removes the trailing comma.
            var ids = string.Empty;
            list.ForEach(o =>
            {
                ids += "'" + o.KitPrtQueueId.ToString() + "',";
            });
            ids = ids.TrimEnd(',');
            var sql = string.Format(@"UPDATE kit_local_prt_queue SET is_print_again = 1 WHERE kit_prt_queue_id IN ({0})", ids);
            // Runs through the shared DbUtil data manager rather than a repository, so no model or
            // cache is involved.
            Infrastructure.DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }

        public void CreateKitPrtQueue(List<KitPrtQueueInfo> list)
        {
            // An empty or null list is a no-op.
            if (list == null || list.Count <= 0)
                return;

            GetRepository<KitPrtQueueInfo>().CreateBatch(list);
        }
        public Color GetFontColor(PrtColor prtColor)
        {
            // Any PrtColor value not listed falls back to black.
            Color tempColor = Color.Black;
            switch (prtColor)
            {
                case PrtColor.Black:
                    tempColor = Color.Black;
                    break;
                case PrtColor.Red:
                    tempColor = Color.Red;
                    break;
                case PrtColor.Bule:
                    tempColor = Color.Blue;
                    break;
                case PrtColor.Purple:
                    tempColor = Color.Purple;
                    break;
                case PrtColor.Yellow:
                    tempColor = Color.Yellow;
                    break;
                case PrtColor.Orange:
                    tempColor = Color.Orange;
                    break;
                case PrtColor.Green:
                    tempColor = Color.Green;
                    break;

            }
            return tempColor;
        }

        public void DeleteKitPrtQueueBeforeDays(int before)
        {
            if (before < 0)
                return;

            // The cutoff is one second before midnight of today minus (before - 1) days. With
            // before 1 it is yesterday 23:59:59; with before 3 it is 23:59:59 three days ago; with
            // before 0 it is today 23:59:59. Negative values return without deleting.
            var date = DateTime.Today.AddDays(0 - (before - 1));
            DateTime beforeDateTime = date.AddSeconds(-1);
            PrintRepository.Instance.DeleteKitPrtQueueBeforeDate(beforeDateTime);
        }

        /// <summary>
        /// 批量删除打印队列
        /// </summary>
        /// <param name="list"></param>
        public void DelKitPrtQueueList(List<KitPrtQueueInfo> list)
        {
            // Each row is marked deleted one by one; the individual results are ignored, and a
            // null list throws.
            list.ForEach(o =>
            {
                DelKitPrtQueue(o);
            });
        }

        /// <summary>
        /// 删除打印队列
        /// 逻辑删除
        /// </summary>
        /// <param name="printQueue"></param>
        /// <returns></returns>
        public bool DelKitPrtQueue(KitPrtQueueInfo printQueue)
        {
            // This is a logical delete. QueueDelStatus is set to 1 on the caller's own object, and
            // only that column is written for the matching id. The method returns true when at
            // least one row changed.
            ConditionCollection cds = new ConditionCollection();
            cds.Add(new Condition("kit_prt_queue_id", printQueue.KitPrtQueueId));
            printQueue.QueueDelStatus = 1;
            return GetRepository<KitPrtQueueInfo>().Update(printQueue, cds, "QueueDelStatus") > 0;
        }


        public bool UpdateKitQueue(KitPrtQueueInfo kitPrtQueueInfo)
        {
            ConditionCollection cds = new ConditionCollection();
            cds.Add(new Condition("kit_prt_queue_id", kitPrtQueueInfo.KitPrtQueueId));
            // PrintStatus 1 writes the success columns (print time, actual printer, back-print
            // flag); any other status writes the failure count, reason and auto-reprint flag
            // instead. The method always returns true.
            if (kitPrtQueueInfo.PrintStatus == 1)
            {
                GetRepository<KitPrtQueueInfo>().Update(kitPrtQueueInfo, cds, "PrintStatus,PrintTime,RealPrinterId,IsBackPrint");
            }
            else
            {
                GetRepository<KitPrtQueueInfo>().Update(kitPrtQueueInfo, cds, "PrintStatus,FailCount,FailReason,IsAutoReprint");
            }
            return true;
        }

        /// <summary>
        /// 查询待打印的打印队列列表
        /// </summary>
        /// <returns></returns>
        public List<KitPrtQueueInfo> FindKitPrintQueueListForPrint()
        {
            // Pending rows are those not yet printed, not deleted, assigned a printer and active.
            ConditionCollection cds = new ConditionCollection();
            cds.Add(new Condition("PrintStatus", 0));
            cds.Add(new Condition("QueueDelStatus", 0));
            cds.Add(new Condition("PrinterId", 0, OperationType.NotEqual));
            cds.Add(new Condition("StatusCode", 1));

            // Rows with the fewest failures come first, then the oldest, then those with the
            // lowest PrtSort; only the first page of 100 is returned.
            OrderByCollection orders = new OrderByCollection();
            orders.Add(new OrderBy { FieldName = "fail_count", SortType = SortTypeEnum.ASC });
            orders.Add(new OrderBy { FieldName = "CreatedOn", SortType = SortTypeEnum.ASC });
            orders.Add(new OrderBy { FieldName = "PrtSort", SortType = SortTypeEnum.ASC });//添加打印序号排序
            return GetRepository<KitPrtQueueInfo>().ListModel(1, 100, null, cds, orders);
        }

        /// <summary>
        /// 查询打印队列
        /// </summary>
        /// <param name="queryModel"></param>
        /// <returns></returns>
        public List<KitPrtQueueInfo> FindKitPrintQueue(KitPrintQuery queryModel)
        {
            // The order-time range is always applied. A negative PrintStatus or BillType, an empty
            // name or bill number, or a non-positive printer id leaves that filter out.
            ConditionCollection cds = new ConditionCollection();
            cds.Add(new Condition("order_time", "start_time", queryModel.Start, OperationType.GreaterThan));
            cds.Add(new Condition("order_time", "end_time", queryModel.End, OperationType.LessThan));

            if (queryModel.PrintStatus >= 0)
            {
                cds.Add(new Condition("print_status", queryModel.PrintStatus));
            }

            if (queryModel.BillType >= 0)
            {
                cds.Add(new Condition("bill_type", queryModel.BillType));
            }

            if (!string.IsNullOrEmpty(queryModel.TableName))
            {
                cds.Add(new Condition("dining_table_name", queryModel.TableName, OperationType.Like));
            }

            if (!string.IsNullOrEmpty(queryModel.DishName))
            {
                cds.Add(new Condition("bill_dish_names", queryModel.DishName, OperationType.Like));
            }

            if (queryModel.PrinterId > 0)
            {
                // A single printer id is still passed with the In operator.
                cds.Add(new Condition("printer_id", queryModel.PrinterId, OperationType.In), Clause.And);
            }

            if (!string.IsNullOrWhiteSpace(queryModel.BillNo))
            {
                cds.Add(new Condition("serial_no", queryModel.BillNo, OperationType.Like));
            }

            OrderByCollection order = new OrderByCollection();
            order.Add(new OrderBy { FieldName = "OrderTime", SortType = SortTypeEnum.DESC });

            // Results are sorted newest first, and a page size of int.MaxValue returns every
            // match.
            return GetRepository<KitPrtQueueInfo>().ListModel(1, int.MaxValue, null, cds, order);
        }


        /// <summary>
        /// 补打打印队列
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool RePrintKitPrintQueue(List<KitPrtQueueInfo> list)
        {
            // Each selected row is reloaded by id; rows that no longer exist are skipped.
            List<KitPrtQueueInfo> listCreate = new List<KitPrtQueueInfo>();
            list.ForEach(o =>
            {
                ConditionCollection cds = new ConditionCollection();
                cds.Add(new Condition("kit_prt_queue_id", o.KitPrtQueueId));
                KitPrtQueueInfo printQueue = GetRepository<KitPrtQueueInfo>().GetModel(cds);
                if (printQueue != null)
                {
                    // Zeroing KitPrtQueueId makes the insert create new rows, leaving the
                    // originals untouched. The copies are reset to pending and flagged as
                    // reprints, while FailCount and other fields keep their loaded values, and
                    // FailCount still decides their place in FindKitPrintQueueListForPrint
                    // ordering.
                    printQueue.KitPrtQueueId = 0;
                    printQueue.IsReprint = 1;
                    printQueue.PrintStatus = 0;
                    printQueue.FailReason = string.Empty;
                    printQueue.RealPrinterId = 0;
                    printQueue.QueueDelStatus = 0;
                    printQueue.PrintTime = DateTime.MinValue;
                    listCreate.Add(printQueue);
                }
            });
            GetRepository<KitPrtQueueInfo>().Create(listCreate);
            return true;
        }
        /// <summary>
        /// 返字典
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, decimal> GetFontSizeDic()
        {
            // A new dictionary is built on each call. Plain sizes map to the number in their
            // label, while the entries for multiplied height or width map to negative values
            // instead.
            return new Dictionary<string, decimal>()
            {
               { "9号(标准)",9},
               { "10号",10},
               { "12号",12},
               { "16号",16},
               { "18号(双倍高/双倍宽)",-4},
               { "20号",20},
               { "22号",22},
               { "24号",24},
               { "28号(三倍高/三倍宽)",-7},
               { "36号(四倍高/四倍宽)",-20},
               { "双倍高",-2},
               { "双倍宽",-3},
               { "三倍高",-5},
               { "三倍宽",-6}
            };
        }
        /// <summary>
        /// 返回数字显示格式数组
        /// </summary>
        /// <returns></returns>
        public string[] GetDecimalFormatArray()
        {
            // These are .NET custom numeric format strings; "###.##%" multiplies the value by 100
            // before formatting.
            return new string[]{
                "#,##0.00",
                "##0.00",
                "##0.##",
                "#,##0.##",
                "#,##0.0",
                "##0.0",
                "###.##%",
                "##0.###",
                "##0"
            };
        }
        /// <summary>
        /// 返回日期显示格式化数组
        /// </summary>
        /// <returns></returns>
        public string[] GetDateFormatArray()
        {
            // These are .NET custom date and time format strings, returned as a new array on each
            // call.
            return new string[]{
                    "yyyy-MM-dd HH:mm:ss",
                    "yyyy-MM-dd",
                    "yy-MM-dd",
                    "MM-dd",
                    "MM-dd HH:mm",
                    "yyyy-MM-dd HH:mm",
                    "HH:mm:ss"
            };
        }
        /// <summary>
        /// 返回分割线显示格式化数组
        /// </summary>
        /// <returns></returns>
        public string[] GetSpliteFormatArray(PageWidthType pageWidthType = PageWidthType.Width80)
        {
            // Each divider pattern is cut by CutBRightString to the byte length that PrtUnitl
            // reports for the page width.
            int length = PrtUnitl.GetByteLengthByPageWidth(pageWidthType);

            return new string[]{
                      "------------------------------------------".CutBRightString(length),
                      "—————————————————————".CutBRightString(length),
                      "— — — — — — — — — — — — — — ".CutBRightString(length),
                      "— - — - — - — - — - — - — - — - —".CutBRightString(length),
                      "·····················".CutBRightString(length),
                      "==========================================".CutBRightString(length)
            };
        }
        public string[] GetDisplayFormat(DataFormatType dataType)
        {
            // A split line always uses the default page width here, and an unlisted type returns
            // null.
            switch (dataType)
            {
                case DataFormatType.DecimalType:
                    return Instance.GetDecimalFormatArray();
                case DataFormatType.DateType:
                    return Instance.GetDateFormatArray();
                case DataFormatType.SplitLineType:
                    return Instance.GetSpliteFormatArray();
                default:
                    return null;
            }
        }

        public PosPrintFormatMasterInfo FindPrintFormatMasterById(long masterId)
        {
            // Searches the list returned by FindPrintFormatMasterList and returns null when no
            // master has the id.
            return FindPrintFormatMasterList().Find(o => o.PrintFormatMasterId.Equals(masterId));
        }
    }
}
