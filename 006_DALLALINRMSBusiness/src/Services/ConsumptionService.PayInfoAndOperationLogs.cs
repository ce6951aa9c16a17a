/*
 * Gathers today's promotion activities and priority rule from the shared DataCache, builds payment
 * and refund records, and writes order operation logs. It also prints settlement bills and checks
 * per-item return privileges for the consumption service. The payment builders delegate record
 * creation to PaymentLogic and then apply the account type name to the result. The log writers run
 * their insert on a background task and log any failure instead of throwing, so callers never see
 * a logging error. The ConsumptionLogic factories load ConsumptionData through the matching
 * GetConsumptionData overload and wrap it in a new ConsumptionLogic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Common;
using SqlSugar;
using static DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Discounts.DiscountLogic;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Builds the promotion snapshot for the current day: the priority rule, the holiday dates
        /// and every activity list from the cache whose IsToday flag is true.
        /// </summary>
        public static PromoActivityVModel GetPromoActivites()
        {
            // Prefers a rule marked for today; only when none is found does it fall back to the
            // rule whose RuleType is the default type, and rule stays null if neither exists.
            var rule = DataCache.Instance.PromoRuleModels?.FirstOrDefault(m => m.IsToday == true);
            if (rule == null)
            {
                rule = DataCache.Instance.PromoRuleModels?.FirstOrDefault(m => m.RuleType == (int)Models.Enums.PromoRuleType.Default);
            }

            PromoActivityVModel promoActivityVModel = new PromoActivityVModel()
            {
                Holidays = DataCache.Instance.Holidays.Select(m => m.Date).ToList()
            };

            // Activities are appended in a fixed order: full reduce, order discount, category
            // discount, item discount, special price, member day, then member price.
            List<PromoBaseVModel> promos = new List<PromoBaseVModel>();

            #region 满减

            #region 满额减
            // Each cache list is filtered to today's entries and passed through DeepCloneByEmit; a
            // null cache list ends in an empty collection through ?? [], so that group adds
            // nothing.
            foreach (PromoActivityFullReduceVModel item in (ObjectCopyUtil.DeepCloneByEmit(DataCache.Instance.FullReduceActivites ?.Where(m => m.IsToday == true).ToList()) ?? []))
            {
                promos.Add(item);
            }
            #endregion 满额减

            #region 订单立减
            foreach (PromoActivityOrderDiscountVModel item in (ObjectCopyUtil.DeepCloneByEmit(DataCache.Instance.OrderDiscountActivities ?.Where(m => m.IsToday == true).ToList()) ?? []))
            {
                promos.Add(item);
            }

            #endregion 订单立减

            #region 类别折扣
            foreach (PromoActivityCategoryDiscountVModel item in (ObjectCopyUtil.DeepCloneByEmit(DataCache.Instance.CategoryDiscountActivities ?.Where(m => m.IsToday == true).ToList()) ?? []))
            {
                promos.Add(item);
            }

            #endregion 类别折扣

            #region 单品折扣
            foreach (PromoActivityItemDiscountVModel item in (ObjectCopyUtil.DeepCloneByEmit(DataCache.Instance.ItemDiscountActivities ?.Where(m => m.IsToday == true).ToList()) ?? []))
            {
                promos.Add(item);
            }

            #endregion 单品折扣

            #region 特价
            foreach (PromoActivitySpecialVModel item in (ObjectCopyUtil.DeepCloneByEmit(DataCache.Instance.SpecialActivities ?.Where(m => m.IsToday == true).ToList()) ?? []))
            {
                promos.Add(item);
            }

            #endregion 特价

            #region 特惠日价格 
            foreach (PromoActivityMemberDayVModel item in (ObjectCopyUtil.DeepCloneByEmit(DataCache.Instance.MemberDayActivities ?.Where(m => m.IsToday == true).ToList()) ?? []))
            {
                promos.Add(item);
            }

            #endregion 特惠日价格

            #region 会员价
            foreach (PromoActivityMemberPriceVModel item in (ObjectCopyUtil.DeepCloneByEmit(DataCache.Instance.MemberPriceActivities ?.Where(m => m.IsToday == true).ToList()) ?? []))
            {
                promos.Add(item);
            }

            #endregion 会员价

            promoActivityVModel.PromoActivites = promos;
            #endregion 满减
            // A null rule or a rule without RuleConfig leaves PromoPriorityRule null, while the
            // activity list is still returned.
            promoActivityVModel.PromoPriorityRule = rule?.RuleConfig?.DiscountOrders;

            return promoActivityVModel;
        }
        #region Other
        /// <summary>
        /// 创建支付支出信息
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="consumption"></param>
        /// <returns></returns>
        public static async Task<PosConsumptionPayInfo> CreateTempPaymentInfo(BiPaymentPatternInfo pay, ConsumptionData consumption, OnlinePaymentAccountType paymentAccountType)
        {
            // Builds the full payment record first with a null pay param, then swaps in a
            // temporary Payment below.
            var paymentInfo = await CreatePaymentInfo(pay, consumption, null, paymentAccountType);

            // The third argument is true for non-cash patterns, so cash and non-cash payments get
            // different temporary payments.
            paymentInfo.Payment = Utils.GetTempPayment(consumption.ConsumptionID, pay, !pay.IsCash);
            // 设置支付账号
            paymentInfo.Alias(ApplyPaymentAccountTypeName);
            return paymentInfo;
        }

        /// <summary>
        /// 创建支付支出信息
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<PosConsumptionPayInfo> CreatePaymentInfo(BiPaymentPatternInfo pay, ConsumptionData consumption, BasePayParamVModel param, OnlinePaymentAccountType paymentAccountType)
        {
            // Payment and detail records are awaited one after the other, then
            // ApplyPaymentAccountTypeName is handed the new object through Alias before it is
            // returned.
            return new PosConsumptionPayInfo
            {
                Payment = await PaymentLogic.CreatePaymentRecord(pay, consumption, paymentAccountType),
                PaymentDetail = await PaymentLogic.CreatePaymentDetailRecord(pay, consumption, param, paymentAccountType),
            }.Alias(ApplyPaymentAccountTypeName);
        }

        /// <summary>
        /// Method-group callback used by Alias in both payment builders, so the account type name
        /// is set in one place.
        /// </summary>
        private static void ApplyPaymentAccountTypeName(PosConsumptionPayInfo payInfo)
        {
            payInfo.SetPaymentAccountTypeName();
        }

        /// <summary>
        /// 创建支付退款支出信息
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private static async Task<PosConsumptionPayRefundInfo> CreateRefundPaymentInfo(PosConsumptionPayInfo pay, ConsumptionData consumption, RevokePayParamVModel param)
        {
            // Revoke variant: the refund record carries the revoked payment's ID from the param.
            return new PosConsumptionPayRefundInfo
            {
                PaymentRefund = await PaymentLogic.CreateRefundPaymentRecord(pay.Payment, consumption, param.RevokePaymentID, param.LoginInfo),
                PaymentRefundDetail = await PaymentLogic.CreateRefundPaymentDetailRecord(pay.PaymentDetail, consumption, param),
            };
        }
        /// <summary>
        /// 创建支付退款支出信息
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private static async Task<PosConsumptionPayRefundInfo> CreateRefundPaymentInfo(PosConsumptionPayInfo pay, ConsumptionData consumption, RefundPayAmountParam param)
        {
            // Refund-amount variant: no revoked payment ID exists here, so null is passed for it
            // and only the login info is taken from param.
            return new PosConsumptionPayRefundInfo
            {
                PaymentRefund = await PaymentLogic.CreateRefundPaymentRecord(pay.Payment, consumption, null, param.LoginInfo),
                PaymentRefundDetail = await PaymentLogic.CreateRefundPaymentDetailRecord(pay.PaymentDetail, consumption, param),
            };
        }

        /// <summary>
        /// Reloads ConsumptionData for the consumption, passing the existing logic into the load,
        /// and returns a new ConsumptionLogic rather than changing the one passed in.
        /// </summary>
        public static async Task<ConsumptionLogic> CreateConsumptionLogicByConsumption(PosConsumptionInfo consumption, SqlSugarClient db, ConsumptionLogic logic)
        {
            var consumptionData = await Biz.ConsumptionService.GetConsumptionData(consumption, db, logic);

            return new ConsumptionLogic(consumptionData);
        }

        /// <summary>
        /// Same pattern keyed by an order entity; oldLogic is optional and passed as is to the
        /// loader.
        /// </summary>
        private static async Task<ConsumptionLogic> CreateConsumptionLogicByOrder(PosOrderInfo order, SqlSugarClient db, ConsumptionLogic oldLogic = null)
        {
            var consumptionData = await Biz.ConsumptionService.GetConsumptionData(order, db, oldLogic);

            return new ConsumptionLogic(consumptionData);
        }

        /// <summary>
        /// Same pattern keyed by consumption ID.
        /// </summary>
        public static async Task<ConsumptionLogic> CreateConsumptionLogicByConsumptionId(long consumptionId, SqlSugarClient db, ConsumptionLogic oldLogic = null)
        {
            var consumptionData = await Biz.ConsumptionService.GetConsumptionData(consumptionId, db, oldLogic);

            return new ConsumptionLogic(consumptionData);
        }

        /// <summary>
        /// Same pattern keyed by order ID; it has the same long parameter shape as the consumption
        /// ID version, so the two are told apart only by the GetConsumptionData overload each one
        /// calls.
        /// </summary>
        private static async Task<ConsumptionLogic> CreateConsumptionLogicByOrderId(long orderId, SqlSugarClient db, ConsumptionLogic oldLogic = null)
        {
            var consumptionData = await Biz.ConsumptionService.GetConsumptionData(orderId, db, oldLogic);

            return new ConsumptionLogic(consumptionData);
        }

        #endregion Other

        #region Logs
        /// <summary>
        /// 保存消费日志信息，orderId,logic
        /// </summary>
        /// <param name="db"></param>
        /// <param name="operationType"></param>
        /// <param name="logic"></param>
        /// <returns></returns>
        private static async Task SaveOrderOperationLog(SqlSugarClient db, LogOperationType operationType, ConsumptionLogic logic, List<OrderItemData> items, string content = "", bool isReplaceContent = false)
        {
            // The work is wrapped in Task.Run, and the whole body sits in a try, so an error while
            // building or inserting the log is written to Logger and the awaited task still
            // completes normally.
            await Task.Run(() =>
            {
                try
                {
                    // The operation's remark text is put in front of the content except for Excute
                    // operations or when the caller asks to replace the content; for example, a
                    // remark "R" and content "x" give "Rx".
                    if (operationType != LogOperationType.Excute && !isReplaceContent)
                    {
                        content = operationType.GetRemarkInfo(logic.Data) + content;
                    }
                    // Identity, operator, operation time and price all come from the logic;
                    // OrderItems starts as an empty string and stays so when there are no items.
                    var data = new PosOrderOperationLogsInfo
                    {
                        ConsumptionID = logic.ConsumptionId,
                        OrderID = logic.OrderId,
                        ConsumptionCode = logic.Consumption.ConsumptionCode,
                        OrderNumber = logic.Order.OrderNumber,
                        OperatorID = logic.OperatorID,
                        OrderOperationType = (int)operationType,
                        OperationContent = content,
                        OperationTime = logic.OperationTime,
                        OrderConsumptionPrice = logic.Consumption.SumPrice,
                        OrderItems = ""
                    };

                    if (items.NotEmpty())
                    {
                        // Rows are grouped by OrderItemID and the key maps to two strings, each
                        // holding the summed NewBuyCount; for example, two rows with OrderItemID 5
                        // and counts 1 and 2 give key "5" mapped to two strings of 3.
                        var orderItems = items.GroupBy(t => t.OrderItemID)
                            .Select(j => new { o = j.Key, n = j.Sum(t => t.NewBuyCount), v = j.Sum(t => t.NewBuyCount) })
                            .ToDictionary(t => t.o.ToString(), t => new string[] { t.n.ToString(), t.v.ToString() });
                        data.Set(d =>
                        {
                            d.OrderItems = orderItems.ToJson();
                        });
                        var itemDels = new Dictionary<string, string[]>();
                        // Second map for readable details, keyed by the group's largest
                        // OrderItemID, which equals the group key.
                        items.GroupBy(t => t.OrderItemID)
                            .Do(j =>
                            {
                                var vv = $"{(j.Max(t => t.OrderItemID))}";

                                // One string per item: the label, the first non-empty ItemName in
                                // the group (blank when none has a name) and the summed count as
                                // decimal.
                                itemDels[vv] = new string[]
                                {
                                    $"商品信息：{j.FirstOrDefault(t=>!t.ItemName.IsEmpty())?.ItemName} {j.Sum(t=> t.NewBuyCount.ToDecimal())}"
                                };
                            });
                        data.Set(d =>
                        {
                            d.OrderItemInfos = itemDels.ToJson();
                        });
                    }

                    // The insert runs synchronously inside the background task; the affected-row
                    // count is not used.
                    var info = db.Insertable(data).ExecuteCommand();
                }
                catch (Exception e)
                {
                    // The failure is logged with the operation type and both IDs so the lost log
                    // entry can be traced.
                    Logger.Error("保存订单操作日志失败", operationType.ToString(), logic.ConsumptionId, logic.OrderId, e.ToString());
                }
            });
        }

        /// <summary>
        /// 根据订单保存消费日志信息
        /// </summary> 
        /// <param name="db"></param>
        /// <param name="operationType"></param>
        /// <param name="logic"></param>
        /// <param name="order"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static async Task SaveOrderOperationLogByOrder(SqlSugarClient db, LogOperationType operationType, ConsumptionLogic logic, OrderModel order, string content = "", DateTime? operationTime = null)
        {
            // Same background, non-throwing pattern as SaveOrderOperationLog, but values are taken
            // from the given order when it is present.
            await Task.Run(() =>
            {
                try
                {
                    // Unlike SaveOrderOperationLog, the remark is added only when content is
                    // non-empty, so an empty content is stored as empty with no remark.
                    if (!content.IsEmpty())
                        content = operationType.GetRemarkInfo(logic.Data) + content;
                    // Each order field falls back to logic.Order when order is null; the time
                    // falls back to the current clock rather than logic.OperationTime.
                    var data = new PosOrderOperationLogsInfo
                    {
                        ConsumptionID = logic.ConsumptionId,
                        OrderID = logic.OrderId,
                        ConsumptionCode = logic.Consumption.ConsumptionCode,
                        OrderCode = order?.OrderCode ?? logic.Order.OrderCode,
                        OrderNumber = order?.OrderNumber ?? logic.Order.OrderNumber,
                        OperatorID = logic.OperatorID,
                        OrderOperationType = (int)operationType,
                        OperationContent = content,
                        OperationTime = operationTime ?? DateTime.Now,
                        OrderConsumptionPrice = order?.ConsumptionPrice ?? logic.Order.ConsumptionPrice,
                        OrderItems = ""
                    };
                    // Item JSON is built only when an order is passed; with a null order,
                    // OrderItems stays empty and OrderItemInfos is never set.
                    if (order != null)
                    {
                        // Same grouping as SaveOrderOperationLog, done on order.Items through
                        // NullSafeGroupBy: the key maps to two strings of the summed NewBuyCount.
                        var orderItems = order.Items.NullSafeGroupBy(t => t.OrderItemID)
                            .Select(j => new { o = j.Key, n = j.Sum(t => t.NewBuyCount), v = j.Sum(t => t.NewBuyCount) })
                            .ToDictionary(t => t.o.ToString(), t => new string[] { t.n.ToString(), t.v.ToString() });
                        data.Set(d =>
                        {
                            d.OrderItems = orderItems.ToJson();
                        });

                        var itemDels = new Dictionary<string, string[]>();

                        // Detail text per OrderItemID, built the same way as in
                        // SaveOrderOperationLog.
                        order.Items.NullSafeGroupBy(t => t.OrderItemID)
                            .Do(j =>
                            {
                                var vv = $"{(j.Max(t => t.OrderItemID))}";

                                itemDels[vv] = new string[]
                                {
                                    $"商品信息：{j.FirstOrDefault(t=>!t.ItemName.IsEmpty())?.ItemName} {j.Sum(t=> t.NewBuyCount.ToDecimal())}"
                                };
                            });
                        data.Set(d =>
                        {
                            d.OrderItemInfos = itemDels.ToJson();
                        });
                    }

                    var info = db.Insertable(data).ExecuteCommand();
                }
                catch (Exception e)
                {
                    Logger.Error("保存订单操作日志失败", operationType.ToString(), logic.ConsumptionId, logic.OrderId, e.ToString());
                }
            });
        }

        /// <summary>
        /// 保存操作日志
        /// </summary>
        /// <param name="db"></param>
        /// <param name="operationType"></param>
        /// <param name="logic"></param>
        /// <param name="content"></param>
        /// <param name="containOperationType"></param>
        /// <returns></returns>
        public static async Task SaveOrderOperationLogByConsumption(SqlSugarClient db, LogOperationType operationType, ConsumptionLogic logic, string content = "", bool containOperationType = true)
        {
            // Logs every item of the consumption through logic.AllItems, and the content is always
            // prefixed because isReplaceContent keeps its false default.
            await SaveOrderOperationLog(db, operationType, logic, logic.AllItems, content);
        }

        /// <summary>
        /// 保存操作日志
        /// </summary>
        /// <param name="db"></param>
        /// <param name="operationType"></param>
        /// <param name="consumption"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static async Task SaveOrderOperationLogByConsumption(SqlSugarClient db, LogOperationType operationType, ConsumptionData consumption, string content = "")
        {
            // Wraps raw ConsumptionData in a fresh ConsumptionLogic so the same logging path can
            // be used without a loaded logic.
            ConsumptionLogic logic = new ConsumptionLogic(consumption);
            await SaveOrderOperationLogByConsumption(db, operationType, logic, content);
        }
        #endregion Logs

        #region Print

        /// <summary>
        /// 产生结账小票
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="isRepair"></param>
        /// <returns></returns>
        public static async Task<bool> PrintSettleBill(long consumptionId, bool isRepair = false)
        {
            // The returned value carries both the print model (info) and the results that are
            // later handed to the printer.
            var logic = await Biz.ConsumptionService.CreateSettleBillPrintInfoByConsumptionID(consumptionId);

            // A missing print model means nothing can be printed, so false is returned before any
            // output is sent.
            if (logic.info.IsNull())
            {
                return false;
            }

            // Both repair flags follow isRepair, and Repair18Items is filled from the consumption
            // items in either case.
            logic.info.IsRepair = isRepair;
            logic.info.IsRepairShow = isRepair;
            logic.info.Repair18Items = logic.info.ConsumptionItems;

            // The single bill is wrapped in a one-element list to fit the list-based builder.
            var json = Models.ViewModels.ModelHelper.BuildSettleBillPrintInfos(logic.info.IsNull() ? null : [logic.info]);


            // Serialized with "\n" newlines, and escaped quotes are turned back into plain quotes
            // before sending; this goes out before the printer call, whatever that call returns.
            OutOperateTools.SendWithPrintCommand(json.ToJson(setting => setting
            .NewLine = "\n").Replace("\\\"", "\""));

            // The method's result is only the success flag (Item1) from the printer call; the
            // outcome of the earlier send is not part of it.
            var result = await SutongPrintTools.SutongPrint(PrintBusinessType.SettlementBill, logic.results);

            return result.Item1;
        }

        #endregion Print
        #region 退菜特权检查
        /// <summary>
        /// 检查退菜商品特权
        /// </summary>
        /// <param name="consumptionId">消费ID</param>
        /// <param name="allItems">所有商品明细列表</param>
        /// <param name="returnItems">要退菜的商品字典（Key=ItemID, Value=退菜数量）</param>
        /// <param name="user">登录用户信息</param>
        /// <returns>如果无权限返回错误信息，否则返回null</returns>
        public static async Task<string> CheckReturnItemsSpecialPermission(
            long consumptionId,
            List<OrderItemData> allItems,
            Dictionary<long, decimal> returnItems,
            LoginInfo user)
        {
            // Any exception is turned into a blocking message, so a failed check never lets the
            // return go ahead.
            try
            {
                // One ManagerService instance is reused for every item check.
                var managerBll = new DALLALIN.RMS.Business.Biz.ManagerService();

                // 检查每个退菜商品是否有该商品的"退菜特权"
                var noPermissionItems = new List<string>();
                // Items are checked one at a time with a separate awaited privilege query for
                // each, so the cost grows with the number of return items.
                foreach (var returnItem in returnItems)
                {
                    // Only the first row with a matching ItemID is used, so its BizSubjectID and
                    // name decide the check; return keys with no matching row are skipped and
                    // never block.
                    var itemData = allItems.FirstOrDefault(x => x.ItemID == returnItem.Key);
                    if (itemData == null) continue;

                    // The special flag is the YES value as an int string, asked together with the
                    // RefundItem right for this user, this subject and this single item ID.
                    var special = DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums.UserAuditAndRefundAboutEventType.YES.ToIntString();
                    var hasSpecial = (await managerBll.CheckSpecialAuthentication(
                        DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums.ManagerOperateRight.RefundItem.ToIntString(),
                        user.PersonnelID, null, itemData.BizSubjectID, new List<long> { returnItem.Key }, special)).data;

                    if (!hasSpecial)
                    {
                        // Denied items are listed as name plus quantity; for example, item A
                        // returning 2 gives "A (x2)".
                        noPermissionItems.Add($"{itemData.ItemName} (x{returnItem.Value})");
                    }
                }

                // 如果有商品没有退菜特权
                if (noPermissionItems.Count > 0)
                {
                    // Names are joined with "、"; for example, A x2 and B x1 give "A (x2)、B (x1)"
                    // inside the message.
                    var noPermissionItemNames = string.Join("、", noPermissionItems);
                    return $"商品：{noPermissionItemNames}，您还没有该商品的退菜权限，继续不能操作";
                }

                // Null is the only value that means the return may go ahead; every non-null string
                // blocks it.
                return null; // 检查通过，无警告
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, along with the consumption ID.
                Logger.Error($"检查退菜商品特权失败，consumptionId：{consumptionId}，错误信息：{ex.Message}");
                return "检查退菜权限失败，继续不能操作"; // 发生异常，返回错误信息，不能继续执行
            }
        }

        #endregion
    }
}
