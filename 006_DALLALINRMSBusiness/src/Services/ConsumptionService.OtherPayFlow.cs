/*
 * Settles a payment made with a non-cash pattern and records it on the bill, then supplies the
 * helpers that run after payment. PayOtherAsync builds one payment row from the bill and main
 * order. Depending on the pattern's SpecialType, it may first charge a member credit account or
 * the Aoo gateway. It then saves the row and adds it to the ConsumptionLogic collections. The
 * other methods change ConsumptionLogic state: marking orders as paying, queuing cashier tickets
 * and the payment log, setting check flags in BusinessExtra, and unlocking orders. They persist
 * only the columns they name, through the SqlSugarClient passed in by the caller.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SqlSugar;
using Polly;
using System.Text.Json;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 结账逻辑
    /// </summary>
    public partial class ConsumptionService
    {
        #region 其他支付

        /// <summary>
        /// 其他支付
        /// </summary>
        internal async Task<(bool Result, string ErrMsg)> PayOtherAsync(BiPaymentPatternInfo pay, CreditPayParamVModel param, ConsumptionLogic logic, SqlSugarClient db, string errMsg)
        {
            // The external charge sends param.PayAmount, the amount this record stores.
            PosConsumptionPayInfo payInfo = new()
            {
                ConsumptionId = logic.Consumption.Id,
                PayNo = logic.Consumption.PayNo,
                Amount = param.PayAmount,
                PaymentPatternId = pay.Id,
                EarningsState = (byte)EarningsPatternState.Done
            };

            // Discount details and main-order fields are copied onto the row before the switch, so
            // every branch that reaches the save stores them, whichever provider fields are added
            // later.
            payInfo.CloneOrderAmountPreferential(logic.OrderBusinessDiscounts);
            payInfo.LoadFromOrder(logic.MainOrder);
            // The setting may be null; the credit branch then sends null partner, terminal and tid
            // through the null-conditional reads and stores a null MerchantNo.
            StoreSetting? storeSetting = await logic.GetStoreSettingAsync();

            // With no SpecialType, or one not matched below, nothing external is called and the
            // payment row is still saved with its PaymentPatternId and added to the lists.
            if (pay.SpecialType.HasValue)
            {
                switch (pay.SpecialType.Value)
                {
                    // Member credit needs both a customer number on the bill and a CreditUser in
                    // the request. If either is missing, the method returns a failure tuple before
                    // any external call, and nothing is saved.
                    case SpecialPayType.Credit:
                        {
                            PosCustomerCreditRecordInfo? record = default;
                            // These checks return (false, message) instead of throwing. The caller
                            // sees them as ordinary results, unlike provider failures below, which
                            // surface as exceptions.
                            if (string.IsNullOrWhiteSpace(logic.Consumption.CustomerNo))
                            { return new(false, "未指定会员卡号！"); }
                            if (param.CreditUser == null)
                            { return new(false, "会员数据为空！"); }
                            var creditUser = param.CreditUser;

                            // A new CreditApi is built for each call from the store id and store
                            // name; nothing is cached between payments.
                            CreditApi creditApi = new CreditApi(logic.StoreId, logic.GetStoreName());
                            // The charge is for the pay amount under the bill's PayNo;
                            // intime uses a 24-hour "yyyy-MM-dd HH:mm:ss" string, for example
                            // "2000-01-02 13:05:09".
                            CustomerCreditResponseModel res = await creditApi.pay_transactionAsync(new CustomerCreditParaModel()
                            {
                                guid = param.CreditUser.CardNo,
                                intime = param.CreditUser.UseDate.ToString("yyyy-MM-dd HH:mm:ss"),
                                orderno = logic.Consumption.PayNo,
                                partner = storeSetting?.CreditOrgId,
                                terminal = storeSetting?.CreditTerminalId,
                                tid = storeSetting?.CreditStoreId,
                                total = param.PayAmount
                            }, param.PayPassword);

                            // errMsg builds a log: the serialized response, the code line when
                            // there is a response, and a timestamp on failure. Because the
                            // parameter is a plain string, the caller receives this text only
                            // through the returned tuple on success.
                            errMsg += $"接口返回:{Environment.NewLine}{JsonSerializer.Serialize(res)}{Environment.NewLine}";
                            if (res != null)
                            {
                                errMsg += $"返回码:{res.code} 中文:{res.code_explain} {Environment.NewLine}";
                            }

                            // A null response or any code other than 0 throws. The exception text
                            // carries only code_explain, and neither the credit record nor the
                            // payment row is written.
                            if (res is null || res.code != 0)
                            {
                                errMsg += $"报错时间:{DateTime.Now}{Environment.NewLine}";
                                throw new Exception($"扣费错误，请检查  错误提示:{res?.code_explain}");
                            }
                            else
                            {
                                // PaymentPatternId already holds pay.Id from the initializer; this
                                // assigns the same value again.
                                payInfo.PaymentPatternId = pay.Id;
                                // Each successful charge yields exactly one credit record with a
                                // new snowflake id. It keeps the provider's server time, request
                                // URL and raw response for later matching.
                                var recordList = new List<PosCustomerCreditRecordInfo> {
                                    new PosCustomerCreditRecordInfo
                                    {
                                        // The record takes the amount stored on the payment row,
                                        // which is the total sent to the provider.
                                        Amount = payInfo.Amount,
                                        CustomerNo = logic.Consumption.CustomerNo,
                                        Id = await SnowflakeIdHelper.NextId(),
                                        MerchantNo = storeSetting?.CreditOrgId,
                                        StaffId = logic.StaffId,
                                        OpenId = creditUser.OpenId,
                                        ServerDateTime = res.serverdate,
                                        RequestUrl = res.serverReqUrl,
                                        ResponseContent = res.resp,
                                    }
                                };
                                // The credit record is inserted before the payment row is saved at
                                // the end of the method, both through the same db client.
                                await db.Insertable(recordList).ExecuteCommandAsync();
                            }
                        }
                        break;

                    // Aoo gateway payment: a fresh random long and the logic's OutTradeNoMapValue
                    // go into the AooApi constructor. The scanned code or password is sent as
                    // auth_code with the bill's PayNo and the pay amount.
                    case SpecialPayType.Aoo:
                        {
                            payInfo.PaymentPatternId = pay.Id;
                            var rand = RandomHelper.GetRandomLong();
                            AooApi aooApi = new(logic.StoreId, rand, logic.OutTradeNoMapValue);
                            var res = await aooApi.RequestPayAsync(new OrderPayVModel()
                            {
                                amount = param.PayAmount,
                                order_no = logic.Consumption.PayNo,
                                auth_code = param.PayPassword
                            });

                            // The gateway response is logged the same way as in the credit branch,
                            // but the code line shows LogMsg rather than a numeric code.
                            errMsg += $"接口返回:{Environment.NewLine}{JsonSerializer.Serialize(res)}{Environment.NewLine}";
                            if (res != null)
                            {
                                errMsg += $"返回码:{res.LogMsg} {Environment.NewLine}";
                            }

                            // Success requires Code to equal "SUCCESS" exactly; string inequality
                            // here is ordinal and case-sensitive. Any other value, or a null
                            // response, throws with the mapped sub-code and message-code texts.
                            if (res is null || res.Code != "SUCCESS")
                            {
                                errMsg += $"报错时间:{DateTime.Now}{Environment.NewLine}";
                                throw new Exception($"支付错误，请检查,错误信息:{res?.MySubCode.MapAooayErrorToString()}，{res?.MsgCode.MapAooayErrorToString()}");
                            }
                            else
                            {
                                // Gateway identifiers, raw request and response, and terminal
                                // fields are copied onto the row so the saved payment can be
                                // matched to the gateway transaction. PayType, PbocFlag and
                                // PbocPhase are narrowed to nullable bytes.
                                payInfo.TransactionId = res.TransactionId;
                                payInfo.OutTradeNo = res.OutTradeNo;
                                payInfo.TransactionTime = res.TransactionTime;
                                payInfo.ResponseContent = res.ResponseContent;
                                payInfo.RequestContent = res.RequestContent;
                                payInfo.RequestUrl = res.RequestUrl;
                                payInfo.AooOrderNo = res.AooOrderNo;
                                payInfo.PayType = (byte?)res.PayType;
                                payInfo.HostSerialNumber = res.HostSerialNumber;
                                payInfo.PbocFlag = (byte?)res.PbocFlag;
                                payInfo.PbocPhase = (byte?)res.PbocPhase;
                            }
                        }
                        break;

                    // Same request, failure handling and field mapping as the Aoo case. The only
                    // difference is the SpecialType that selects it, and the stored pattern comes
                    // from pay.Id in all three Aoo cases.
                    case SpecialPayType.AooWithAlipay:
                        {
                            payInfo.PaymentPatternId = pay.Id;
                            var rand = RandomHelper.GetRandomLong();
                            AooApi aooApi = new(logic.StoreId, rand, logic.OutTradeNoMapValue);
                            OrderPayResultVModel res = await aooApi.RequestPayAsync(new OrderPayVModel()
                            {
                                amount = param.PayAmount,
                                order_no = logic.Consumption.PayNo,
                                auth_code = param.PayPassword
                            });

                            errMsg += $"接口返回:{Environment.NewLine}{JsonSerializer.Serialize(res)}{Environment.NewLine}";
                            if (res != null)
                            {
                                errMsg += $"返回码:{res.LogMsg} {Environment.NewLine}";
                            }

                            if (res is null || res.Code != "SUCCESS")
                            {
                                errMsg += $"报错时间:{DateTime.Now}{Environment.NewLine}";
                                throw new Exception($"支付错误，请检查,错误信息:{res?.MySubCode.MapAooayErrorToString()}，{res?.MsgCode.MapAooayErrorToString()}");
                            }
                            else
                            {
                                payInfo.TransactionId = res.TransactionId;
                                payInfo.OutTradeNo = res.OutTradeNo;
                                payInfo.TransactionTime = res.TransactionTime;
                                payInfo.ResponseContent = res.ResponseContent;
                                payInfo.RequestContent = res.RequestContent;
                                payInfo.RequestUrl = res.RequestUrl;
                                payInfo.AooOrderNo = res.AooOrderNo;
                                payInfo.PayType = (byte?)res.PayType;
                                payInfo.HostSerialNumber = res.HostSerialNumber;
                                payInfo.PbocFlag = (byte?)res.PbocFlag;
                                payInfo.PbocPhase = (byte?)res.PbocPhase;
                            }
                        }
                        break;

                    // Identical to the two Aoo cases above, selected by the WeChat special type.
                    case SpecialPayType.AooWithWechat:
                        {
                            payInfo.PaymentPatternId = pay.Id;
                            var rand = RandomHelper.GetRandomLong();
                            AooApi aooApi = new(logic.StoreId, rand, logic.OutTradeNoMapValue);
                            OrderPayResultVModel res = await aooApi.RequestPayAsync(new OrderPayVModel()
                            {
                                amount = param.PayAmount,
                                order_no = logic.Consumption.PayNo,
                                auth_code = param.PayPassword
                            });

                            errMsg += $"接口返回:{Environment.NewLine}{JsonSerializer.Serialize(res)}{Environment.NewLine}";
                            if (res != null)
                            {
                                errMsg += $"返回码:{res.LogMsg} {Environment.NewLine}";
                            }

                            if (res is null || res.Code != "SUCCESS")
                            {
                                errMsg += $"报错时间:{DateTime.Now}{Environment.NewLine}";
                                throw new Exception($"支付错误，请检查,错误信息:{res?.MySubCode.MapAooayErrorToString()}，{res?.MsgCode.MapAooayErrorToString()}");
                            }
                            else
                            {
                                payInfo.TransactionId = res.TransactionId;
                                payInfo.OutTradeNo = res.OutTradeNo;
                                payInfo.TransactionTime = res.TransactionTime;
                                payInfo.ResponseContent = res.ResponseContent;
                                payInfo.RequestContent = res.RequestContent;
                                payInfo.RequestUrl = res.RequestUrl;
                                payInfo.AooOrderNo = res.AooOrderNo;
                                payInfo.PayType = (byte?)res.PayType;
                                payInfo.HostSerialNumber = res.HostSerialNumber;
                                payInfo.PbocFlag = (byte?)res.PbocFlag;
                                payInfo.PbocPhase = (byte?)res.PbocPhase;
                            }
                        }
                        break;

                    // Unmatched special types fall through with no external call, as for patterns
                    // without a SpecialType.
                    default:
                        break;
                }
            }
            // The saved row returned by AddConsumptionPayInfoAsync, not the local payInfo, is what
            // gets added to the bill's lists.
            PosConsumptionPayInfo pci = await AddConsumptionPayInfoAsync(logic, db, payInfo);
            logic.Consumption.Promotions.Add(pci);
            // The row is added to both Promotions and ConsumptionPays, and the pattern to AooPays,
            // for every pattern type, not only the Aoo ones.
            logic.ConsumptionPays.Add(pci);
            logic.AooPays.Add(pay);

            // Success returns the accumulated log. In the default branch nothing is appended, so
            // the incoming errMsg comes back unchanged.
            return (true, errMsg);

        }

        #endregion 其他支付

        /// <summary>
        /// Removes packing-box items from the cart and moves both the consumption and the main
        /// order to Paying, in memory only. The pay and db parameters are not used, and the method
        /// completes synchronously.
        /// </summary>
        private async Task AfterPayAsync(BiPaymentPatternInfo? pay, ConsumptionLogic logic, SqlSugarClient db)
        {
            logic.RemoveAllShopCartPackingBox();
            logic.Consumption.OrderType = OrderType.Paying;
            logic.MainOrder.Order.OrderType = OrderType.Paying;
            await Task.CompletedTask;
        }

        /// <summary>
        /// One PrintService is shared across the loop, so every ticket gets the same OpertionOn
        /// time and BatchSaveRecord writes the queued records once after all orders are added. The
        /// payment log is saved last.
        /// </summary>
        internal async Task OnPaySuccessAsync(ConsumptionLogic logic, SqlSugarClient db)
        {
            PrintService printService = new PrintService { OpertionOn = DateTime.Now };
            foreach (var order in logic.Orders)
            {
                // Deep clones of the order and the logic are queued so that later changes to them
                // during checkout do not alter what the queued ticket prints.
                PrintOrderModel printOrderModel = new PrintOrderModel
                {
                    OrderModel = order.DeepClone(),
                    Logic = logic.DeepClone()
                };
                await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.Cashier, true, "补打", db);
            }
            await printService.BatchSaveRecord(db);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.Payment, logic);
        }


        /// <summary>
        /// Sets HasCheckCardPwd on every order and rewrites each order's extra data from the view
        /// model. It then updates only the BusinessExtra column, so no other order fields are
        /// written.
        /// </summary>
        internal async Task ChangeOrderBusinessExtra(ConsumptionLogic logic, SqlSugarClient db)
        {
            foreach (var item in logic.Orders)
            {
                item.Order.BusinessExtraVm.HasCheckCardPwd = true;
                item.Order.RefreshExtra(item.Order.BusinessExtraVm);
            }
            var orders = ConvertToOrders(logic);
            await new OrderBusiness(db).UpdateAsync(orders, new string[] { "BusinessExtra" });
        }
        /// <summary>
        /// Unlocks the orders in memory and writes the unlock log before persisting, then updates
        /// each order by Id.
        /// </summary>
        internal async Task OnPayUnlockAsync(ConsumptionLogic logic, SqlSugarClient db)
        {
            logic.UnLockOrder();
            await SaveOrderOperationLogByConsumption(db, LogOperationType.UnLockOrder, logic);

            OrderBusiness orderBusiness = new OrderBusiness(db);
            foreach (var item in logic.Orders)
            {
                // A partial entity carrying only Id and three values is used, and the column list
                // limits the update to those three, so its other default-valued properties are not
                // written.
                _ = await orderBusiness.UpdateAsync(new PosOrderInfo { Id = item.Order.Id, LockStatus = item.Order.LockStatus, LastLockStaffId = item.Order.LastLockStaffId, BusinessExtra = item.Order.BusinessExtra }, new string[] { "LockStatus", "LastLockStaffId", "BusinessExtra" }).ConfigureAwait(false);

            }
        }

        /// <summary>
        /// Sets HasCheckMustDish on the main order and refreshes its extra data. The change is
        /// persisted only when the order has a positive Id; for an order without one, the flag
        /// stays in memory only.
        /// </summary>
        internal async Task ChangeMainOrderBusinessExtra(ConsumptionLogic logic, SqlSugarClient db)
        {
            logic.MainOrder.Order.BusinessExtraVm.HasCheckMustDish = true;
            logic.MainOrder.Order.RefreshExtra(logic.MainOrder.Order.BusinessExtraVm);
            if (logic.MainOrder.Order.Id > 0)
            {
                await new OrderBusiness(db).UpdateAsync(new PosOrderInfo { Id = logic.MainOrder.Order.Id, BusinessExtra = logic.MainOrder.Order.BusinessExtra }, new string[] { "BusinessExtra" }).ConfigureAwait(false);
            }
        }
    }
}
