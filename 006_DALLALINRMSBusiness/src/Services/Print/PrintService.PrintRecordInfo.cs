/*
 * Queues third-party payment bills for printing, builds print-order records for a later batch
 * save, and saves printer and printer-to-ticket-outlet settings. BatchSavePayForPrintInfoAsync
 * narrows the consumption's pays to one third-party payment at a time and queues a deep-cloned
 * bill for each one. AddPrintRecordInfoAsync builds one record with dish summaries and dish-id
 * lists, clones it once per copy, and appends the clones to the shared _batchSaveRecordVMs list
 * instead of writing them. The two printer methods write through CommonBusiness and then remove
 * the matching cache.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.BaseDataCache;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Common;
using ProductMenu = DALLALIN.RMS.Business.Models.Print.ProductMenu;

namespace DALLALIN.RMS.Business.Services.Print
{
	public partial class PrintService: BaseService
	{
		public async Task BatchSavePayForPrintInfoAsync(ConsumptionLogic logic, bool isRepair, string title)
		{
			var payVModels = logic.Pays.Where(x => PayTypes.ThirdPartyPayTypes.Contains(x.PayType)).Select(x => x).ToList();
			if (payVModels.Count == 0)
				return;

			foreach (var payVModel in payVModels)
			{
				// This changes the caller's logic: after the loop, Pays holds only the last
				// third-party payment. The deep clones below capture each single-pay state before
				// the next pass overwrites it.
				logic.Pays.Clear();
				logic.Pays.Add(payVModel);
				await AddTicketPrintTask(new PrintOrderModel
				{
					Logic = logic.DeepClone(),
					OrderModel = logic.MainOrder.DeepClone(),
				},  PrintTicketType.O2oPayBill, isRepair, title, null);
			}
		}

		/// <summary>
		/// The operator and time come from the OpertionBy and OpertionOn members when they are set.
		/// Otherwise they fall back to the current staff id (or 0) and the current time.
		/// </summary>
		public async Task AddPrintRecordInfoAsync(PrintOrderData printOrderData, string errorMsg, PrintStatusEnum printStatus, int printCount)
		{
			var addService = new PrintRecordService();
			var printOrderRecordViewModel = new PrintOrderRecordViewModel
			{
				OrderId = printOrderData?.OrderModel?.Order?.Id ?? 0,
				SerialNumber = printOrderData?.OrderModel?.Order?.SerialNumber ?? "",
				Title = printOrderData?.Title ?? "",
				PrintErrorMsg = errorMsg,
				PrintStatus = printStatus,
				PrintTicketType = printOrderData.TicketType,
				PrinterId = printOrderData?.PrinterInfo?.PrinterId ?? 0,
				PrinterName = printOrderData?.PrinterInfo?.PrinterName ?? "",
				TicketOutId = printOrderData?.TicketOutVModel?.TicketOut?.TicketOutId ?? 0,
				TicketOutName = printOrderData?.TicketOutVModel?.TicketOut?.TicketOutName ?? "",
				PrintContent = printOrderData.PrintContent ?? "",
				IsOrderRepair = printOrderData.IsRepair != false ? 1 : 0,
				OperationBy = OpertionBy <= 0 ? (ServiceContext.Current?.User?.StaffId ?? 0) : OpertionBy,
				OperationOn = OpertionOn ?? DateTime.Now,
				PrintTicketStyle = printOrderData.PrintTicketStyle ?? "",
				PrintModelData = printOrderData.PrintModelData ?? "",
			};

			var ticketType = printOrderData.TicketType;
			var dishs = new List<PrintOrderDishData>();

			// A set item (one with child items) adds its children to DishJson, not itself. For
			// example, a set with two children adds two entries.
			if (printOrderData.OrderItems?.Count > 0)
			{
				foreach (var orderItem in printOrderData.OrderItems)
				{
					if (orderItem.ChildItems?.Count > 0)
					{
						dishs.AddRange(orderItem.ChildItems.Select(x => new PrintOrderDishData
						{
							DishName = x.ItemName,
							DishNum = x.ItemNum,
						}));
					}
					else
					{
						dishs.Add(new PrintOrderDishData
						{
							DishName = orderItem.ItemName,
							DishNum = orderItem.ItemNum,
						});
					}
				}
			}

			printOrderRecordViewModel.DishJson = JsonConvert.SerializeObject(dishs);

			#region 菜品
			var printOrderDishRecordViewModels = new List<PrintOrderDishRecordViewModel>();

			var printRecordViewModels = new List<PrintRecordViewModel>();

			foreach (var orderItem in printOrderData.OrderItems ?? new List<OrderItemData>())
			{
				// When PrintOrderDishIds is not null, ids are appended to the item's own list in
				// place. The list holds the item's id unless it is a package, plus its feed, cook
				// and child ids, the children's children and the children's feeds.
				var orderDishIdsArray = orderItem.PrintOrderDishIds ?? new List<long>();

				if (orderItem.PackageFlag == OrderDishPackageFlag.NotPackage)
				{
					orderDishIdsArray.Add(orderItem.Id);
				}
				orderDishIdsArray.AddRange(orderItem.FeedItems?.Select(x => x.Id) ?? Array.Empty<long>());
				orderDishIdsArray.AddRange(orderItem.CookItems?.Select(x => x.Id) ?? Array.Empty<long>());

				var childItems = orderItem.ChildItems ?? new List<OrderItemData>();
				orderDishIdsArray.AddRange(childItems?.Select(x => x.Id) ?? Array.Empty<long>());
				orderDishIdsArray.AddRange(childItems?.SelectMany(x => x.ChildItems?.Select(y => y.Id) ?? Array.Empty<long>()) ?? Array.Empty<long>());
				orderDishIdsArray.AddRange(childItems?.SelectMany(x => x.FeedItems?.Select(y => y.Id) ?? Array.Empty<long>()) ?? Array.Empty<long>());

				// Duplicates are removed because an id can be reached through more than one of the
				// sources above.
				orderDishIdsArray = orderDishIdsArray.Distinct().ToList();


				var dishName = "";
				if (orderItem.ChildItems?.Count > 0)
				{
					// For example, set "A" with children "B" and "C" becomes 【A-B、C】.
					dishName = $"【{orderItem.ItemName}-{string.Join("、", orderItem.ChildItems.Select(x => x.ItemName))}】";
				}
				else
				{
					dishName = orderItem.ItemName;
				}

				var printOrderDishRecordViewModel = new PrintOrderDishRecordViewModel
				{
					DishId = orderItem.ItemId,
					DishName = dishName,
					OrderDishIds = String.Join(",", orderDishIdsArray),
				};

				printOrderDishRecordViewModels.Add(printOrderDishRecordViewModel);
			}

			#endregion

			// A "printing" status record is added only when there is no error, a printer is known,
			// and there is either a print config or a positive count.
			if (string.IsNullOrWhiteSpace(errorMsg) == true && (printOrderData?.PrintConfig != null || printCount > 0) && printOrderData.PrinterInfo != null)
			{
				if (printOrderData.PrintConfig != null)
				{
					// The config's count replaces the argument and is clamped to 1..10. For
					// example, 15 becomes 10 and 0 becomes 1.
					printCount = printOrderData.PrintConfig.PrintCount;
					if (printCount > 10) printCount = 10;
					if (printCount <= 0) printCount = 1;
				}
				//构建记录信息
				var printRecord = new PrintRecordViewModel
				{
					//打印状态
					PrintStatus = PrintStatusEnum.打印中,
				};

				printRecordViewModels.Add(printRecord);
			}
			// At least one record is always queued, even when an error was passed in.
			printCount = printCount <= 0 ? 1 : printCount;

			printOrderRecordViewModel.PrintRecordViewModels = printRecordViewModels;

			printOrderRecordViewModel.PrintOrderDishRecordViewModels = printOrderDishRecordViewModels;

			var printOrderRecordViewModels = new List<PrintOrderRecordViewModel>();
			// Each copy is a separate deep clone, so a count of 3 queues three records that do not
			// share any objects.
			for (int i = 0; i < printCount; i++)
			{
				printOrderRecordViewModels.Add(printOrderRecordViewModel.DeepCloneByEmit());
			}
			_batchSaveRecordVMs.AddRange(printOrderRecordViewModels);
			await Task.CompletedTask;
		}

		public async Task<long> CreatePrinterAsync(BiPrinterInfo printerInfo)
		{
			var dal = new CommonBusiness();
			await dal.CreateOrUpdateAsync(printerInfo);
			// The cache is removed after the write so that later reads pick up the new printer.
			CacheManager.RemoveCache(DataCache.Instance.PrinterInfos, false);
			return printerInfo.PrinterId;
		}

		public async Task PrinterTicketOutMapAsync(long printerId,List<BiPrinterTicketOutMapInfo> ticketOutMaps)
		{
			var dal = new CommonBusiness();
			var db = dal.GetDb();
			// Deleting and then inserting replaces every map for this printer. An empty list
			// leaves the printer with none. Commit runs only after both steps finish.
			using (var tran = db.CreateContext(db.Ado.IsNoTran()))
			{
				await db.Deleteable<BiPrinterTicketOutMapInfo>().Where(x => x.PrinterId == printerId).ExecuteCommandAsync();
				await dal.CreateAsync<BiPrinterTicketOutMapInfo>(ticketOutMaps);
				tran.Commit();
			}
			CacheManager.RemoveCache(DataCache.Instance.PrinterTicketOutMaps, false);
		}
	}
}
