/*
 * Saves, marks as arrived, or cancels booking orders. Each call goes to the remote booking API
 * under a retry policy, and the returned order is then mirrored into the local store through
 * Dals.CommonBusiness before an operation-log entry is added. All three methods share one static
 * semaphore, so only one of them runs at a time across every instance in the process. Local writes
 * happen only after the remote call has returned an order id.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Infrastructure;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;

namespace DALLALIN.RMS.Business.Services.Booking
{
    public class BookingService : BaseService
    {
        public BookingService()
        {

        }
        /// <summary>
        /// Stamps the order with the current terminal and staff, sends it to the remote API, then
        /// creates or updates the local copy from the server's response.
        /// </summary>
        public async Task<DALLALIN.RMS.Models.Entitys.PosBookingOrderInfo> BookingOrderSaveAsync(BookingOrderDetailViewModel order)
        {
            // The terminal and staff fields are filled in before the wait, so if the context throws
            // here the semaphore has not been taken.
            order.TerminalType = ServiceContext.Current.RequestTerminal.TerminalType;
            order.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
            order.CreatedBy = ServiceContext.Current.User.StaffId;
            order.CreatedByName = ServiceContext.Current.User.DisplayName;
            await lockLocalConfig.WaitAsync();
            try
            {
                var orderModel = new DALLALIN.RMS.Models.Entitys.PosBookingOrderInfo();
                // The id check sits inside the retried delegate, so whatever it raises reaches the
                // retry policy, and orderModel holds the last attempt's result.
                await PolicyFactory.CreateRetryPolicy().ExecuteAsync(async () =>
                {
                    orderModel = await new BookingApi().BookingOrderSaveAsync(order);
                    ThrowExMsgIf(orderModel == null || orderModel.Id == 0, "预订单保存失败");
                });

                var dal = new Dals.CommonBusiness();
                // The input's Id, not the returned one, picks create or update. For example, a new
                // order arrives with Id 0 and the server returns Id 57, so that record is inserted
                // locally and logged as a new booking. A nonzero input Id updates the row and is
                // logged as an edit.
                if (order.Id == 0)
                    await dal.CreateAsync(orderModel);
                else
                    await dal.UpdateAsync(orderModel);

                await AddSystemOperationLog(order.Id == 0 ? Models.ViewModels.LogOperationType.预订单新增 : Models.ViewModels.LogOperationType.预订单编辑, $"预订人:{order.CustomerName}，手机号:{order.CustomerPhone},预订时间:{order.BookingTime}");
                return orderModel;
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// Initial count 1 makes this a process-wide mutex for the three methods. Each wait comes
        /// before its try, so the finally releases only a count that was actually taken.
        /// </summary>
        private static readonly SemaphoreSlim lockLocalConfig = new SemaphoreSlim(1);
        /// <summary>
        /// Marks an order arrived remotely, then loads the local row by the returned id and sets
        /// its status and arrival time.
        /// </summary>
        public async Task<DALLALIN.RMS.Models.ViewModels.Booking.BookingOrderResponseModel> BookingOrderArrivedAsync(BookingOrderArrivedParamModel param)
        {
            await lockLocalConfig.WaitAsync();
            try
            {
                var result = new DALLALIN.RMS.Models.ViewModels.Booking.BookingOrderResponseModel();
                await PolicyFactory.CreateRetryPolicy().ExecuteAsync(async () =>
                {
                    result = await new BookingApi().BookingOrderArrivedAsync(param);
                    ThrowExMsgIf(result.BookingOrderId == 0, "预订单到店失败");
                });

                var dal = new Dals.CommonBusiness();
                var Model = await dal.GetByIdAsync<DALLALIN.RMS.Models.Entitys.PosBookingOrderInfo>(result.BookingOrderId);
                // The status enum is stored as an integer obtained through GetHashCode.
                Model.Status = Models.ViewModels.Booking.BookingStatus.已到店.GetHashCode();
                Model.ActualArriveTime = DateTime.Now;
               // Only these two columns are written, leaving the rest of the local row as it was.
               await dal.UpdateAsync(Model, new[] { "status", "actual_arrive_time" });

               await AddSystemOperationLog(Models.ViewModels.LogOperationType.预订单到店, $"预订人:{Model.CustomerName}，手机号:{Model.CustomerPhone},到店时间:{Model.ActualArriveTime}");

                return result; 
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }

        /// <summary>
        /// Cancels remotely, then records status, cancelling staff, reason and time on the local
        /// row and writes the whole row back.
        /// </summary>
        public async Task<DALLALIN.RMS.Models.ViewModels.Booking.BookingOrderResponseModel> BookingOrderCancelAsync(BookingOrderCancelParamModel param)
        {
            await lockLocalConfig.WaitAsync();
            try
            {
                var result = new DALLALIN.RMS.Models.ViewModels.Booking.BookingOrderResponseModel();
                await PolicyFactory.CreateRetryPolicy().ExecuteAsync(async () =>
                {
                    result = await new BookingApi().BookingOrderCancelAsync(param);
                    ThrowExMsgIf(result.BookingOrderId == 0, "预订单到店失败");
                });

                var dal = new Dals.CommonBusiness();
                var Model = await dal.GetByIdAsync<DALLALIN.RMS.Models.Entitys.PosBookingOrderInfo>(result.BookingOrderId);
                Model.Status = Models.ViewModels.Booking.BookingStatus.已取消.GetHashCode();
                Model.CancelOperatorId = ServiceContext.Current.User.StaffId;
                Model.CancelOperatorName = ServiceContext.Current.User.UserName;
                Model.CancelRemark = param.Reason;
                Model.CancelTime = DateTime.Now;
                await dal.UpdateAsync(Model);

                await AddSystemOperationLog( Models.ViewModels.LogOperationType.预订单取消 ,  $"预订人:{Model.CustomerName}，手机号:{Model.CustomerPhone}");

                return result;
            }
            finally
            {
                lockLocalConfig.Release();
            }
        }
    }
}
