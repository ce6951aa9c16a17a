/*
 * Exposes third-party takeout operations as thin calls to the inherited PostData, each pairing a
 * "ThirdTakeout." route name with the response type expected back. The class keeps no state, and
 * each method returns PostData's task without awaiting it. Most methods forward their argument
 * unchanged; GetClientStatus builds its own body.
 */
using DALLALIN.RMS.Business.Apis;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 三方平台外卖接口
    /// </summary>
    public class ThirdTakeoutApi : BaseApi
    {
        /// <summary>
        /// 获取待拉取的订单列表
        /// 对应 ThirdTakeout/GetSyncPackage
        /// </summary>
        public Task<SyncPackageResponseModel> GetSyncPackage()
        {
            // This passes an empty string as the body, whereas GetActiveOrders passes null.
            return PostData<SyncPackageResponseModel>("ThirdTakeout.GetSyncPackage", "");
        }

        /// <summary>
        /// 拉取指定平台的订单列表
        /// 对应 ThirdTakeout/GetSyncPackagePage
        /// </summary>
        public Task<ThirdTakeoutSyncPackageResponseModel> GetSyncPackagePage(ThirdTakeoutSyncPackageRequestModel request)
        {
            return PostData<ThirdTakeoutSyncPackageResponseModel>("ThirdTakeout.GetSyncPackagePage", request);
        }

        /// <summary>
        /// 获取订单变更事件（增量）
        /// 对应 ThirdTakeout/GetOrderChanges
        /// </summary>
        public Task<OrderChangesResponseModel> GetOrderChanges(OrderChangesRequestModel request)
        {
            // Limit defaults to 500 in OrderChangesRequestModel, so a request whose limit is never
            // set still sends 500.
            return PostData<OrderChangesResponseModel>("ThirdTakeout.GetOrderChanges", request);
        }

        /// <summary>
        /// 更新事件处理状态
        /// 对应 ThirdTakeout/UpdateEventStatus
        /// </summary>
        public Task UpdateEventHandleStatus(ThirdTakeoutEventUpdateRequestModel request)
        {
            // The reply is requested as object, and the Task<object> is handed back as a plain
            // Task, so callers can await completion but cannot read any reply.
            return PostData<object>("ThirdTakeout.UpdateEventStatus", request);
        }

        /// <summary>
        /// 获取未完成订单列表
        /// 对应 ThirdTakeout/GetActiveOrders
        /// </summary>
        public Task<List<TpThirdTakeoutOrderInfo>> GetActiveOrders()
        {
            // The result is the bare list rather than a paged wrapper model such as the one
            // GetOrders returns.
            return PostData<List<TpThirdTakeoutOrderInfo>>("ThirdTakeout.GetActiveOrders", null);
        }

        /// <summary>
        /// 查询订单列表
        /// 对应 ThirdTakeout/GetOrders
        /// </summary>
        public Task<ThirdTakeoutOrderResponseModel> GetOrders(ThirdTakeoutOrderQueryRequestModel request)
        {
            // When left unset, PageIndex is 0, PageSize is 20, and StartTime and EndTime stay
            // null.
            return PostData<ThirdTakeoutOrderResponseModel>("ThirdTakeout.GetOrders", request);
        }

        /// <summary>
        /// 订单操作（接单、拒单、退款）
        /// 对应 ThirdTakeout/OperateOrder
        /// </summary>
        public Task<ThirdOrderOperateResponseModel> OperateOrder(ThirdOrderOperateRequestModel request)
        {
            return PostData<ThirdOrderOperateResponseModel>("ThirdTakeout.OperateOrder", request);
        }

        /// <summary>
        /// 处理退款申请（同意/拒绝）
        /// 对应 ThirdTakeout/HandleRefund
        /// </summary>
        public Task<ThirdOrderOperateResponseModel> HandleRefund(ThirdOrderRefundRequestModel request)
        {
            // This shares its response type with OperateOrder, so both results are read the same
            // way.
            return PostData<ThirdOrderOperateResponseModel>("ThirdTakeout.HandleRefund", request);
        }

        /// <summary>
        /// 获取客户端状态
        /// 对应 ThirdTakeout/GetClientStatus
        /// </summary>
        public Task<ClientStatusResponseModel> GetClientStatus(string clientId)
        {
            // The client ID is wrapped in an anonymous object, so the body carries it as a
            // ClientId property rather than as a bare string.
            return PostData<ClientStatusResponseModel>("ThirdTakeout.GetClientStatus", new { ClientId = clientId });
        }

        /// <summary>
        /// 消息确认回执
        /// 对应 ThirdTakeout/Ack
        /// </summary>
        public Task<MessageAckResponseModel> Ack(MessageAckRequestModel request)
        {
            // The receipt is forwarded as given, and no field is checked or filled in here.
            return PostData<MessageAckResponseModel>("ThirdTakeout.Ack", request);
        }
    }
}
