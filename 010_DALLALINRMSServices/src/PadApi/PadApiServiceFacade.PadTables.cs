using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ConsumptionOrder = DALLALIN.RMS.Services.ConsumptionOrder;
using ConsumptionSettle = DALLALIN.RMS.Services.ConsumptionSettle;
using DiningOrder = DALLALIN.RMS.Business.DiningOrder;
using DALLALIN.RMS.Business;
#if NETFRAMEWORK
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.BusinessLogicCommon;
#endif

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        #region 会员临时卡

        public PadV2Responses.ApplyTempMemberCardResponse PadApplyTempMemberCard(PadV2Requests.ApplyTempMemberCardRequest query)
        {
            var consumption = new ConsumptionSettle(query.OrderId);

            var newcon = consumption.ApplyTempMemberCard(
                    string.IsNullOrWhiteSpace(query.PreferentialMemberCard) ? null : JsonConvert.DeserializeObject<MemberCardViewModel>(query.PreferentialMemberCard),
                    string.IsNullOrWhiteSpace(query.PayMemberCard) ? null : JsonConvert.DeserializeObject<MemberCardViewModel>(query.PayMemberCard),
                     out bool canUseMemberPreferential);

            return new PadV2Responses.ApplyTempMemberCardResponse
            {
                CanUseMemberPreferential = canUseMemberPreferential,
                SettleData = ToPadSettleDataJsonString(newcon)
            };
        }

        private decimal GetConsumptionLimitUseCardBalanceDishAmount(List<DiningOrder> orderList)
        {
            decimal limitUseCardBalanceDishAmount = 0;
            if (orderList == null || orderList.Count == 0)
            {
                return limitUseCardBalanceDishAmount;
            }
            orderList.ForEach(order =>
            {
                var orderDishList = order.Dishes.FindAll(x => x.DishProperty == (int)DishProperty.NormalDish || x.DishProperty == (int)DishProperty.CookDish || x.DishProperty == (int)DishProperty.SpecialDish);
                orderDishList.ForEach(orderdish =>
                {
                    var dishInfo = DishBiz.Instance.GetDish(orderdish.DishId);
                    if (dishInfo != null && dishInfo.IsAllowUseCardBalance == 0)
                    {
                        limitUseCardBalanceDishAmount += orderdish.DishSaleAmount;
                    }
                });
            });

            return limitUseCardBalanceDishAmount;
        }
        #endregion 会员临时卡

        #region 搭、拼台逻辑

        /// <summary>
        /// 搭并台接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public void PadMergeTableOrCancelMergeTable(PadV2Requests.MergeTableOrCancelMergeTableRequest request)
        {
            DiningOrderInfo mainOrder = OrderBiz.Instance.GetOrder(request.MainOrderId);
            if (mainOrder == null)
            {
                throw new BusinessException("主单不存在");
            }
            CheckTableLocked(mainOrder.WholeBillId);

            foreach (var addOrderId in request.AddedOrderIds)
            {
                DiningOrderInfo order = OrderBiz.Instance.GetOrder(addOrderId);
                if (order == null)
                {
                    throw new BusinessException("要合并的订单不存在");
                }
                CheckTableLocked(order.WholeBillId);
            }

            foreach (var removedOrderId in request.RemovedOrderIds)
            {
                DiningOrderInfo order = OrderBiz.Instance.GetOrder(removedOrderId);
                if (order == null)
                {
                    throw new BusinessException("要合并的订单不存在");
                }
                CheckTableLocked(order.WholeBillId);
            }


            var consumption = new ConsumptionOrder(request.MainOrderId);
            consumption.MergeTableOrCancelMergeTable(request.AddedOrderIds, request.RemovedOrderIds);
        }


        /// <summary>
        /// 搭台接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public long PadCuttingTable(PadV2Requests.CuttingTableRequest request)
        {
            if (request.BusinessTimespanId <= 0)
                throw new Evt.Framework.Common.BusinessException("请选择市别!");

            var consumption = ConsumptionOrder.CreateByTableId(request.DiningTableId, false, true);
            if (consumption == null)
                throw new Evt.Framework.Common.BusinessException("没有找到餐台");
            if (!consumption.IsTakeUpOrPreBill)
                throw new Evt.Framework.Common.BusinessException("只有“占用”或“预结”状态的餐台才能搭台");

            var newOrder = consumption.CuttingTable(request.PeopleNum, request.BusinessTimespanId, true);

            return newOrder.OrderId;
        }

        /// <summary>
        /// 拼台 无抹数等
        /// </summary>
        /// <param name="query"></param>
        public List<long> PadAddTable(PadV2Requests.AddTableRequest query)
        {
            if (query.BusinessTimespanId <= 0)
                throw new BusinessException("请选择市别!");

            DiningOrderInfo mainOrder = OrderBiz.Instance.GetOrder(query.MainOrderId);
            if (mainOrder == null)
            {
                throw new BusinessException("主单不存在");
            }
            CheckTableLocked(mainOrder.WholeBillId);

            //执行
            var dingtableIds = query.DiningTableIds;
            dingtableIds.RemoveAll(t => t <= 0);
            var consumption = new ConsumptionOrder(query.MainOrderId, false);
            return consumption.AddOrderByAddMoreTable(dingtableIds, query.PeopleNum, query.BusinessTimespanId);
        }

        /// <summary>
        /// 清台处理
        /// </summary>
        /// <param name="request"></param>
        public string PadClearUpTable(PadV2Requests.ClearUpTableRequest request)
        {
            ConsumptionOrder.ClearUpTable(request.TableId, request.OrderId);
            return "ok";
        }

        /// <summary>
        /// 锁台
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public DiningTableOperateLockInfo PadLockTable(PadV2Requests.LockTableRequest request)
        {
          return  TableBiz.Instance.LockTable(request.WholeBillId, request.StatusType, request.UnlockOther);
        }
        public List<OrderDishViewModel> PadGetOrderDishViewModels(long orderId)
        {
            return OrderBiz.Instance.GetOrderDishViewsByOrderId(orderId);
        }
        public List<OrderDishViewModel> PadGetOrderDishViewModelsByOrderIds(List<long> orderIds)
        {
            var orderDishList = new List<OrderDishViewModel>();
            foreach (var orderId in orderIds)
            {
                orderDishList.AddRange(OrderBiz.Instance.GetOrderDishViewsByOrderId(orderId));
            }

            return orderDishList;
        }
        #endregion

        #region Pad预约接口

        /// <summary>
        /// Pad预约单进单
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public List<DiningOrderInfo> PadBookToOrder(PadV2Requests.BookToOrderRequest request)
        {
            Reservation reservation = new Reservation(request.BookOrderId);
            return reservation.BookToOrder(request.TableIds, false);
        }
        #endregion

        #region Pad点菜接口

        public void PadUnLockTable(long orderId)
        {

            TableBiz.Instance.UnLockTable(orderId);
        }

        public void PadForceUnLockTable(long orderId)
        {

            TableBiz.Instance.ForceUnLockTable(orderId);
        }

        public string PadGetOrderDishPageInitData(long orderId)
        {
            var response = new PadV2Responses.OrderDishPageInitResponse();

            if (orderId > 0)
            {
                response.Order = OrderBiz.Instance.GetOrder(orderId);
                if (response.Order == null || (response.Order.OrderStatus != (int)DiningOrderStatus.Take && response.Order.OrderStatus != (int)DiningOrderStatus.Bill))
                {
                    throw new MessageException("当前订单状态不能点单");
                }

                response.OrderDishes = OrderBiz.Instance.GetOrderDishViewsByOrderId(orderId);

                if (response.Order != null && response.Order.MemberCardId > 0)
                {
                    response.MemberCard = MemberBiz.Instance.GetMemberCardFormDbCache(response.Order.MemberCardId, "");
                }

                response.CanUseMemberPreferential = ConsumptionOrder.IsCanUseMemberPreferential(response.Order.ConsumptionId, response.MemberCard);

                var timespanDishList = MemPromotionStrategyBiz.Instance.GetBuyGivePromotionDishes(response.Order.BusinessTimespanId);

                if (timespanDishList != null && timespanDishList.Count > 0)
                {
                    var list = OrderDishRequestMappingBiz.Instance.GetPromotionHasGiveQtys(timespanDishList.Select(n => (long)n.PromotionStrategyId).ToList());
                    response.PromotionHasGiveQtyDatas = list.Select(n => new PadV2Responses.OrderDishPageInitResponse.PromotionHasGiveQtyDataVModel()
                    {
                        DetailId = n.Item1,
                        Qty = n.Item2
                    }).ToList();
                }

                //点单页面 计时功能
                var diningTableInfo = TableBiz.Instance.FindDiningTableList().FirstOrDefault(n => n.DiningTableId == response.Order.DiningTableId);
                if (diningTableInfo != null)
                {
                    var Type = TableTypeBiz.Instance.FindDiningTableTypeById(diningTableInfo.DiningTableTypeId);
                    if (Type?.TypeFeeCalculateType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.TableTypeFeeCalculateType.TimeCharges)
                    {
                        response.OrderTimers = DiningOrderTimerBiz.Instance.FindByOrderId(orderId);
                    }

                }
            }

            response.ListSaleOutDishes = DishSaleOutBiz.Instance.FindSaleOutAllList();
            response.ListSaleOutPortionsDishes = DishSaleOutBiz.Instance.FindAllDishSaleOutPortions();
            response.HangOrders = HangOrderDishBiz.Instance.GetByOrderId(orderId);

            return Convert.ToBase64String(CompressUtil.CompressByZstd(MessagePackSerializerHelper.MessagePackSerialize(response)));
        }

        /// <summary>
        /// [Pad请求接口] 打印预结单
        /// </summary>
        /// <param name="request"></param>
        public void PadPrintPrepayBill(PadV2Requests.PreBilledOrderRequest request)
        {
            ConsumptionSettle settle = new ConsumptionSettle(request.ConsumptionId, LoadROMDataType.FromROM, "");
            if (settle.MainOrder.Order.OrderStatus == 99)
            {
                throw new MessageException("已经结账的订单不能打印");
            }

            var localPosConfig = GetLocalPOSConfigByService();

            var payResult = ROMWeiXinService.Instance.PostWXPaymentData(settle, request.BillId);

            OrderBiz.Instance.IncreaseOrderPrintTimes(settle.Orders.Select(o => o.Order.OrderId).ToList());

            MergeTablePrtType mergeType = request.MergeType;

            if (settle.Orders.Count > 1)
            {
                mergeType = MergeTablePrtType.PrtEveryTable;
            }

            if (string.IsNullOrWhiteSpace(request.PrinterIp))
            {
                try
                {
                    var useWebSocketPrint = true;
                    if (localPosConfig != null && localPosConfig.ReadyPayFormat > 0 && localPosConfig.PrintType > 0 && !localPosConfig.PayForPrintCenter)
                    {
                        try
                        {
                            useWebSocketPrint = false;
                            var payForPrintCenter = localPosConfig.PayForPrintCenter;
                            var grids = Printer.PrintOfReadyPay(settle.WholeBillId, mergeType, string.Empty, settle.EnterOrder.Table.TableName, payResult, payForPrintCenter, localPosConfig.ReadyPayFormat);
                            if (grids != null)
                            {
                                grids.ForEach(pGrid =>
                                {
                                    LocalPrint.Instance.PrintPOS(pGrid, (int)PrtBillType.ReadyPayBill, localPosConfig);
                                });
                            }
                        }
                        catch (Exception pex)
                        {
                            LogUtil.Error("小票打印失败：" + pex, pex);
                        }
                    }
                    if (useWebSocketPrint)
                    {
                        try
                        {
                            var payForPrintCenter = true;
                            Printer.PrintOfReadyPay(settle.WholeBillId, mergeType, string.Empty, settle.EnterOrder.Table.TableName, payResult, payForPrintCenter, localPosConfig.ReadyPayFormat);
                        }
                        catch (Exception pex)
                        {
                            LogUtil.Error("小票打印失败：" + pex, pex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("收到线上支付自动结账打印失败", ex);
                }
            }
            else
            {
                if (request.BillId > 0)
                {
                    var grids = Printer.PrintOfReadyPay(settle.WholeBillId, mergeType, string.Empty, settle.EnterOrder.Table.TableName, payResult, true, request.BillId);
                    var posPrinterInfo = BindIpPrinterInfo(request.PrinterIp, request.PrinterPort, request.HeaderLines, request.FooterLines);
                    foreach (var grid in grids)
                    {
                        LocalPrint.Instance.Print(grid, posPrinterInfo, 1, false);
                    }
                }
            }

        }

        #endregion Pad结账接口

        #region Pad用户逻辑
        /// <summary>
        /// [Pad请求接口] 根据员工ID验证密码
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public void PadCheckUserPassword(PadV2Requests.PadCheckUserPasswordRequest request)
        {
            if (request.StaffId <= 0)
            {
                throw new MessageException("用户参数错误！");
            }

            if (string.IsNullOrEmpty(request.Password))
            {
                throw new MessageException("请输入密码！");
            }
            UserInfo userInfo = UserBiz.Instance.GetUserByStaffId(request.StaffId);

            if (userInfo == null)
            {
                throw new MessageException("用户已被停用！");
            }
            if (userInfo.UserStatus == (int)DALLALIN.RMS.DTO.UserStatusType.Stop)
            {
                throw new MessageException("用户已被停用！");
            }
            if (!userInfo.LoginPassword.Equals(request.Password, StringComparison.OrdinalIgnoreCase))
            {
                throw new MessageException("密码输入错误！");
            }
        }
        #endregion
    }
}
