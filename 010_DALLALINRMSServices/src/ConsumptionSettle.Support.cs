/*
 * Covers actions of ConsumptionSettle outside the main settle flow: selecting a payment method and
 * checking orders. It also toggles the free service fee and free minimum charge, sets manual
 * rounding-off, and creates a default cash payment. Other members queue inventory consumption
 * records, return member-card and online payments, and prepare a pre-settlement upload for a pay
 * QR code. Each of the three setters checks orders, saves only its named columns with SyncStatus
 * set, and reloads through Refresh. The two refund methods call the remote service before opening
 * any distributed transaction, which they open only when useTran is true. They run the returned
 * SQL on RZB, update the local payment, and on error clear pools, roll back and rethrow as
 * MessageException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle
    {
        /// <summary>
        /// 选中付款方式：之后的 PaymentAmount 等操作作用于它(SelectedPayment)。传入 null 时不选中任何付款方式。
        /// </summary>
        /// <param name="payment">付款方式</param>
        public void SelectPaymentItem(SettlePayment payment)
        {
            // Nothing happens when payment methods aren't loaded, not even selecting the passed
            // one.
            if (PaymentItems == null)
            {
                return;
            }
            // Every method is deselected first, so afterwards the passed one is the only one
            // selected.
            PaymentItems.ForEach(o => o.IsSelected = false);
            if (payment != null)
            {
                payment.IsSelected = true;
            }
        }

        /// <summary>
        /// 付款前检查账单下的订单：订单须仍存在；未结账的账单中，订单不能已被其他终端结账
        /// </summary>
        private void CheckOrders()
        {
            foreach (var order in Orders)
            {
                // Each order is read back from the database, so a change made by another terminal
                // is caught. A StatusCode other than 1 counts as deleted.
                DiningOrderInfo dbOrder = OrderBiz.Instance.GetOrder(order.Order.OrderId);
                if (dbOrder == null || dbOrder.StatusCode != 1)
                {
                    throw new MessageException("订单[" + order.Order.SerialNumber + "]不存在或已删除，请刷新");
                }
                // An already-settled bill skips the finished-order check, because its orders are
                // over by then.
                if (!IsSettled && dbOrder.OrderStatus == (int)DiningOrderStatus.Over)
                {
                    throw new MessageException("订单[" + order.Order.SerialNumber + "]已结账，请刷新");
                }
            }
        }

        /// <summary>
        /// 设置是否免收服务费，保存后重新加载账单金额
        /// </summary>
        /// <param name="isFree">是否免收</param>
        public void SetServiceFreeStatus(bool isFree)
        {
            CheckOrders();
            Consumption.IsFreeServiceFee = isFree ? 1 : 0;
            // Setting SyncStatus flags the bill for upload. Only the named columns are written
            // before Refresh reloads the amounts.
            Consumption.SyncStatus = (int)SyncStatus.Yes;
            ConsumptionBiz.Instance.UpdateConsumption(Consumption, "IsFreeServiceFee,SyncStatus");
            Refresh();
        }

        /// <summary>
        /// 设置是否免收最低消费补齐，保存后重新加载账单金额
        /// </summary>
        /// <param name="isFree">是否免收</param>
        public void SetMinimumChargeStatus(bool isFree)
        {
            CheckOrders();
            Consumption.IsFreeMinCharge = isFree ? 1 : 0;
            Consumption.SyncStatus = (int)SyncStatus.Yes;
            ConsumptionBiz.Instance.UpdateConsumption(Consumption, "IsFreeMinCharge,SyncStatus");
            Refresh();
        }

        /// <summary>
        /// 设置手工抹零金额(0 为取消抹零)，记录授权人，保存后重新加载账单金额
        /// </summary>
        /// <param name="amount">抹零金额</param>
        /// <param name="authorId">授权人</param>
        public void SetManualCutMoney(decimal amount, int authorId)
        {
            if (amount < 0)
            {
                throw new MessageException("抹零金额不能小于0");
            }
            // Zero always passes because it cancels rounding. A positive amount must be strictly
            // below the payable amount before manual rounding; with 100.5 payable, 0.5 passes and
            // 100.5 fails.
            if (amount > 0 && amount >= TotalPayableAmountNotForManualCutAmount)
            {
                throw new MessageException("抹零金额不能大于等于应付金额");
            }
            CheckOrders();
            Consumption.ManualCutMoney = amount;
            // The authorizer is cleared when rounding is cancelled, so a zero amount never keeps
            // an old authorizer.
            Consumption.CutAuthorizer = amount > 0 ? authorId : 0;
            Consumption.SyncStatus = (int)SyncStatus.Yes;
            ConsumptionBiz.Instance.UpdateConsumption(Consumption, "ManualCutMoney,CutAuthorizer,SyncStatus");
            Refresh();
        }

        /// <summary>
        /// 生成一条现金付款记录(账单没有任何付款记录时用，保证每张账单至少有一条付款)
        /// </summary>
        /// <param name="zeroAmount">true 为 0 元，false 为当前未付金额</param>
        public ConsumptionPaymentInfo CreateDefualtPaymentItem(bool zeroAmount)
        {
            // The cash pattern is taken from the loaded payment methods first, then from all
            // patterns, so it can be found even when none are loaded.
            SettlePayment cash = PaymentItems == null ? null : PaymentItems.Find(o => o.PatternType == PaymentPatternType.Cash);
            PaymentPatternInfo pattern = cash != null ? cash.PaymentPattern : AllPatterns.Find(o => o.PaymentPatternType == (int)PaymentPatternType.Cash);
            if (pattern == null)
            {
                throw new MessageException("未找到现金付款方式");
            }
            // Math.Max keeps an overpaid bill from getting a negative cash amount; for example, an
            // obligation of -5 gives 0.
            decimal amount = zeroAmount ? 0m : Math.Max(TotalObligationAmount, 0m);
            IPaymentItem item = BasePaymentItem.Create(PaymentPatternType.Cash, pattern.ThirdPaymentType);
            item.Name = pattern.PaymentPatternName;
            item.FaceAmount = amount;
            item.Amount = amount;
            item.AuthorUserId = 0;
            item.PatternInfo = pattern;
            // Only the payment info is returned; the item is not added to any payment method or
            // saved here.
            return item.CreatePaymentInfo();
        }

        /// <summary>
        /// 结账后加入库存(IMS)耗料处理队列：待处理、未同步
        /// </summary>
        /// <param name="consumptionId">账单ID</param>
        public static void InsertImsBomForSettle(long consumptionId)
        {
            // Each call adds a new row with a new ID from SnowFlakeUtil. HandleStatus 1 and
            // SyncStatus 0 mark it pending and unsynced.
            DbUtil.DataManager.Create(new ConsumptionImsBomInfo
            {
                ConsumptionImsBomId = SnowFlakeUtil.GetId(),
                ConsumptionId = consumptionId,
                CreatedOn = RMSDateTime.Now,
                DailySettlementStatus = 0,
                HandleStatus = 1,
                SyncStatus = 0,
                StatusCode = 1
            });
        }

        /// <summary>
        /// 反结账、退菜后账单变化：已有的耗料处理记录重新置为待处理、未同步，没有则新增
        /// </summary>
        /// <param name="consumptionId">账单ID</param>
        public static void InsertImsBomForReSettle(long consumptionId)
        {
            var parameters = new ParameterCollection();
            parameters.Add("@consumptionId", consumptionId);
            // Every active row for the bill is reset. A count of 0 means no row exists, and only
            // then is a new one added.
            int count = DbUtil.DataManager.IData.ExecuteNonQuery(
                "UPDATE consumption_ims_bom SET handle_status = 1, sync_status = 0 WHERE consumption_id = @consumptionId AND status_code = 1", parameters);
            if (count == 0)
            {
                InsertImsBomForSettle(consumptionId);
            }
        }

        /// <summary>
        /// 退回会员卡付款的全部金额
        /// </summary>
        /// <param name="item">会员卡付款</param>
        /// <param name="useTran">true 在自己的分布式事务中执行；false 在调用方的事务中执行</param>
        public void ReturnMemberCardPay(IPaymentItem item, bool useTran)
        {
            if (item == null)
            {
                return;
            }
            // The whole paid amount is returned, so the partial-return path below is never reached
            // from here.
            ReturnMemberCardPay(item, item.Amount, useTran);
        }

        /// <summary>
        /// 退回会员卡付款：总部会员库退回储值(本金按比例由总部计算)，本地付款全退则删除、部分退则减少金额，并发送退款短信
        /// </summary>
        /// <param name="item">会员卡付款</param>
        /// <param name="amount">退款金额</param>
        /// <param name="useTran">true 在自己的分布式事务中执行；false 在调用方的事务中执行</param>
        public void ReturnMemberCardPay(IPaymentItem item, decimal amount, bool useTran)
        {
            // Items that are not member-card payments are ignored silently, while bad amounts or
            // incomplete card data throw.
            if (item == null || item.PatternType != PaymentPatternType.MemberCard)
            {
                return;
            }
            if (amount <= 0)
            {
                throw new MessageException("退款金额不能小于等于0");
            }
            if (amount > item.Amount)
            {
                throw new MessageException("退款金额不能大于已付款金额");
            }
            var memberItem = item as MemberCardPaymentItem;
            if (memberItem == null || memberItem.MemberCardId <= 0)
            {
                throw new MessageException("会员卡付款信息不完整，不能退款");
            }
            ConsumptionPaymentInfo payment = ConsumptionPaymentBiz.Instance.GetById(item.PaymentId);
            // A full return decides below whether the local row is deleted or reduced.
            bool isReturnAll = amount == item.Amount;
            // SelfMoney is the principal part, taken from the saved row, or the whole amount when
            // no row is found. Amount is always the full paid amount, while ReturnMoney is what
            // goes back.
            var hq = new HQMemberPaymentDTO
            {
                ComsunptionId = Consumption.ConsumptionId,
                IsPay = false,
                MemberCardId = (uint)memberItem.MemberCardId,
                MemberId = (uint)memberItem.MemberId,
                OperationId = (uint)ServiceContext.Current.User.StaffId,
                Amount = item.Amount,
                SelfMoney = payment == null ? item.Amount : payment.PrincipalAmount,
                ReturnMoney = amount,
                IsReturnAll = isReturnAll
            };
            // The remote member call runs before any local transaction. Its result may carry SQL
            // to run locally and the principal it returned.
            var settleResult = ROMMemberProxy.Instance.MemberConsume(hq);
            TransactionManager transactionManager = null;
            if (useTran)
            {
                // With useTran false, no transaction is opened here and the work joins whatever
                // transaction the caller holds.
                transactionManager = DbUtil.GetTransactionManager();
            }
            try
            {
                if (useTran)
                {
                    transactionManager.XAStart();
                }
                if (settleResult != null && !string.IsNullOrWhiteSpace(settleResult.Sql))
                {
                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(settleResult.Sql);//erp database
                }
                // With no saved row there is nothing to reduce, so that case takes the delete path
                // too.
                if (isReturnAll || payment == null)
                {
                    ConsumptionPaymentBiz.Instance.DeleteByPaymentId(item.PaymentId);
                }
                else
                {
                    // Example: a 100 payment with principal 80 and a return of 30 where the result
                    // reports 24 principal leaves 70 paid and 56 principal. Without a result the
                    // principal drops by the full 30 to 50, and never below 0.
                    payment.PaymentMoney = payment.ActuallyPayMoney = payment.PaymentMoney - amount;
                    payment.PrincipalAmount = Math.Max(payment.PrincipalAmount - (settleResult == null ? amount : settleResult.SelfMoney), 0m);
                    payment.SaleIncome = MemberCardPaymentItem.CallSaleIncome(payment.PaymentTypeId, payment.PrincipalAmount, payment.PaymentMoney);
                    ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(payment);
                }
                if (useTran)
                {
                    transactionManager.XACommit();
                }
            }
            catch (Exception ex)
            {
                // Pools are cleared before the rollback, and the error is logged before it is
                // rethrown with only its message.
                DbUtil.ClearPools(ex);
                if (useTran)
                {
                    transactionManager.XARollback();
                }
                LogUtil.Error("退回会员卡付款错误！", ex);
                throw new MessageException(ex.Message);
            }
            // The SMS is sent after the money is returned, and a failure is only logged, never
            // undoing the refund.
            try
            {
                ROMMemberProxy.Instance.MemberRefundPaySendSms(new List<HQMemberPaymentDTO> { hq });
            }
            catch (Exception ex)
            {
                LogUtil.Error("会员退款短信发送失败", ex);
            }
        }

        /// <summary>
        /// 退回线上(微信/支付宝)付款：线上支付平台返回退款 SQL 在总部库执行，本地付款减去退款金额，
        /// 退款 SQL 需要自动退款任务(ol_task)时发送自动退款消息。useTran 为 false 时在调用方的事务中执行，
        /// 自动退款消息由调用方在提交后发送。
        /// </summary>
        /// <param name="item">线上付款</param>
        /// <param name="amount">退款金额</param>
        /// <param name="useTran">true 在自己的分布式事务中执行并发送退款消息</param>
        public void ReturnWXOrAlipayPaymentAmount(IPaymentItem item, decimal amount, bool useTran = false)
        {
            // The amount is checked before the item, so a non-positive amount throws even for a
            // null item. A null item, or one with no face amount, then returns silently.
            if (amount <= 0)
            {
                throw new MessageException("退款金额不能小于等于0");
            }
            if (item == null || item.FaceAmount <= 0)
            {
                return;
            }
            if (item.FaceAmount < amount)
            {
                throw new MessageException("退款金额不能大于已付款金额");
            }
            if (item.IsFromOnline == 0 || item.OnlinePayOrderId <= 0)
            {
                throw new MessageException("退款参数错误，付款非线上支付！");
            }
            // The online payment service is called before any transaction and returns the SQL that
            // records the refund. An empty result means the refund failed and nothing local
            // changes.
            string refundSql = ROMWeiXinProxy.Instance.ReturnAmount(amount, item.OnlinePayOrderId);
            if (string.IsNullOrWhiteSpace(refundSql))
            {
                throw new MessageException("线上支付退款失败！");
            }
            TransactionManager transactionManager = null;
            if (useTran)
            {
                transactionManager = DbUtil.GetTransactionManager();
            }
            try
            {
                if (useTran)
                {
                    transactionManager.XAStart();
                }
                DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(refundSql);//erp database
                // FaceAmount and Amount both become the remaining amount; for example, 50 paid
                // with 20 refunded leaves 30.
                item.FaceAmount = item.Amount = item.Amount - amount;
                // Sales income follows the remaining amount only when PaymentProperty equals
                // YesOrNo.Yes; otherwise it is 0.
                decimal newSaleMoney = item.PatternInfo.PaymentProperty == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes ? item.Amount : 0m;
                // Single-table SET assignments in MySQL run left to right, so status_code sees the
                // new payment_money. A fully refunded row therefore gets status 0.
                DbUtil.DataManager.IData.ExecuteNonQuery(string.Format(
                    "UPDATE consumption_payment SET payment_money={0},actually_pay_money={0},sale_income={2},status_code = if(payment_money=0,0,1) WHERE payment_id={1}",
                    item.Amount, item.PaymentId, newSaleMoney));
                // A fully refunded item is dropped in memory from the payment method matched by
                // pattern ID.
                if (item.Amount == 0m && PaymentItems != null)
                {
                    var pattern = PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == item.PatternInfo.PaymentPatternId);
                    if (pattern != null)
                    {
                        pattern.Payments.Remove(item);
                    }
                }
                // Only SyncStatus is written on the bill, flagging it for upload.
                ConsumptionBiz.Instance.UpdateConsumption(new ConsumptionInfo { ConsumptionId = item.ConsumptionId, SyncStatus = (int)SyncStatus.Yes }, "SyncStatus");
                if (useTran)
                {
                    transactionManager.XACommit();
                }
            }
            catch (Exception ex)
            {
                DbUtil.ClearPools(ex);
                if (useTran)
                {
                    transactionManager.XARollback();
                }
                LogUtil.Error("线上 微信/支付宝退款错误！", ex);
                throw new MessageException(ex.Message);
            }
            // The message is sent only after a successful commit, and the check looks for
            // "ol_task" anywhere in the returned SQL.
            if (useTran && refundSql.Contains("ol_task"))
            {
                ROMWeiXinProxy.Instance.SendAutoRefundSingleWorkerMQ(item.OnlinePayOrderId);
            }
        }

        /// <summary>
        /// 预结：结账单格式中有微信付款码或桌码时，把账单上传云端取付款二维码；否则返回 null
        /// </summary>
        /// <param name="readyPayFormatId">结账单(预结单)格式，0 为本机默认格式</param>
        public PayQrCodeResult BeforehandSettle(long readyPayFormatId)
        {
            // A format ID of 0 falls back to this device's default pre-settlement format.
            long formatId = readyPayFormatId == 0 ? DeviceConfig.Default.ReadyPayFormat : readyPayFormatId;
            // The upload happens only when the format has a payment QR code or table code item,
            // matched by item code.
            bool needQrCode = PrintBiz.Instance.FindPrintFormatDetailList(formatId).Exists(o => o.ItemCode == "WxPayQRCode" || o.ItemCode == "WxTableQrCode");
            if (!needQrCode)
            {
                return null;
            }
            return ROMWeiXinProxy.Instance.UploadConsumption(GetPreparePaymentUploadModel());
        }

        /// <summary>
        /// 预付账单上传云端的数据：订单、菜品(含附加需求)、账单(应付为当前未付金额)和已有付款
        /// </summary>
        public PosConsumptionData GetPreparePaymentUploadModel()
        {
            // The bill is deep-cloned, so setting NeedPayAmount to the current payable amount
            // leaves the live bill unchanged.
            var consumption = Consumption.DeepCloneByEmit();
            consumption.NeedPayAmount = TotalPayableAmount;
            // Payments fall back to an empty list when none have been settled, and dish requests
            // are flattened only from dishes that have a list.
            return new PosConsumptionData
            {
                Orders = Orders.Select(o => o.Order).ToList(),
                Dishes = Dishes.Select(d => (OrderDishInfo)d).ToList(),
                Consumption = consumption,
                Payments = ConsumptionPayments ?? new List<ConsumptionPaymentInfo>(),
                DishRequests = Dishes.Where(d => d.DishRequestList != null).SelectMany(d => d.DishRequestList).ToList()
            };
        }
    }
}
