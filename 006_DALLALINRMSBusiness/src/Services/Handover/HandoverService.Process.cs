/*
 * Builds the shift-handover report for the handover that is currently open, and creates or adjusts
 * handover records. GetHandoverDataAsync first finds the current handover. It then fills one
 * result view model by running many queries keyed on that handover's Id. It also groups the
 * handover's dish records in memory into sale summaries, and converts currency as its last step.
 * OpenHandoverAsync inserts a new open handover record. UpdateReserveFeeAsync reloads the stored
 * record, changes the reserve amount and appends a JSON log entry. Every method reads shared state
 * from DataCache.Instance, ShopConfig.Instance and ServiceContext.Current.User.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Collections.Concurrent;

namespace DALLALIN.RMS.Business.Services.Handover
{
	/// <summary>
	/// 交班流程管理
	/// </summary>
	public partial class HandoverService : BaseService
	{
		#region 交班相关操作

		/// <summary>
		/// 获取交班数据
		/// </summary>
		public async Task<HandoverResultViewModel> GetHandoverDataAsync()
		{
			// Every later query is keyed on this handover's Id, so a missing handover stops the
			// report with a MessageException before any query runs.
			var handover = await GetCurrentHandoverInfoAsync();
			if (handover == null)
				throw new MessageException("未找到交班信息");

			var result = new HandoverResultViewModel();
			result.HandoverInfo = handover;
			result.OperatorName = ServiceContext.Current.User.UserName;

			// IsExcludePrepayment is nullable; GetValueOrDefault() turns null into 0, so only a
			// stored value of 1 passes true here and at the no-pay order query below.
			result.OrderList = await GetHandoverOrderListAsync(handover.Id, handover.ShiftId, handover.IsExcludePrepayment.GetValueOrDefault() == 1);
			// Dish records are loaded once and grouped in memory. The four fee fields are then
			// copied from the handover record, because they are stored amounts and are not derived
			// from dishes.
			result.SaleData = await GetHandoverSaleDataAsync(await GetHandoverOrderDishListAsync(handover.Id));
			result.SaleData.DeviceFee = handover.DeviceFee;
			result.SaleData.ReserveFee = handover.ReserveFee;
			result.SaleData.CorrectionFee = handover.CorrectionFee;
			result.SaleData.TaxationFee = handover.TaxationFee;
			result.OrderCommonPay = await GetHandoverCommonPayListAsync(handover.Id);

			result.TakeoutOrderList = await GetHandoverTakeoutOrderListAsync(handover.Id);

			result.PayList = await GetHandoverPayCountListAsync(handover.Id);
			result.PayListNoPrintLabel = await GetHandoverPayCountListNoPrintAsync(handover.Id);

			result.OrderDiscount = await GetHandoverOrderDiscountListAsync(handover.Id);
			result.DishDiscount = await GetHandoverDishDiscountListAsync(handover.Id);
			result.OrderFreeItemList = await GetHandoverFreeItemListAsync(handover.Id);
			result.SaleReturn = await GetHandoverSaleReturnAsync(handover.Id);
			result.OrderTypeSummary = await GetHandoverOrderTypeSummaryAsync(handover.Id);
			result.CookingTypeSummary = await GetHandoverCookingTypeSummaryAsync(handover.Id);
			result.OrderMarkRemarkSummary = await GetHandoverOrderMarkRemarkSummaryAsync(handover.Id);
			// The start time comes from the cached DataCache.Instance.CurrentHandoverInfo, not
			// from the handover fetched above. The end time is the clock at the moment of the
			// call, so the report window ends when the report is generated.
			result.HandoverDatetime = new HandoverDatetimeView
			{
				BusinessDate = DataCache.Instance.CurrentBusinessDate.ToString("yyyy-MM-dd"),
				StartDatetime = DataCache.Instance.CurrentHandoverInfo.OpenHandoverTime.ToString("yyyy-MM-dd HH:mm:ss"),
				EndDatetime = RMSDateTime.GetTime().ToString("yyyy-MM-dd HH:mm:ss")
			};
			result.DishOrderBusinessTypeSummary = await GetHandoverDishOrderBusinessTypeSummaryAsync(handover.Id);
			result.NoAccountOrderList = await GetHandoverNoPayOrderListAsync(handover.Id, handover.ShiftId, handover.IsExcludePrepayment.GetValueOrDefault() == 1);
			// A null IsClose becomes its default value in the result.
			result.IsClose = result.HandoverInfo.IsClose.GetValueOrDefault();
			result.ShopName = ShopConfig.Instance.ShopName;
			// Range slicing keeps at most the first 15 characters, so a 20-character shop name is
			// cut to 15 while FullShopName keeps all 20.
			result.ShopName = (ShopConfig.Instance.ShopName.Length > 15 ? ShopConfig.Instance.ShopName[..15] : ShopConfig.Instance.ShopName);
			result.FullShopName = ShopConfig.Instance.ShopName;
			// Conversion runs last so that it sees every section already filled in above.
			result = await ConvertUSDToRMBAsync(result);
			return result;
		}

		/// <summary>
		/// Each summary groups the same dish list by a different key and sums the amounts per
		/// group, then orders groups by the named total, largest first. An empty list yields empty
		/// summaries. Fields that are not summed are copied from the group's first record.
		/// </summary>
		private async Task<HandoverSaleDataViewModel> GetHandoverSaleDataAsync(List<HandoverDishRecordViewModel> orderDishList)
		{
			return new HandoverSaleDataViewModel
			{
				DishTypeSummary = (from s in orderDishList.GroupBy((HandoverDishRecordViewModel s) => s.DishTypeName)
								   select new HandoverDishStatisticsViewModel
								   {
									   CodeName = s.Key,
									   CloseDishCount = s.Sum((HandoverDishRecordViewModel m) => m.DishNumber),
									   CloseDishTotal = s.Sum((HandoverDishRecordViewModel m) => m.SubDishTotal),
									   CloseDishDiscountTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishDiscountFee),
									   CloseDishPriceTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishPriceTotal)
								   }).ToList().OrderByDescending((HandoverDishStatisticsViewModel m) => m.CloseDishPriceTotal)
				.ToList(),
				DishBigTypeSummary = (from s in orderDishList.GroupBy((HandoverDishRecordViewModel s) => s.BigTypeName)
									  select new HandoverDishStatisticsViewModel
									  {
										  CodeName = s.Key,
										  CloseDishCount = s.Sum((HandoverDishRecordViewModel m) => m.DishNumber),
										  CloseDishTotal = s.Sum((HandoverDishRecordViewModel m) => m.SubDishTotal),
										  CloseDishDiscountTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishDiscountFee),
										  CloseDishPriceTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishPriceTotal)
									  }).ToList().OrderByDescending((HandoverDishStatisticsViewModel m) => m.CloseDishPriceTotal)
				.ToList(),
				DepartmentSummary = (from s in orderDishList.GroupBy((HandoverDishRecordViewModel s) => s.DepartmentName)
									 select new HandoverDishStatisticsViewModel
									 {
										 CodeName = s.Key,
										 CloseDishCount = s.Sum((HandoverDishRecordViewModel m) => m.DishNumber),
										 CloseDishTotal = s.Sum((HandoverDishRecordViewModel m) => m.SubDishTotal),
										 CloseDishDiscountTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishDiscountFee),
										 CloseDishPriceTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishPriceTotal)
									 }).ToList().OrderByDescending((HandoverDishStatisticsViewModel m) => m.CloseDishPriceTotal)
				.ToList(),
				DishSummary = (from s in orderDishList.GroupBy((HandoverDishRecordViewModel s) => s.DishId)
							   select new HandoverDishStatisticsViewModel
							   {
								   // CodeName holds the grouping key, the dish id, and DishUnits
								   // comes from whichever record is first in the group.
								   CodeName = s.Key,
								   CloseDishCount = s.Sum((HandoverDishRecordViewModel m) => m.DishNumber),
								   CloseDishTotal = s.Sum((HandoverDishRecordViewModel m) => m.SubDishTotal),
								   CloseDishDiscountTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishDiscountFee),
								   CloseDishPriceTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishPriceTotal),
								   DishUnits = s.First().DishUnits
							   }).ToList().OrderByDescending((HandoverDishStatisticsViewModel m) => m.CloseDishPriceTotal)
				.ToList(),
				DishSpecSummary = (from s in orderDishList.GroupBy((HandoverDishRecordViewModel s) => s.DishSpecId)
								   select new HandoverDishStatisticsViewModel
								   {
									   // This summary is keyed by spec id. That key goes into
									   // DishSpecName, while CodeName takes the dish name of the
									   // group's first record.
									   CodeName = s.First().DishName,
									   DishSpecName = s.Key,
									   CloseDishCount = s.Sum((HandoverDishRecordViewModel m) => m.DishNumber),
									   CloseDishTotal = s.Sum((HandoverDishRecordViewModel m) => m.SubDishTotal),
									   CloseDishDiscountTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishDiscountFee),
									   CloseDishPriceTotal = s.Sum((HandoverDishRecordViewModel m) => m.DishPriceTotal),
									   DishUnits = s.First().DishUnits
								   }).ToList().OrderByDescending((HandoverDishStatisticsViewModel m) => m.CloseDishPriceTotal)
				.ToList(),
				DishReturnSummary = (from s in orderDishList.Where((HandoverDishRecordViewModel s) => s.ReturnNumber > 0m).GroupBy((HandoverDishRecordViewModel s) => s.DishId)
									 select new HandoverDishReturnSummaryViewModel
									 {
										 // Only records with ReturnNumber above 0 are grouped. For
										 // example, two records of one dish returning 1 and 2 give
										 // ReturnDishCount 3, and the groups are ordered by
										 // ReturnDishTotal.
										 CodeName = s.Key,
										 Name = s.First().DishName,
										 Price = s.First().Price,
										 ControlUnit = s.First().ControlUnit,
										 ReturnDishCount = s.Sum((HandoverDishRecordViewModel m) => m.ReturnNumber),
										 ReturnDishTotal = s.Sum((HandoverDishRecordViewModel m) => m.ReturnFee)
									 }).ToList().OrderByDescending((HandoverDishReturnSummaryViewModel m) => m.ReturnDishTotal)
				.ToList(),
				DishGiveSummary = (from s in orderDishList.Where((HandoverDishRecordViewModel s) => s.GiveNumber > 0m).GroupBy((HandoverDishRecordViewModel s) => s.DishId)
								   select new HandoverDishGiveSummaryViewModel
								   {
									   // This summary mirrors the return summary but keeps records
									   // with GiveNumber above 0 and sums the give count and fee
									   // instead.
									   CodeName = s.Key,
									   Name = s.First().DishName,
									   Price = s.First().Price,
									   ControlUnit = s.First().ControlUnit,
									   GiveDishCount = s.Sum((HandoverDishRecordViewModel m) => m.GiveNumber),
									   GiveDishTotal = s.Sum((HandoverDishRecordViewModel m) => m.GiveFee)
								   }).ToList().OrderByDescending((HandoverDishGiveSummaryViewModel m) => m.GiveDishTotal)
				.ToList()
			};
		}

		/// <summary>
		/// When no cached sale source has IsThirdOrder equal to 1, an empty list is returned
		/// without any query; otherwise the call goes to the id-based overload.
		/// </summary>
		private async Task<List<HandoverThirdTakeoutOrderViewModel>> GetHandoverTakeoutOrderListAsync(PosHandoverInfo handover)
		{
			List<BiSaleSourceInfo> channels = DataCache.Instance.SaleSources.Where((BiSaleSourceInfo m) => m.IsThirdOrder == 1).ToList();
			if (!channels.Any())
			{
				return new List<HandoverThirdTakeoutOrderViewModel>();
			}
			return await GetHandoverTakeoutOrderListAsync(handover.Id);
		}

		/// <summary>
		/// 是否需要开班
		/// </summary>
		public static async Task<bool> CheckNeedOpenHandoverAsync()
		{
			// When handover is switched off in the online config, opening a shift is never
			// required.
			if (DataCache.Instance.OnlineConfig.IsOpenHandover != 1)
			{
				return false;
			}
			// A current handover id of 0 or less means no handover is open, so one must be opened.
			return await GetCurrentHandoverIdAsync() <= 0L;
		}

		/// <summary>
		/// 修改备用金
		/// </summary>
		public async Task UpdateReserveFeeAsync(PosHandoverInfo handoverInfo, decimal reserveFee)
		{
			// The record is reloaded by id, so the closed check and the old fee use stored values
			// rather than the caller's copy. The reloaded object is the one that gets written
			// back.
			handoverInfo = await new HandoverBusiness().GetByIdAsync<PosHandoverInfo>(handoverInfo.Id, "");
			if (handoverInfo == null || handoverInfo.IsClose == 1)
			{
				throw new MessageException("已经交班，请退出系统重试！");
			}
			// An unchanged amount adds no log entry and does no write.
			if (handoverInfo.ReserveFee == reserveFee)
			{
				return;
			}
			List<ReserveFeeLogViewModel> logList = new List<ReserveFeeLogViewModel>();
			// Existing log JSON is deserialized and appended to, so the history keeps growing. An
			// empty log starts a new list.
			if (!string.IsNullOrEmpty(handoverInfo.ReserveFeeLog))
			{
				logList = JsonConvert.DeserializeObject<List<ReserveFeeLogViewModel>>(handoverInfo.ReserveFeeLog);
			}
			// The entry text is built while ReserveFee still holds the old value, e.g. "￥100 修改为
			// ￥150". That is why this step must come before the assignment below.
			logList.Add(new ReserveFeeLogViewModel
			{
				OperatorId = ServiceContext.Current.User.StaffId,
				OperatorName = ServiceContext.Current.User.UserName,
				OpenHandoverOperatorName = handoverInfo.OpenHandoverOperatorName,
				OperationContent = $"￥{handoverInfo.ReserveFee} 修改为 ￥{reserveFee}",
				OperationTime = RMSDateTime.Now
			});
			handoverInfo.ReserveFeeLog = JsonConvert.SerializeObject(logList);
			// The fee is overwritten only after the log entry has captured the old amount.
			handoverInfo.ReserveFee = reserveFee;
			handoverInfo.ModifiedBy = ServiceContext.Current.User.StaffId;
			handoverInfo.ModifiedOn = RMSDateTime.Now;
			// The update is limited to the listed column names, so other fields of the reloaded
			// record are not written.
			new HandoverBusiness().Update(handoverInfo, new string[] { "ReserveFee,ReserveFeeLog,ModifiedBy,ModifiedOn" });
		}

		/// <summary>
		/// 开班
		/// </summary>
		public async Task OpenHandoverAsync(long handoverShiftId, decimal reserveFee)
		{
			BiHandoverShiftInfo shift = null;
			// A shift id of 0 or less skips the lookup. An id not found in the cache also leaves
			// shift null, and the record then gets ShiftId 0 and empty serial and name.
			if (handoverShiftId > 0L)
			{
				shift = DataCache.Instance.HandoverShifts.Find((BiHandoverShiftInfo m) => m.Id == handoverShiftId);
			}
			HandoverBusiness handoverBusiness = new HandoverBusiness();
			DateTime businessDate = DataCache.Instance.CurrentBusinessDate;
			// The handover number is generated by HandoverBusiness for the current business date.
			long handoverNo = await handoverBusiness.GenerateNewHandoverNo(businessDate);
			// The new record starts open with IsClose 0 and with IsExcludePrepayment 1, which the
			// report later turns into true. Handover type, mode and online-belong mode are copied
			// from the online config as it stands at opening time.
			PosHandoverInfo handoverInfo = new PosHandoverInfo
			{
				Id = SnowFlakeUtil.GetId(),
				BrandId = ShopConfig.Instance.BrandId,
				OrgId = ShopConfig.Instance.OrgId,
				ShopCode = ShopConfig.Instance.ShopCode,
				ShopName = ShopConfig.Instance.ShopName,
				BusinessDate = businessDate,
				HandoverNo = handoverNo,
				HandoverType = DataCache.Instance.OnlineConfig.HandoverType,
				HandoverMode = DataCache.Instance.OnlineConfig.HandoverMode,
				HandoverOnlineBelongMode = DataCache.Instance.OnlineConfig.HandoverOnlineBelongMode,
				IsExcludePrepayment = 1,
				IsClose = 0,
				ShiftId = shift == null ? 0L : shift.Id,
				ShiftSerial = shift == null ? "" : shift.ShiftSerial,
				ShiftName = shift == null ? "" : shift.ShiftName,
				OpenHandoverTime = RMSDateTime.Now,
				OpenHandoverOperatorId = ServiceContext.Current.User.StaffId,
				OpenHandoverOperatorSerial = ServiceContext.Current.User.LoginName,
				OpenHandoverOperatorName = ServiceContext.Current.User.UserName,
				ReserveFee = reserveFee,
				ReserveFeeLog = string.Empty,
				HandoverResult = string.Empty,
				CreatedOrg = ShopConfig.Instance.OrgId,
				CreatedBy = ServiceContext.Current.User.StaffId,
				CreatedOn = RMSDateTime.Now,
				ModifiedBy = ServiceContext.Current.User.StaffId,
				ModifiedOn = RMSDateTime.Now,
				StatusCode = 1
			};
			// The new record is persisted and nothing is returned, so a caller that needs it must
			// fetch the current handover again.
			await handoverBusiness.CreateAsync(handoverInfo);
		}
		#endregion
	}
}
