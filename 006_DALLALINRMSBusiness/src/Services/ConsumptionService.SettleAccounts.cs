/*
 * Settles a dining consumption. It first rejects the call while cart items remain, when stored and
 * in-memory payments disagree in count, or when any amount is still owed, and it does this before
 * any row is written. It then stamps completion, staff, terminal, business-date and timing data on
 * the consumption and copies those values onto every order. Next it persists orders, dish items,
 * fees and promotions, awards member score, and saves the consumption and any changed payments.
 * Finally it updates related tables, staff authorisation totals, payment records and the operation
 * log, and triggers sync. Shared state comes from the class: `this.db`, `shopCartLogic` and the
 * operator id and name.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Mutates `logic` in place and writes through `this.db`. Later steps read values that
        /// earlier steps set, so reordering the blocks changes what gets stored.
        /// </summary>
        public async Task SettleAccountsAsync(ConsumptionLogic logic)
        {
            // All three rejection checks come before the first database write, so a rejected
            // settlement leaves stored rows untouched by this method.
            if (logic.HasShopCartItem)
            {
                throw new MessageException("存在购物车商品，不能结账");
            }
            var isAutoClearTable = DataCache.Instance.OnlineConfig.AutoClearTable == (int)YesOrNoDesc.Yes;
            var orderBusiness = new OrderBusiness(this.db);
            #region 支付信息
            // Only rows with Normal status are loaded. Copies of them are merged into
            // `logic.Pays`, so stored payments are reflected in memory before the count check.
            var oldPayInfos = orderBusiness.Query<PosConsumptionPayInfo>(t => t.ConsumptionId == logic.Consumption.Id && t.StatusCode == (int)StatusCode.Normal);
            logic.AddOrChangePays(oldPayInfos.Select(payInfo => ObjectCopyUtil.CopyFrom<PosConsumptionPayInfo, ConsumptionPayData>(payInfo)).ToList());

            // After the merge, the in-memory list must match the stored rows one for one. For
            // example, 2 stored rows and 3 in-memory payments throws, because one payment was
            // never stored.
            if (oldPayInfos.Count != logic.Pays.Count)
            {
                throw new MessageException("支付信息有误，请重新选择支付方式！");
            }
            #endregion
            // Any non-zero value blocks settlement, whether it is positive or negative.
            if (logic.TotalObligationAmount != 0)
            {
                throw new MessageException("订单存在待收金额，不能结账！");
            }
            logic.Consumption.ConsumptionStatus = DiningOrderStatus.Complete;
            logic.Consumption.BillDate = DateTime.Now;
        
            // 正常结账
            if (logic.Consumption.CheckoutStaffId == 0)
            {
                // A zero id marks a first checkout. On a resettle the original checkout staff is
                // kept, while the last-checkout staff below always becomes the current operator.
                logic.Consumption.CheckoutStaffId = operatorId;
                logic.Consumption.CheckoutStaffName = operatorName;
            }
            // Without a request terminal the checkout terminal falls back to 0 and an empty name.
            logic.Consumption.CheckoutTerminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0;
            logic.Consumption.CheckoutTerminalName = ServiceContext.Current?.RequestTerminal?.Name ?? "";
            logic.Consumption.LastCheckoutStaffId = operatorId;
            logic.Consumption.LastCheckoutStaffName = operatorName;
            logic.Consumption.SyncStatus = (int)ConsumptionSyncStatus.UnSync;




            // A cross-day resettle keeps the consumption's original business date.
            // `CheckoutBusinessDate`, set below, always takes the current date either way.
            if (logic.Consumption.IsCrossDayResettle == 0)
            {
                // 营业日信息
                logic.Consumption.BusinessDate = DataCache.Instance.CurrentBusinessDate;
            }

            logic.Consumption.CheckoutBusinessTimespanName = DataCache.Instance.GetCurrentBusinessTimespan()?.DisplayName ?? "";
            logic.Consumption.CheckoutBusinessDate = DataCache.Instance.CurrentBusinessDate;
            // The result is Yes when any payment is flagged cross-day, and No otherwise.
            logic.Consumption.IsCrossDayPay = logic.Pays?.Any(t => t.IsCrossDayPay == (int)YesOrNoDesc.Yes) == true ? (int)YesOrNoDesc.Yes : (int)YesOrNoDesc.No;

            // 结账终端信息
            logic.Consumption.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
            logic.Consumption.TerminalName = ServiceContext.Current.RequestTerminal.Name;
            // Yes when at least one order has timer charges.
            logic.Consumption.HasTimerCharge = logic.Orders.Any(t => t.HasTimerCharge == (int)YesOrNoDesc.Yes) ? (int)YesOrNoDesc.Yes : (int)YesOrNoDesc.No;
            logic.Consumption.EndTime = RMSDateTime.Now;

            // Whole minutes, truncated. A begin time of 12:00:00 and an end time of 13:29:50 give
            // 89.
            logic.Consumption.TotalMinutes = (int)(logic.Consumption.EndTime - logic.Consumption.BeginTime).TotalMinutes;

            // Minutes since midnight at checkout, so 14:35 gives 875.
            logic.Consumption.CheckoutPointTime = (int)RMSDateTime.Now.TimeOfDay.TotalMinutes;
            // -1 means use the checkout point time. 0 means derive the value from `CreatedOn`. Any
            // other value is kept.
            if (logic.Consumption.CreatePointTime == -1)
            {
                logic.Consumption.CreatePointTime = logic.Consumption.CheckoutPointTime;
            }
            else if (logic.Consumption.CreatePointTime == 0)
            {
                logic.Consumption.CreatePointTime = (int)logic.Consumption.CreatedOn.TimeOfDay.TotalMinutes;
            }
            // Only a counter clear-table consumption on its first settlement takes the current
            // business timespan. If no timespan is current, the existing values stay.
            if (logic.Consumption.OrderProperty == OrderPropertyType.CounterClearTable && logic.Consumption.ResettleCount == 0)
            {
                var businessTimespanData = DataCache.Instance.GetCurrentBusinessTimespan();
                if (businessTimespanData != null)
                {
                    logic.Consumption.BusinessTimespanId = businessTimespanData.BusinessTimespanId;
                    logic.Consumption.BusinessTimespanName = businessTimespanData.DisplayName;
                }
            }

            #region 订单1
            // Each order receives the consumption's settlement values, so order rows and the
            // consumption row agree on staff, terminal, timespan and dates.
            List<PosOrderInfo> upOrderInfos = new List<PosOrderInfo>();
            foreach (var item in logic.Orders)
            {
                // 设置售卖日
                if (logic.Consumption.IsCrossDayResettle == 0)
                {
                    // 设置和支付信息一样即可
                    item.Order.BusinessDate = logic.Consumption.BusinessDate;
                }
                // -1 inherits the consumption's point time, which was already resolved above. This
                // block therefore has to run after the consumption's own point time is set.
                if(item.Order.CreatePointTime == -1)
                {
                    item.Order.CreatePointTime = logic.Consumption.CreatePointTime;
                }
                else if(item.Order.CreatePointTime == 0)
                {
                    item.Order.CreatePointTime = (int)item.Order.CreatedOn.TimeOfDay.TotalMinutes;
                }
                // The checkout timespan and business date are those of the checkout terminal and
                // are shared by all orders.
                item.Order.CheckoutBusinessTimespanName = logic.Consumption.CheckoutBusinessTimespanName;
                item.Order.CheckoutBusinessDate = logic.Consumption.CheckoutBusinessDate;
                // 结账终端的所属营业时段、营业日
                item.Order.CheckoutPointTime = logic.Consumption.CheckoutPointTime;
                // 2级单据最后一次结账修改时间，为了售卖数据统计服务按照单据精确结账时间查询数据
                item.Order.EndTime = logic.Consumption.EndTime;

                // Every order gets the same bill date, end time and checkout point as the
                // consumption.
                item.Order.BillDate = logic.Consumption.BillDate;



                item.Order.ConsumptionId = logic.Consumption.Id;
                item.Order.CardId = logic.Consumption.CardId;
                item.Order.MemberId = logic.Consumption.MemberId;
                item.Order.OrderStatus = DiningOrderStatus.Complete;
                // 营业时间信息
                item.Order.TotalMinutes = (int)(item.Order.EndTime - item.Order.BeginTime).TotalMinutes;
                item.Order.CheckoutStaffId = logic.Consumption.CheckoutStaffId;
                item.Order.CheckoutStaffName = logic.Consumption.CheckoutStaffName;
                item.Order.LastCheckoutStaffId = logic.Consumption.LastCheckoutStaffId;
                item.Order.LastCheckoutStaffName = logic.Consumption.LastCheckoutStaffName;
                item.Order.BusinessTimespanId = logic.Consumption.BusinessTimespanId;
                item.Order.BusinessTimespanName = logic.Consumption.BusinessTimespanName;
                item.Order.HasTimerCharge = logic.Consumption.HasTimerCharge;
                item.Order.ConsumptionSerialNumber = logic.Consumption.SerialNumber;
                item.Order.CheckoutTerminalId = logic.Consumption.CheckoutTerminalId;
                item.Order.CheckoutTerminalName = logic.Consumption.CheckoutTerminalName;
                item.Order.IsCrossDayPay = logic.Consumption.IsCrossDayPay;
                item.Order.LockStatus = (int)LockStatus.UnSyncLock;
                // This only ever sets Yes. An order that already has Yes keeps it even when
                // neither condition holds.
                if (isAutoClearTable == true || logic.Consumption.OrderProperty == OrderPropertyType.CounterClearTable)
                {
                    item.Order.IsClearTable = (int)YesOrNoDesc.Yes;
                }



                // Orders without their own serial number take the consumption's.
                if (string.IsNullOrWhiteSpace(item.Order.SerialNumber))
                {
                    item.Order.SerialNumber = logic.Consumption.SerialNumber;
                }

                // `Storageable` inserts the row when its key is new and updates it otherwise. The
                // copy that was stored is also kept in `upOrderInfos`.
                var order = ObjectCopyUtil.CopyFrom<OrderData, PosOrderInfo>(item.Order);
                this.db.Storageable<PosOrderInfo>(order).ExecuteCommand();
                upOrderInfos.Add(order);
            }
            #endregion

            #region 菜品
            // 菜品信息重新赋值
            var itemDatas = new List<PosOrderDishInfo>();
            // Only Dish-type items are written back. `Updateable` changes existing rows only, so
            // it adds no new items.
            var newItems = logic.OrderItems.Where(t => t.ItemType == (int)OrderDishType.Dish);
            foreach (var item in newItems)
            {
                var sameCachedDish = shopCartLogic.OrderItems.FirstOrDefault(t => t.Dish.DishItemObjectId == item.Dish.DishItemObjectId);
                // Each dish item is copied into its table entity field by field.
                itemDatas.Add(ObjectCopyUtil.CopyFrom<OrderItemData, PosOrderDishInfo>(item));
            }
            if (!itemDatas.IsNullOrEmpty())
            {
                this.db.Updateable<PosOrderDishInfo>(itemDatas).ExecuteCommand();
            }
            #endregion

            #region 单据收费
            // Fee rows are written back with an update in the same way as dish items.
            List<PosOrderFeeInfo> feeInfos = new List<PosOrderFeeInfo>();
            foreach (var item in logic.OrderFees)
            {
                feeInfos.Add(ObjectCopyUtil.CopyFrom<OrderFeeData, PosOrderFeeInfo>(item));
            }
            if (!feeInfos.IsNullOrEmpty())
            {
                this.db.Updateable<PosOrderFeeInfo>(feeInfos).ExecuteCommand();
                var orderIds = feeInfos.Select(t => t.Id).ToList();
            }
            #endregion

            #region 促销
            // 删除旧促销数据
            var deleteResult = await orderBusiness.DeleteAsync<PosConsumptionPromoInfo>(t => t.ConsumptionId == logic.Consumption.Id);
            // 构建促销
            var insertPromoInfos = new List<PosConsumptionPromoInfo>();
            // Promotions are replaced wholesale: every stored promotion of this consumption is
            // deleted above, then reinserted with fresh snowflake ids. Promotion ids therefore
            // change on each settlement.
            foreach (var promoData in logic.ConsumptionPromos)
            {
                var item = ObjectCopyUtil.CopyFrom<ConsumptionPromoData, PosConsumptionPromoInfo>(promoData);
                item.Id = SnowFlakeUtil.GetId();
                item.StatusCode = (int)StatusCode.Normal;
              
                // A null spec name is stored as an empty string.
                item.SpecName ??= string.Empty;
           
                insertPromoInfos.Add(item);
            }
            if (!insertPromoInfos.IsNullOrEmpty())
            {
                this.db.Insertable<PosConsumptionPromoInfo>(insertPromoInfos).ExecuteCommand();
            }


            #endregion

            #region 重算积分

            // Called after the order, item, fee and promotion rows are written and before score is
            // computed.
            RecalculateAccountAmounts(logic.Consumption.Id, this.db);
            // Score is handled only when a member card is attached.
            if (logic.CardInfo != null)
                {
                    // `CommitScore` returns the earned score and reports its description through
                    // `scoreDesc`.
                    logic.Consumption.Score = CommitScore(logic, out string scoreDesc);
                    if (logic.Consumption.Score > 0)
                    {
                        // The trade number is the shop code followed by a new snowflake id, which
                        // keeps it distinct on every settlement.
                        logic.Consumption.ScoreTradeNo = $"{logic.Consumption.ShopCode}{SnowFlakeUtil.GetId()}";


                        // The score payload is serialized to JSON. That JSON is stored, signed
                        // with the consumption id through `SignScoreData`, and marked unsynced, so
                        // the score row can be sent later.
                        var data = new ScoreDataVModel
                        {
                            CardId = logic.CardInfo.CardId,
                            ConsumptionId = logic.Consumption.Id,
                            ConsumptionSerial = logic.Consumption.SerialNumber,
                            CreateDate = RMSDateTime.Now,
                            MemberId = logic.CardInfo.MemberId,
                            Score = logic.Consumption.Score,
                            IsRefund = false,
                            BusinessDate= DataCache.Instance.CurrentBusinessDate,
                            HandoverId = await HandoverService.GetCurrentHandoverIdAsync()
                        };
                        string json = JsonConvert.SerializeObject(data);

                        data = null;

                        // The row always carries a fresh id, so `Storageable` inserts a new score
                        // record.
                        this.db.Storageable<PosConsumptionScoreInfo>(new PosConsumptionScoreInfo
                        {
                            CreatedOn = RMSDateTime.Now,
                            Id = SnowFlakeUtil.GetId(),
                            ScoreData = json,
                            ConsumptionId = logic.Consumption.Id,
                            ErrMsg = string.Empty,
                            ScoreDesc = scoreDesc,
                            SuccessResult = string.Empty,
                            TradeNo = logic.Consumption.ScoreTradeNo,
                            VoucherNo = string.Empty,
                            SignData = SignScoreData(logic.Consumption.Id, json),
                            SyncStatus = (int)ConsumptionSyncStatus.UnSync
                        }).ExecuteCommand();
                    }
                    // A card snapshot is recorded even when no score was earned.
                    // `CscoreLargeAmount` is the card's score plus this consumption's score, for
                    // example 120 + 15 = 135.
                    logic.Consumption.CardAfterTradeData = JsonConvert.SerializeObject(new
                    {
                        Score = logic.CardInfo.Score,
                        CScore = logic.Consumption.Score,
                      
                        MemberName = logic.CardInfo.MemberName,
                        CardFaceNo = logic.CardInfo.CardFaceNo,
                        Mobile = logic.CardInfo.Mobile,
                        CscoreLargeAmount = logic.CardInfo.Score + logic.Consumption.Score
                    });
                    scoreDesc = null;
                }

                #endregion
                #region 消费信息
                // The consumption is saved only after the score fields and card snapshot are set,
                // so they are stored with it.
                var consumptionInfo = ObjectCopyUtil.CopyFrom<ConsumptionData, PosConsumptionInfo>(logic.Consumption);
            this.db.Storageable<PosConsumptionInfo>(consumptionInfo).ExecuteCommand();

            #region 消费支付
            List<PosConsumptionPayInfo> updatePays = new List<PosConsumptionPayInfo>();

            // Each payment is matched to `shopCartLogic.Pays` by `PayObjectId`. Only payments
            // missing there or differing from that copy are updated.
            foreach (var payInfo in logic.Pays)
            {
                var oldPay = shopCartLogic.Pays.FirstOrDefault(t => t.PayObjectId == payInfo.PayObjectId);
                bool isChange = oldPay == null || !ObjectCopyUtil.AreEqual(payInfo.Pay, oldPay);
                if (isChange == true)
                {
                    updatePays.Add(ObjectCopyUtil.CopyFrom<ConsumptionPayData, PosConsumptionPayInfo>(payInfo.Pay));
                }

            }

            if (!updatePays.IsNullOrEmpty())
            {
                this.db.Updateable<PosConsumptionPayInfo>(updatePays).ExecuteCommand();
            }
            #endregion



            // Both helpers receive the stored consumption copy and run after the consumption and
            // payment rows are written.
            SetPayAmount(logic, consumptionInfo, this.db);
            UpdateConsumptionStatData(logic, consumptionInfo, this.db);
            // The serial number and business date are stamped on the child tables only when this
            // is not a cross-day resettle. The payment table gets only the serial number. A null
            // serial becomes an empty string.
            if (consumptionInfo.IsCrossDayResettle == (int)YesOrNoDesc.No )
            {           
            await this.db.Ado.ExecuteCommandAsync(@"
UPDATE `pos_order_log` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate  WHERE consumption_id = @consumptionId;
UPDATE `pos_consumption_promo` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate  WHERE consumption_id = @consumptionId;
UPDATE `pos_takeout_delivery` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate  WHERE consumption_id = @consumptionId;
UPDATE `pos_consumption_pay` SET `consumption_serial_number`=@serialNumber WHERE consumption_id = @consumptionId;
UPDATE `pos_order_dish` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate  WHERE consumption_id = @consumptionId;
UPDATE `pos_order_fee` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate WHERE consumption_id = @consumptionId;
UPDATE `pos_consumption_deposit` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate  WHERE consumption_id = @consumptionId;
",
                new SugarParameter("@serialNumber", consumptionInfo.SerialNumber ?? ""),
                new SugarParameter("@businessDate", consumptionInfo.BusinessDate.ToDateString()),
                new SugarParameter("@consumptionId", consumptionInfo.Id));

         


            }

            #endregion


            #region 授权金额统计
            // Authorisation amounts are not accumulated for LvQi consumptions.
            if (consumptionInfo.OrderProperty != (int)OrderPropertyType.LvQi)
            {
                // Per-staff amounts are derived from the order items and the promotions.
                var staffAmounts = GetStaffAmount(logic.OrderItems, logic.ConsumptionPromos);
                if (!staffAmounts.IsNullOrEmpty())
                {

                    var staffIds = staffAmounts.Select(t => t.StaffId).Distinct().ToList();
                    // The business date is turned into an integer in yyyyMMdd form, which is the
                    // day key of the map rows.
                    var date = consumptionInfo.BusinessDate.ToString("yyyyMMdd").ToInt();
                    var dbmapinfo = await orderBusiness.QueryAsync<PosStaffAuthorizerAmountMapInfo>(t => t.Date == date && staffIds.Contains(t.StaffId));


                    foreach (var amount in staffAmounts)
                    {
                        // Rows are matched by staff id alone. A new row starts at 0 and is added
                        // to the list, so several amounts for the same staff add up on one row. An
                        // existing row keeps its permission type.
                        var existRow = dbmapinfo.Find(c => c.StaffId == amount.StaffId);
                        if (existRow == null)
                        {
                            existRow = new PosStaffAuthorizerAmountMapInfo
                            {
                                Id = SnowFlakeUtil.GetId(),
                                BrandId = consumptionInfo.BrandId,
                                CreatedBy = ServiceContext.Current?.User?.StaffId ?? 0,
                             
                                StaffId = amount.StaffId,
                                CreatedName = ServiceContext.Current?.User?.DisplayName ?? "",
                                CreatedOn = RMSDateTime.Now,
                                Date = date,
                                ModifiedOn = RMSDateTime.Now,
                                OrgId = consumptionInfo.OrgId,
                                ShopCode = consumptionInfo.ShopCode,
                                ShopName = consumptionInfo.ShopName,
                                StatusCode = (int)StatusCode.Normal,
                                Amount = 0,
                                PremissionType = (int)amount.PermissionType
                            };
                            dbmapinfo.Add(existRow);
                        }
                        existRow.Amount += amount.Amount;
                    }
                    // New and existing rows are written together: new rows are inserted and
                    // existing ones are updated.
                    this.db.Storageable<PosStaffAuthorizerAmountMapInfo>(dbmapinfo).ExecuteCommand();
                }
            }
            #endregion
            // Receives the payment rows loaded at the start, from before this settlement.
            SaveConsumptionPayRecords(consumptionInfo, oldPayInfos, this.db);
            // `PaidDesc` must hold a JSON list of paid entries. Each entry is written as
            // name:amount, and the entries are joined by commas in the log text.
            await SaveOrderOperationLogByConsumption(db, LogOperationType.SettleAccount, logic, $"消费金额:{logic.Consumption.TotalActualAmount},支付信息:{string.Join(",", JsonConvert.DeserializeObject<List<ConsumptionPaidDescVModel>>(logic.Consumption.PaidDesc).Select(t => t.PayName + ":" + t.Amount))}", true);
            // Sync is triggered last, after every write above.
            await TriggerConsumptionSync(consumptionInfo, this.db).ConfigureAwait(false);


        }
    }
}
