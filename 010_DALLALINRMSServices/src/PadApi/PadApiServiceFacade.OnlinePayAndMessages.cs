/*
 * Serves the pad/MPOS endpoints for several jobs: recomputing a bill's amount due with a member
 * card, looking up credit customers, starting and polling barcode payments, running the box-pay
 * bank card flow, locking dining tables, handling consumption messages and saving table
 * reservations. Most methods load a ConsumptionSettle for the given order or consumption, check
 * the requested payment pattern against its PaymentItems, then pass the work to a Biz singleton or
 * proxy. A barcode payment starts with BeginOnlinePay, and its returned ConsumptionOnlinePayId is
 * then polled through CheckOnlinePayResult or CheckHasOnlinePay. Box payments call CreateBoxPay
 * before UpdateBoxPay, and CancelBoxPay before UpdateCancelBoxPay; each update step writes the
 * payment row and the bank record status in one database transaction. The client IP, device id and
 * device type are read from the shared _request through PadApiHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Consumption;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;
using DALLALIN.RMS.Services.BarcodePay;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using Evt.Framework.DataAccess;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// 早订单分账单计算，实收结账时应收计算接口 
        /// </summary>
        public object CalculateMemberSettleAmount(CalculateMemberSettleAmountQueryModel query)
        {
            // Holds the settle that both branches below build; ApplyTempMemberCard is then run
            // against it.
            ConsumptionSettle cs = null;

            if (query.IsPayToOrder)
            {
                // For pay-to-order, the settle is built in Split mode from the cache. Its payments
                // are then cut down to those recorded in the pre-submitted pre-consumption's
                // PaymentMapping, which CheckOnlinePayResult fills through SavePayMapping.
                cs = new ConsumptionSettle(query.OrderId, SettleMode.Split, LoadROMDataType.FromCache);
                PreConsumptionService pcs = new PreConsumptionService(cs.Consumption.ConsumptionId, PreConsumptionStatus.PreSubmit, true);
                var paymapings = pcs.PaymentMapping;
                cs.PaymentItems.ForEach(pay => {
                    // Drops each payment whose PaymentId has no match in the mapping. For example,
                    // payments 5 and 7 with mapping {7} leave only payment 7.
                    pay.Payments.RemoveAll(t => {
                        return !paymapings.Exists(p => {
                            return p.PaymentId == t.PaymentId;
                        });
                    });
                });
            }
            else
            {
                cs = GetConsumptionSettle(query.OrderId);
            }

            MemberCardViewModel preMemberCardInfo = cs.MemberCardInfo;
            // Looks up the card in ROMDataCache first and falls back to ROMMemberProxy only when
            // the cache returns null.
            MemberCardViewModel memberCardInfo = ROMDataCache.GetMemberCard(query.MemberCardId);
            if (memberCardInfo == null)
            {
                memberCardInfo = ROMMemberProxy.Instance.GetMemberInfoByCardId(query.MemberCardId, false);
            }
            // When the bill has no card yet, the new card also serves as the previous one, so
            // ApplyTempMemberCard gets the same card on both sides.
            if (preMemberCardInfo == null)
            {
                preMemberCardInfo = memberCardInfo;
            }

            bool hasError;
            // hasError is not checked; only the recomputed TotalObligationAmount goes back to the
            // caller.
            ConsumptionSettle newcs = cs.ApplyTempMemberCard(preMemberCardInfo, memberCardInfo, out hasError);

            return new { TotalAmount = newcs.TotalObligationAmount };
        }

        /// <summary>
        /// 查询挂账单位
        /// </summary> 
        public object QueryCreditCustomers(string keyWord)
        {
            // Returns the first page only, with at most six matches for the keyword.
            return ROMCreditProxy.Instance.FindCreditCustomers(keyWord, 1, 6);
        }

        /// <summary>
        /// 查询挂账人
        /// </summary>
        public object QueryCreditCustomerUsers(int customerId, int isMember)
        {
            // isMember is an int flag: 1 becomes true, and any other value becomes false.
            return ROMCreditProxy.Instance.GetCreditorInfoList(customerId, isMember == 1);
        }

        /// <summary>
        /// 检测扫码付款是否成功
        /// </summary>
        public long CheckHasOnlinePay(CheckHasOnlinePayQueryModel query)
        {
            // Loads with FromROM instead of the cache, so the in-progress payment record is read
            // from the current data.
            ConsumptionSettle cs = new ConsumptionSettle(query.OrderId, LoadROMDataType.FromROM, "");
            AbstactOnLinePay pay = null;
            ConsumptionOnlinePayInfo onlinePay = null;

            // ThirdPaymentType 2 selects WxBarcodePay, 1 selects AliBarcodePay, and the UnionPay
            // enum value selects UnionPayBarcodePay. Any other value leaves pay null, and the
            // method returns 0.
            if (query.ThirdPaymentType == 2)
            {
                pay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.WxBarcodePay, cs.MainOrder.Order.DiningTableId);
                onlinePay = cs.LoadPayingOnlinePayInfo(BarcodePayType.WxBarcodePay);
            }
            else if (query.ThirdPaymentType == 1)
            {
                pay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.AliBarcodePay, cs.MainOrder.Order.DiningTableId);
                onlinePay = cs.LoadPayingOnlinePayInfo(BarcodePayType.AliBarcodePay);
            }
            else if (query.ThirdPaymentType == (int)ThirdPaymentType.UnionPay)
            {
                pay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.UnionPayBarcodePay, cs.MainOrder.Order.DiningTableId);
                onlinePay = cs.LoadPayingOnlinePayInfo(BarcodePayType.UnionPayBarcodePay);
            }

            if (pay != null && onlinePay != null)
            {
                // Queries the remote status of the in-progress record, then DisposeResult applies
                // that result to the record.
                OnlinePayResult result = pay.QueryOnlinePay(onlinePay);
                pay.DisposeResult(result, onlinePay);

                // Returns 0 once the payment is no longer Paying, whether it succeeded or failed.
                // Only while it is still pending does it return the ConsumptionOnlinePayId, which
                // a caller can keep polling.
                if (result.Status != OnlinePayResultStatus.Paying)
                {
                    return 0;
                }
                else
                {
                    return onlinePay.ConsumptionOnlinePayId;
                }
            }
            return 0;
        }

        /// <summary>
        /// 开始微信或支付宝的条码付款
        /// </summary>
        public object BeginOnlinePay(BeginOnlinePayQueryModel query)
        {
            // The role check depends on the requested ThirdPaymentType: 2 needs
            // POSWxBarcodePayment and 1 needs POSAlipayBarcodePayment.
            if (query.ThirdPaymentType == 2)
            {
                CheckRole(Operation.POSWxBarcodePayment);
            }
            else if (query.ThirdPaymentType == 1)
            {
                CheckRole(Operation.POSAlipayBarcodePayment);
            }
            ConsumptionSettle cs = new ConsumptionSettle(query.OrderId, LoadROMDataType.FromROM, "");

            // The branch taken is chosen from the barcode that GetWxBarcode classifies, not from
            // query.ThirdPaymentType. A barcode it reads as WxBarcodePay takes the Wx branch
            // whatever type was requested; an unrecognised code throws.
            BarcodePayType type = AbstactOnLinePay.GetWxBarcode(query.BarCode);

            if (type == BarcodePayType.None)
            {
                throw new MessageException("无效的支付码！");
            }
            else if (type == BarcodePayType.WxBarcodePay)
            {
                // The bill must offer a system payment pattern (IsSystem == 1) of the
                // third-platform type whose ThirdPaymentType matches the barcode's channel.
                SettlePayment payMent = cs.PaymentItems.Find(o => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PaymentPattern.ThirdPaymentType == 2 && o.PaymentPattern.IsSystem == 1);
                if (payMent == null || payMent.PaymentPattern.ThirdPaymentType != 2)
                {
                    throw new MessageException("参数错误，找不到付款方式！");
                }
                var pay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.WxBarcodePay, cs.MainOrder.Order.DiningTableId);
                // Only one in-progress payment per channel is allowed. If a Paying record already
                // exists for this channel, the new payment is refused.
                var oldonlinePay = cs.LoadPayingOnlinePayInfo(BarcodePayType.WxBarcodePay);
                if (pay != null && oldonlinePay != null)
                {
                    throw new MessageException("有未完成的付款，付款失败！");
                }
                // Creates the payment record from the barcode, the amount, the whole bill id, the
                // table id and the goods details built from the bill's dishes. The returned id is
                // the one the check methods poll with.
                var onlinePay = pay.CreatedOnlinePay(query.BarCode, query.Amount, cs.WholeBillId, cs.MainOrder.Order.DiningTableId, AlipayBarcodePay.GetGoodDetails(cs.Dishes, query.Amount));

                return onlinePay.ConsumptionOnlinePayId;
            }
            else if (type == BarcodePayType.AliBarcodePay)
            {
                // Same steps as the Wx branch, for ThirdPaymentType 1 and AliBarcodePay.
                SettlePayment payMent = cs.PaymentItems.Find(o => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PaymentPattern.ThirdPaymentType == 1 && o.PaymentPattern.IsSystem == 1);
                if (payMent == null || payMent.PaymentPattern.ThirdPaymentType != 1)
                {
                    throw new MessageException("参数错误，找不到付款方式！");
                }
                var pay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.AliBarcodePay, cs.MainOrder.Order.DiningTableId);
                var oldonlinePay = cs.LoadPayingOnlinePayInfo(BarcodePayType.AliBarcodePay);
                if (pay != null && oldonlinePay != null)
                {
                    throw new MessageException("有未完成的付款，付款失败！");
                }
                var onlinePay = pay.CreatedOnlinePay(query.BarCode, query.Amount, cs.WholeBillId, cs.MainOrder.Order.DiningTableId, AlipayBarcodePay.GetGoodDetails(cs.Dishes, query.Amount));

                return onlinePay.ConsumptionOnlinePayId;
            }
            else if (type == BarcodePayType.UnionPayBarcodePay)
            {
                // Same steps as the Wx branch, for the UnionPay pattern and UnionPayBarcodePay.
                SettlePayment payMent = cs.PaymentItems.Find(o => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.UnionPay && o.PaymentPattern.IsSystem == 1);
                if (payMent == null || payMent.PaymentPattern.ThirdPaymentType != (int)ThirdPaymentType.UnionPay)
                {
                    throw new MessageException("参数错误，找不到付款方式！");
                }
                var pay = OnlinePayFactory.CreatOnlinePay(BarcodePayType.UnionPayBarcodePay, cs.MainOrder.Order.DiningTableId);
                var oldonlinePay = cs.LoadPayingOnlinePayInfo(BarcodePayType.UnionPayBarcodePay);
                if (pay != null && oldonlinePay != null)
                {
                    throw new MessageException("有未完成的付款，付款失败！");
                }
                var onlinePay = pay.CreatedOnlinePay(query.BarCode, query.Amount, cs.WholeBillId, cs.MainOrder.Order.DiningTableId, AlipayBarcodePay.GetGoodDetails(cs.Dishes, query.Amount));

                return onlinePay.ConsumptionOnlinePayId;
            }
            // Reached only when GetWxBarcode returns a type that none of the three branches
            // handles.
            return 0;
        }

        /// <summary>
        /// 检测付款状态
        /// </summary>
        public object CheckOnlinePayResult(CheckOnlinePayResultQueryModel query)
        {
            // When the id has no record, the method returns the bare PayFail value instead of the
            // status object below, so callers get two different shapes.
            ConsumptionOnlinePayInfo onlinePay = ConsumptionOnlinePayBiz.Instance.Get(query.OnlinePayId);
            if (onlinePay == null)
            {
                return PayStatus.PayFail;
            }
            else if (onlinePay.PayStatus == (int)PayStatus.PaySuccess && query.IsPayToOrder)
            {
                // 在下单界面调用本方法，并且付款成功，需要保存付款记录到相应的预订单
                PreConsumptionService preCs = new PreConsumptionService(onlinePay.ConsumptionId, PreConsumptionStatus.PreSubmit, true);
                // Recording the payment against the pre-submit info is what lets
                // CalculateMemberSettleAmount keep this payment when it filters by PaymentMapping.
                preCs.SavePayMapping(onlinePay.PaymentId, preCs.PreSubmitInfo);
            }

            // TradeMoney is turned into a string by CommonUtil.ToFixedStr with 2 decimals, and the
            // stored int status is cast back to PayStatus.
            return new { TradeMoney = CommonUtil.ToFixedStr(onlinePay.TradeMoney, 2), Status = (PayStatus)onlinePay.PayStatus, ErrMsg = onlinePay.ErrMsg };
        }

        /// <summary>
        /// MPOS选择餐台点菜的锁台加菜操作；如果餐台存在加菜的锁台，则接口返回该餐台加菜锁台的的信息，并覆盖其加菜的锁台
        /// </summary>
        public DiningTableOperateLockInfo LockTableForOrderDish(LockTableForSettleQueryModel query, bool unlockOther)
        {
            // Takes an Order-type lock for the client's IP and device. unlockOther is passed
            // through unchanged, and TableBiz's lock info is returned as is.
            string ip = PadApiHelper.GetClientIP(_request);

            string deviceId = PadApiHelper.GetClientDeviceId(_request);
            return TableBiz.Instance.LockTable(query.WholeOrderId, ip, deviceId, LockOrderStatusType.Order, unlockOther);
        }

        /// <summary>
        /// MPOS的锁台操作；如果餐台已经被操作，则返回具体的文字原因
        /// </summary>
        public string LockTableForSettle(LockTableForSettleQueryModel query)
        {
            string ip = PadApiHelper.GetClientIP(_request);
            string deviceId = PadApiHelper.GetClientDeviceId(_request);
            // Takes a Pay-type lock, always with unlockOther true. A non-null result is turned
            // into a refusal message naming the locking staff and the lock type's description; an
            // empty string means no conflict was reported.
            DiningTableOperateLockInfo lockInfo = TableBiz.Instance.LockTable(query.WholeOrderId, ip, deviceId, LockOrderStatusType.Pay, true);

            if (lockInfo != null)
            {
                StaffInfo staffInfo = StaffBiz.Instance.GetStaffById(lockInfo.LockUser);
                // A staff id that is not found gives an empty serial and name instead of an error.
                string staffSerial = (staffInfo == null ? string.Empty : staffInfo.StaffSerial);
                string staffName = (staffInfo == null ? string.Empty : staffInfo.StaffName);

                return string.Format("此台正在被{0}【{1}】进行{2}，不允许操作！", staffSerial, staffName, ((LockOrderStatusType)lockInfo.LockOrderStatus).GetDescription());
            }

            return string.Empty;
        }

        /// <summary>
        /// MPOS的锁台检测操作；如果订单未锁定，结账，加菜锁定，返回订单已经解锁的信息
        /// </summary>
        public string CheckTableLockedForSettle(LockTableForSettleQueryModel query)
        {
            // A non-null lock info gives a message naming the user who released the lock;
            // otherwise the result is an empty string.
            DiningTableOperateLockInfo lockInfo = TableBiz.Instance.CheckTableLocked(query.WholeOrderId);
            if (lockInfo != null)
            {
                return string.Format("此单被{0}解锁，将退出操作！", UserBiz.Instance.GetLoginNameAndRealNameByUserId(lockInfo.LockUser));
            }
            return string.Empty;
        }

        /// <summary>
        /// 检测是否自动加入第三方的线上付款
        /// </summary>
        public bool CheckAutoInputOnlinePay(CheckAutoInputOnlinePayQueryModel query)
        {
            // A null id list becomes an empty string so the Split below can run.
            if (query.HasPaymentIds == null)
            {
                query.HasPaymentIds = string.Empty;
            }
            if (query.ConsumptionId <= 0)
            {
                throw new MessageException("参数错误！");
            }
            // Splits on commas and skips empty entries, so "12,,15" gives ["12", "15"].
            List<string> paymentIds = query.HasPaymentIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var payPatterns = PaymentPatternBiz.Instance.FindPaymentPatternList();
            // Only payments flagged IsFromOnline == 1 are considered. Box-pay rows written by
            // UpdateBoxPay use 0, so they never trigger this check.
            var onlinePays = ConsumptionPaymentBiz.Instance.GetByConsumptionId(query.ConsumptionId, false)
              .FindAll(o => o.IsFromOnline == 1);
            foreach (ConsumptionPaymentInfo map in onlinePays)
            {
                PaymentPatternInfo pt = payPatterns.Find(t => t.PaymentPatternId == map.PaymentTypeId);
                if (pt.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && PaymentPatternBiz.Instance.IsThirdCouponPay(pt.ThirdPaymentType))
                { //第三方券支付 不需要添加（不用另外付款支付）
                    continue;
                }
                // Ids are compared as strings. The method returns true on the first online payment
                // that the client does not already hold. For example, online payments 12 and 20
                // with HasPaymentIds "12" return true because of 20.
                if (!paymentIds.Exists(o => o.ToString() == map.PaymentId.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 创建快钱的支付记录
        /// </summary>
        /// <returns></returns>
        public object CreateBoxPay(CreateBoxPayQueryModel query)
        {
            // Each of the four box-pay methods rejects SoftPos devices before doing anything else.
            if (PadApiHelper.GetMPOSType(_request) == MPOSDeviceType.SoftPos)
            {
                throw new MessageException("不支持的设备");
            }
            CheckRole(Operation.PayBoxByPad);
            ConsumptionSettle cs = GetConsumptionSettle(query.ConsumptionId);
            // IsAllowSubmitSettle being true is treated as the bill needing no further payment.
            if (cs.IsAllowSubmitSettle)
            {
                throw new MessageException("不需要再支付了");
            }

            // The amount may not exceed what is still due. With 100 outstanding, a request for 120
            // is refused and one for 100 passes.
            if (cs.TotalObligationAmount < query.Amount)
            {
                throw new MessageException("付款金额错误");
            }


            // The chosen pattern must appear on the bill and carry a ThirdPaymentType other than
            // None.
            SettlePayment paymentPN = cs.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
            if (paymentPN == null || paymentPN.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.None)
            {
                throw new MessageException("付款方式不存在！");
            }

            OnlineBankPayInfo onlineBankPay = null;

            IBoxPayConfig config = IBoxPayConfig.CreateEmpty();

            // Creates the bank-pay record for the consumption, amount and requested PaymentType.
            // Its id and OrderNo are what the device sends back to UpdateBoxPay.
            onlineBankPay = OnlineBankPayBiz.Instance.CreateOnlineBankPay(query.ConsumptionId, query.Amount, query.PaymentType);
            // The notify address inside Config is built from the shop's ShopCode.
            return new { onlineBankPay.OnlineBankPayId, onlineBankPay.OrderNo, Amount = query.Amount, Config = new { config.ApiKey, config.AppCode, config.Md5Salt, NotifyUrl = "http://pay.shop-service.example/" + ShopConfig.Instance.ShopCode + "/pay/receive" } };

        }

        /// <summary>
        /// 更新快钱支付记录
        /// </summary>
        public void UpdateBoxPay(UpdateBoxPayQueryModel query)
        {
            if (PadApiHelper.GetMPOSType(_request) == MPOSDeviceType.SoftPos)
            {
                throw new MessageException("不支持的设备");
            }
            OnlineBankPayInfo onlineBankPay = OnlineBankPayBiz.Instance.GetOnlineBankPay(query.OnlineBankPayId);

            // The record must exist, have a non-zero StatusCode and still be Paying. A record that
            // has already succeeded or failed therefore cannot be updated again.
            if (onlineBankPay == null || onlineBankPay.StatusCode == 0 || onlineBankPay.PayStatus != (int)DALLALIN.RMS.DTO.PayStatus.Paying)
            {
                throw new MessageException("支付错误！");
            }

            if (query.IsOk)
            {
                // A successful payment must carry a trade number. It is stored both as the payment
                // row's Remark and as the record's TradeNo.
                if (string.IsNullOrWhiteSpace(query.TradeNo))
                {
                    throw new BusinessException("交易错误，流水号不能为空！");
                }

                LogUtil.WriteBizLog(string.Format("移动银行卡支付成功，交易号：{0}，金额：{1},消费ID：{2}", query.TradeNo, onlineBankPay.TradeMoney, onlineBankPay.ConsumptionId));

                // Reloads the settle from ROM so the pattern lookup below sees the current bill.
                var cs = GetConsumptionSettle(onlineBankPay.ConsumptionId, LoadROMDataType.FromROM);
                SettlePayment paymentInfo = cs.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
                if (paymentInfo == null || paymentInfo.PatternType != PaymentPatternType.ThirdPlatFormPay)
                {
                    throw new MessageException("支付错误,不能找到支付款方式");
                }
                if (paymentInfo.PaymentPattern.ThirdPaymentType == (int)ThirdPaymentType.None)
                {
                    throw new MessageException("支付错误,不能找到支付款方式");
                }

                // All three money fields are set to the bank record's TradeMoney, not to anything
                // the client sends. IsFromOnline is 0, so this row is not treated as an online
                // payment.
                OnlineBankPaymentItem item = new OnlineBankPaymentItem();
                item.SaleIncome = onlineBankPay.TradeMoney;
                item.IsFromOnline = 0;
                item.OnlinePayOrderId = 0;
                item.PatternInfo = paymentInfo.PaymentPattern;
                item.CreatedOn = RMSDateTime.Now;
                item.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                item.ConsumptionId = cs.Consumption.ConsumptionId;
                item.FaceAmount = onlineBankPay.TradeMoney;
                item.TicketId = 0;
                item.Amount = onlineBankPay.TradeMoney;
                // The payment info is built before the transaction opens. Its PaymentId is read
                // only after Add, and that value links the bank record to the payment row.
                var payInfo = item.CreatePaymentInfo();

                try
                {
                    // The payment row and the Paying to PaySuccess change are committed together.
                    // On any exception both are rolled back, the error is logged and then
                    // rethrown.
                    DbUtil.DataManager.BeginTransaction();

                    payInfo.Remark = query.TradeNo;
                    ConsumptionPaymentBiz.Instance.Add(payInfo);
                    onlineBankPay.PaymentType = query.UsedPaymentType;
                    onlineBankPay.PayStatus = (int)DALLALIN.RMS.DTO.PayStatus.PaySuccess;
                    onlineBankPay.FailReason = string.Empty;
                    onlineBankPay.TradeNo = query.TradeNo;
                    onlineBankPay.PaymentId = payInfo.PaymentId;

                    OnlineBankPayBiz.Instance.UpdateOnlineBankPay(onlineBankPay);

                    DbUtil.DataManager.CommitTransaction();
                }
                catch (Exception ex)
                {
                    DbUtil.DataManager.RollbackTransaction();
                    LogUtil.Error("支付回调错误！", ex);
                    throw ex;
                }
            }
            else
            {
                // On failure only the status and the reason are stored, with no transaction and no
                // payment row.
                onlineBankPay.PayStatus = (int)DALLALIN.RMS.DTO.PayStatus.PayFail;
                onlineBankPay.FailReason = query.ErrMessage;
                OnlineBankPayBiz.Instance.UpdateOnlineBankPay(onlineBankPay);
            }


        }

        /// <summary>
        /// 获取撤销快钱支付记录
        /// </summary>
        public object CancelBoxPay(CancelBoxPayQueryModel query)
        {
            if (PadApiHelper.GetMPOSType(_request) == MPOSDeviceType.SoftPos)
            {
                throw new MessageException("不支持的设备");
            }
            ConsumptionSettle cs = GetConsumptionSettle(query.ConsumptionId, LoadROMDataType.FromROM);

            // Looks for the payment among the bill's used payments by PaymentId; it must be a
            // third-platform payment whose ThirdPaymentType is not None.
            IPaymentItem paymentInfo = cs.UsedPaymentItems.Find(o => o.PaymentId == query.PaymentId);
            if (paymentInfo == null || paymentInfo.PatternType != PaymentPatternType.ThirdPlatFormPay)
            {
                throw new MessageException("支付错误,不能找支付款方式");
            }
            if (paymentInfo.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.None)
            {
                throw new MessageException("支付错误,不能找支付款方式");
            }

            IBoxPayConfig config = IBoxPayConfig.CreateEmpty();

            // Finds the bank-pay record through the payment id it was linked to in UpdateBoxPay.
            OnlineBankPayInfo onlineBankPay = OnlineBankPayBiz.Instance.GetOnlineBankPayByPaymentId(paymentInfo.PaymentId);
            if (onlineBankPay == null)
            {
                throw new MessageException("找不到付款记录");
            }

            int paymentType = onlineBankPay.PaymentType;
            // Nothing is saved here. The method only returns the original OrderNo, TradeNo, amount
            // and PaymentType that the device needs to carry out the reversal.
            return new { onlineBankPay.OnlineBankPayId, onlineBankPay.OrderNo, onlineBankPay.TradeNo, TradeMoney = onlineBankPay.TradeMoney, PaymentType = paymentType, Config = new { config.ApiKey, config.AppCode, config.Md5Salt, ReturnUrl = "http://www.shop-service.example" } };


        }

        /// <summary>
        /// 更新撤销快钱支付结果
        /// </summary>
        public void UpdateCancelBoxPay(UpdateCancelBoxPayQueryModel query)
        {
            if (PadApiHelper.GetMPOSType(_request) == MPOSDeviceType.SoftPos)
            {
                throw new MessageException("不支持的设备");
            }
            var cs = GetConsumptionSettle(query.ConsumptionId, LoadROMDataType.FromROM);
            IPaymentItem paymentInfo = cs.UsedPaymentItems.Find(o => o.PaymentId == query.PaymentId);
            if (paymentInfo == null || paymentInfo.PatternType != PaymentPatternType.ThirdPlatFormPay)
            {
                throw new MessageException("支付错误,不能找支付款方式");
            }
            if (paymentInfo.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.None)
            {
                throw new MessageException("支付错误,不能找支付款方式");
            }
            OnlineBankPayInfo onlineBankPay = OnlineBankPayBiz.Instance.GetOnlineBankPayByPaymentId(paymentInfo.PaymentId);
            if (onlineBankPay == null)
            {
                throw new MessageException("找不到付款记录");
            }
            try
            {
                // Three writes share one transaction: the consumption's SyncStatus is reset, the
                // bank record is marked PayCancel with the external trade number, and the payment
                // row is deleted. A failure rolls back all three, logs and rethrows.
                DbUtil.DataManager.BeginTransaction();

                ConsumptionInfo info = cs.Consumption;
                info.SyncStatus = 0; //解除锁定
                ConsumptionBiz.Instance.UpdateConsumption(info, "SyncStatus"); //解锁消费单

                onlineBankPay.CancelTradeNo = query.OutTradeNo; //外部 交易号                           
                onlineBankPay.PayStatus = (int)DALLALIN.RMS.DTO.PayStatus.PayCancel;//已撤销
                OnlineBankPayBiz.Instance.UpdateOnlineBankPay(onlineBankPay); //修改快钱支付记录

                ConsumptionPaymentBiz.Instance.DeleteByPaymentId(paymentInfo.PaymentId);//删除付款记录

                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("撤销失败！", ex);
                throw ex;
            }


        }

        /// <summary>
        /// 获取支付预付账单的微信付款二维码
        /// </summary>
        /// <returns></returns>
        public string GetPrepayBillQr(long orderId)
        {
            var cs = new ConsumptionSettle(orderId, LoadROMDataType.FromROM, "");
            // Uploads the bill's prepare-payment model through ROMWeiXinProxy. A null result gives
            // an empty string instead of a QR URL.
            PayQrCodeResult result = ROMWeiXinProxy.Instance.UploadConsumption(cs.GetPreparePaymentUploadModel());
            if (result != null)
                return result.QrCodeUrl;
            else
                return string.Empty;

        }

        #region Message

        /// <summary>
        /// 获取所有新的消息数量（RM部、出单部）
        /// </summary>
        public object GetAllNewMessageCount()
        {
            string clientDeviceId = PadApiHelper.GetClientDeviceId(_request);
            // Unread counts are kept per client device, so two devices can see different counts
            // for the same messages.
            int organMessage = ConsumptionMessageBiz.Instance.GetAllNoneReaderMeesageCount(ConsumptionMessageType.OrganMessage, clientDeviceId);
            int kitchenMessage = ConsumptionMessageBiz.Instance.GetAllNoneReaderMeesageCount(ConsumptionMessageType.KitchenMessage, clientDeviceId);

            return new { OrganMessage = organMessage, KitchenMessage = kitchenMessage };
        }

        /// <summary>
        /// 查询消息列表
        /// </summary>
        public object FindConsumptionMessages(FindConsumptionMessagesQueryModel query)
        {
            string clientDeviceId = PadApiHelper.GetClientDeviceId(_request);
            // The int message type from the query is cast directly to ConsumptionMessageType for
            // the paged query.
            return ConsumptionMessageBiz.Instance.FindConsumptionMessages((ConsumptionMessageType)query.ConsumptionMessageType, clientDeviceId, query.PageIndex, query.PageSize);
        }

        /// <summary>
        /// 设置消息为已读
        /// </summary>
        public void SetMessageReader(SetMessageQueryModel query)
        {
            string clientDeviceId = PadApiHelper.GetClientDeviceId(_request);
            // Marks the message as read only for the calling device.
            ConsumptionMessageBiz.Instance.UpdateReaderMessage(query.MessageId, clientDeviceId);
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        public void SetMessageToServiced(SetMessageQueryModel query)
        {
            string clientDeviceId = PadApiHelper.GetClientDeviceId(_request);
            int userId = (int)ServiceContext.Current.User.StaffId;

            // An unknown message id does nothing and raises no error.
            ConsumptionMessageInfo messageInfo = ConsumptionMessageBiz.Instance.GetConsumptionMessageInfoByMessageId(query.MessageId);
            if (messageInfo != null)
            {
                // The message is marked read before the claim check, so it stays read for this
                // device even when the exception below is thrown.
                ConsumptionMessageBiz.Instance.UpdateReaderMessage(query.MessageId, clientDeviceId);
                // The first server to claim a message keeps it; later callers get an exception
                // naming the user who already served it.
                if (messageInfo.ServiceUserId > 0)
                {
                    throw new MessageException(UserBiz.Instance.GetLoginNameAndRealNameByUserId(messageInfo.ServiceUserId) + " 服务员已提供服务");
                }
                messageInfo.ServiceUserId = userId;
                ConsumptionMessageBiz.Instance.UpdateConsumptionMessageInfo(messageInfo);
            }
        }
        #endregion

        /// <summary>
        ///  MPOS 保存餐台的预制单
        /// </summary>
        public void SaveTableBookByMPOS(MPOSBookModel query)
        {
            if (string.IsNullOrWhiteSpace(query.Mobile))
            {
                throw new MessageException("电话号码不能为空！");
            }

            // The mobile number must be numeric and 1 to 11 characters long.
            if (!CommonUtil.IsNumber(query.Mobile) || query.Mobile.Length < 1 || query.Mobile.Length > 11)
            {
                throw new MessageException("电话号码必需是1~11位的数字！");
            }

            if (string.IsNullOrWhiteSpace(query.RealName))
            {
                throw new MessageException("客户姓名不能为空！");
            }
            // DateTime.MinValue is treated as no arrival time given.
            if (query.ExpectedArrivalTime == DateTime.MinValue)
            {
                throw new BusinessException("预抵时间不能为空！");
            }

            // The arrival time must be later than RMSDateTime.Now at the moment of saving.
            if (query.ExpectedArrivalTime <= RMSDateTime.Now)
            {
                throw new BusinessException("预抵时间必须大于系统当前时间！");
            }

            string peopleNum = query.PeopleNum.ToString();
            // The regex accepts 1 to 9 digits, so a negative count fails here because of its sign.
            if (!RegexUtil.IsMatch(ref peopleNum, "^\\d{1,9}$"))
            {
                throw new MessageException("请输入正确的顾客人数！");
            }

            // A count of 0 passes the regex but is refused here.
            if (TryConvertUtil.ToInt(peopleNum, 0) == 0)
            {
                throw new MessageException("顾客人数必须大于0！");
            }

            if (TableBiz.Instance.GetDiningTableById(query.TableId) == null)
            {
                throw new MessageException("餐台不存在");
            }

            Reservation order = new Reservation();
            order.Order.Mobile = query.Mobile.Trim();
            order.Order.UserRemark = string.IsNullOrWhiteSpace(query.Remark) ? "" : query.Remark.Trim();
            order.Order.UserId = query.UserId;
            order.Order.UserType = query.UserType;
            order.Order.RealName = query.RealName.Trim();
            order.Order.PeopleNum = TryConvertUtil.ToInt(query.PeopleNum);
            order.BookInfo.ExpectedArrivalTime = TryConvertUtil.ToDateTime(query.ExpectedArrivalTime, DateTime.MinValue);
            // HoldTime is the expected arrival plus Reservation.GetDefaultTimeout() minutes.
            order.BookInfo.HoldTime = order.BookInfo.ExpectedArrivalTime.AddMinutes(Reservation.GetDefaultTimeout());
            order.BookInfo.BusinessTimespanId = order.SelectedBusinessTimespan == null ? 0 : order.SelectedBusinessTimespan.BusinessTimespanId;
            order.Order.Sex = 0;
            // MPOS bookings have no payment pattern and no deposit.
            order.BookAmountInfo.PaymentPatternId = 0;
            order.BookInfo.Deposit = 0;
            order.BookInfo.SalesmanId = query.WaiterId;
            // The single table row uses BookTableId 0 and OlOrderId 0, with StatusCode 1, and is
            // tied to the requested table.
            order.EditTables.Add(new OlBookTableInfo()
            {
                BookTableId = 0,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                CreatedOrg = ShopConfig.Instance.ShopOrg,
                DiningTableId = query.TableId,
                OlOrderId = 0,
                StatusCode = 1
            });
            // A null dish list is replaced with an empty one before Save.
            order.Dishes = (query.OrderDishList == null ? new List<OrderDishViewModel>() : query.OrderDishList);
            order.Save();
        }

        /// <summary>
        /// 查找某个日期的所有订单
        /// </summary>
        public Reservation GetBookByDate(FindBookOrderQueryModel query)
        {
            // Loads one reservation by BookOrderId; no date is used in this method.
            return new Reservation(query.BookOrderId);
        }
    }
}
