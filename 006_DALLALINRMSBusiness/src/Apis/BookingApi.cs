
/*
 * Exposes the booking operations of the remote service as typed async calls. Each method hands an
 * action key string and a payload to the inherited PostData, whose generic argument fixes the type
 * of the result. The class holds no state of its own, so the calls can be made in any order.
 */
namespace DALLALIN.RMS.Business.Apis;

public class BookingApi : BaseApi
{
    /// <summary>
    /// 获取订单列表（带分页）
    /// </summary>
    public async Task<BookingOrderListSummaryResponseModel> GetBookingOrderListAsync(BookingOrderListParamModel param)
    {
        // The summary response also defines the nested status-count item type that the month
        // status summary reuses.
        return await PostData<BookingOrderListSummaryResponseModel>("Booking.OrderList", param);
    }
    
    /// <summary>
    /// 获取周预约量小视图数据
    /// </summary>
    public async Task<List<BookingOrderWeekSimpleListViewModel>> GetBookingOrderWeekSimpleListAsync(BookingOrderListParamModel param)
    {
        return await PostData<List<BookingOrderWeekSimpleListViewModel>>("Booking.WeekOrderList", param);
    }

    /// <summary>
    /// 获取月预约量小视图数据
    /// </summary>
    public async Task<List<BookingOrderMonthSimpleListViewModel>> GetBookingOrderMonthSimpleListAsync(BookingOrderListParamModel param)
    {
        return await PostData<List<BookingOrderMonthSimpleListViewModel>>("Booking.MonthOrderList", param);
    }

    /// <summary>
    /// 获取月预约量状态统计数据
    /// </summary>
    public async Task<List<BookingOrderListSummaryResponseModel.BookingOrderStatusCountItem>> GetMonthStatusCountSummaryAsync(BookingOrderListParamModel param)
    {
        // Returns the same nested item type as the list summary, so month status counts can be
        // handled by the same code as the list totals.
        return await PostData<List<BookingOrderListSummaryResponseModel.BookingOrderStatusCountItem>>("Booking.MonthStatusCountSummary", param);
    }

    /// <summary>
    /// 获取订单详情
    /// </summary>
    public async Task<BookingOrderDetailViewModel?> GetBookingOrderDetailAsync(long id)
    {
        // The raw id is the whole payload. The nullable result type means callers must handle an
        // order that comes back empty.
        return await PostData<BookingOrderDetailViewModel?>("Booking.Detail", id);
    }

    /// <summary>
    /// 获取宴会厅类型列表
    /// </summary>
    public async Task<List<BanquetTypeViewModel>> GetBanquetTypeListAsync()
    {
        return await PostData<List<BanquetTypeViewModel>>("Booking.BanquetType", "");
    }

    /// <summary>
    /// 保存订单
    /// </summary>
    public async Task<PosBookingOrderInfo> BookingOrderSaveAsync(BookingOrderDetailViewModel param)
    {
        // Takes the same detail model that Booking.Detail returns, so a fetched order can be
        // edited and sent back.
        return await PostData<PosBookingOrderInfo>("Booking.Save", param);
    }

    /// <summary>
    /// 预约点击到店
    /// </summary>
    public async Task<BookingOrderResponseModel> BookingOrderArrivedAsync(BookingOrderArrivedParamModel param)
    {
        // Arrived, Cancel and Consumption all return BookingOrderResponseModel and differ only in
        // action key and parameter model.
        return await PostData<BookingOrderResponseModel>("Booking.Arrived", param);
    }
    
    /// <summary>
    /// 预约点击取消
    /// </summary>
    public async Task<BookingOrderResponseModel> BookingOrderCancelAsync(BookingOrderCancelParamModel param)
    {
        return await PostData<BookingOrderResponseModel>("Booking.Cancel", param);
    }
    
    /// <summary>
    /// 点击消费（开始加菜）
    /// </summary>
    public async Task<BookingOrderResponseModel> BookingOrderConsumptionAsync(BookingOrderConsumptionParamModel param)
    {
        return await PostData<BookingOrderResponseModel>("Booking.Consumption", param);
    }
}
