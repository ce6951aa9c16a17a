/*
 * Reads and writes the POS print setup in the database through a single shared instance. Each
 * method builds a MySQL statement, binds values in a ParameterCollection, runs it through
 * DbUtil.DataManager.IData, and maps the rows into DTOs or view models with TryConvertUtil, or
 * returns the DataTable itself. The methods cover printers and kitchen print queues, the sort
 * numbers of print-format detail rows within a master and bill area, custom print items and their
 * detail parts, bill areas, and which kitchen offers a dish or dish type is routed to. The
 * instance holds no data between calls, and each method runs its own statements, so a multi-step
 * change such as opening a gap in sort numbers relies on the caller making the calls in the right
 * order.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.ViewModels;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business.Repositories
{
	/// <summary>
	/// Has no access modifier, so it is internal to the assembly. The constructor is private, so
	/// code outside the class gets the object only through Instance.
	/// </summary>
	class PrintRepository
	{
		#region Member Fields

		/// <summary>
		/// Created eagerly when the type is initialised. The null check in Instance only takes
		/// effect if this field is ever set back to null.
		/// </summary>
		private static PrintRepository _printStance = new PrintRepository();

		#endregion

		#region Public Properties

		/// <summary>
		/// Returns the shared repository, making a new one first if the field is null.
		/// </summary>
		public static PrintRepository Instance
		{
			get
			{
				if (_printStance == null)
				{
					_printStance = new PrintRepository();
				}
				return _printStance;
			}
		}

		#endregion		
		
		#region Constructors

		/// <summary>
		/// Private, so no other code can create a second instance.
		/// </summary>
		private PrintRepository()
		{
		}

		#endregion

		//根据id判断打印机是否被使用
		public bool IsUsedPrinter(long printerId)
		{
			// Counts the pos_kitchen_offer rows with status_code 1 that point at this printer id.
			// Rows with any other status do not count as a use.
			string sql = @"SELECT count(1) FROM `pos_kitchen_offer`
                     WHERE `status_code` = 1 AND `printer_id` = @printer_id ";

			ParameterCollection pc = new ParameterCollection();
			pc.Add("@printer_id", printerId);

			// A null or unconvertible scalar becomes 0, which gives false.
			int count = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql, pc), 0);
			if (count > 0) return true;
			return false;
		}

		#region Printer

		/// <summary>
		/// Matches on printer_name, not on id, so every row with status_code 1 that has this name
		/// gets the new status. The number of affected rows is discarded.
		/// </summary>
		public void UpdatePrinterStatu(PosPrinterInfo printer)
		{
			StringBuilder sql = new StringBuilder("UPDATE pos_printer SET printer_statu = @printer_statu");
			sql.Append(" WHERE printer_name = @printer_name AND status_code = 1");

			ParameterCollection pc = new ParameterCollection();
			pc.Add("@printer_statu", printer.PrinterStatu);
			pc.Add("@printer_name", printer.PrinterName);
			DbUtil.DataManager.IData.ExecuteNonQuery(sql.ToString(), pc);
		}

		/// <summary>
		/// Uses the same name-based match as UpdatePrinterStatu. Each row with status_code 1 that
		/// has this printer name is updated.
		/// </summary>
		public void UpdateBackupEnable(int enable, string printerName)
		{  
			StringBuilder sql = new StringBuilder("UPDATE pos_printer SET enable_backup = @enable_backup");
			sql.Append(" WHERE printer_name = @printer_name AND status_code = 1");

			ParameterCollection pc = new ParameterCollection();
			pc.Add("@enable_backup", enable);
			pc.Add("@printer_name", printerName);
			DbUtil.DataManager.IData.ExecuteNonQuery(sql.ToString(), pc);
		}

		/// <summary>
		/// Sets status_code to 0 on every kit_prt_queue row for the printer, whatever its current
		/// status, instead of removing the rows. Returns the affected-row count from
		/// ExecuteNonQuery.
		/// </summary>
		public int DeletePrintKitQueue(long printerId)
		{
			StringBuilder sql = new StringBuilder("UPDATE kit_prt_queue SET status_code = 0");
			sql.Append($" WHERE printer_id = @printer_id ");

			ParameterCollection pc = new ParameterCollection();
			pc.Add("@printer_id", printerId);
			return DbUtil.DataManager.IData.ExecuteNonQuery(sql.ToString(), pc);
		}

		/// <summary>
		/// Joins printers to kitchen offers with status_code 1 by printer name. The GROUP BY on the
		/// offer's printer_name gives one row per distinct name, even when several offers share
		/// that printer.
		/// </summary>
		public List<PosPrinterInfo> FindPrinterFromKitOffer()
		{
			StringBuilder sql = new StringBuilder("SELECT printer.*");
			sql.Append(" FROM pos_printer printer, pos_kitchen_offer kitchen_offer");
			sql.Append($" WHERE kitchen_offer.printer_name = printer.printer_name");
			sql.Append($" AND kitchen_offer.`status_code` = 1");
			sql.Append(" GROUP BY kitchen_offer.`printer_name`");
			// This query takes no parameters, so it uses the ExecuteDataTable overload without a
			// ParameterCollection.
			DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql.ToString(), false);

			List<PosPrinterInfo> rtnList = new List<PosPrinterInfo>();
			// A null table gives an empty list, not null.
			if (dt != null)
			{
				foreach (DataRow r in dt.Rows)
				{
					rtnList.Add(new PosPrinterInfo()
					{
						PrinterTypeName = r["printer_type_name"].ToString(),
						PrinterName = r["printer_name"].ToString(),
						PrinterId = TryConvertUtil.ToLong(r["printer_id"].ToString()),
						BaudRate = TryConvertUtil.ToInt(r["baud_rate"]),
						PrinterType = TryConvertUtil.ToInt(r["printer_type"]),
						CutPaper = TryConvertUtil.ToInt(r["cut_paper"]),
						BackupPrinterId = TryConvertUtil.ToLong(r["backup_printer_id"])
					});
				}
			}

			return rtnList;
		}

		/// <summary>
		/// Runs two DELETE statements in one batch, one per queue table, with the same bound
		/// cutoff. These remove rows outright, unlike the status update in DeletePrintKitQueue. The
		/// &lt;= comparison also removes rows stamped exactly at the cutoff.
		/// </summary>
		public void DeleteKitPrtQueueBeforeDate(DateTime before)
		{
			string sql = @"
DELETE FROM kit_prt_queue WHERE order_time <= @order_time;
DELETE FROM kit_local_prt_queue WHERE order_time<=@order_time;
";
			ParameterCollection pc = new ParameterCollection();
			// The cutoff is formatted to whole seconds, so any milliseconds in before are dropped
			// before the comparison.
			pc.Add("@order_time", before.ToString("yyyy-MM-dd HH:mm:ss"));
			DbUtil.DataManager.IData.ExecuteNonQuery(sql, pc);
		}

		#endregion

		#region Print

		#region 打印格式新排序以及移动相关

		/// <summary>
		/// 根据主表ID,默认顺序位置确认新排序号
		/// </summary>
		/// <param name="masterId">主表ID</param>
		/// <param name="defaultSort">预设顺序</param>
		/// <param name="areaNo">区域号</param>
		/// <returns></returns>
		public int GetPrintFormatDetailSortIndex(long masterId, int defaultSort, int areaNo)
		{
			// Finds the largest item_sort among the master's detail rows in the same bill area
			// whose default_sort is at or below defaultSort, and returns one past it. Example:
			// rows with default_sort 10, 20 and 30 hold item_sort 1, 2 and 3; a defaultSort of 25
			// selects the first two, the top item_sort is 2, and the result is 3.
			string sql = string.Empty;
			sql += "SELECT item_sort FROM `pos_print_format_detail` ";
			sql += "    WHERE  print_format_master_id = @print_format_master_id and default_sort <= @default_sort and bill_area_no = @bill_area_no ";
			sql += "    ORDER BY item_sort DESC LIMIT 0,1 ";

			ParameterCollection pc = new ParameterCollection();
			pc.Add("@print_format_master_id", masterId);
			pc.Add("@default_sort", defaultSort);
			pc.Add("@bill_area_no", areaNo);

			// When no row qualifies, the scalar converts to 0, so the result is 1.
			return TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql, pc), 0) + 1;
		}

		/// <summary>
		/// 根据主表ID和预设顺序号更新格式单打印模块顺序号
		/// </summary>
		/// <param name="masterId">主表ID</param>
		/// <param name="itemSort">顺序号</param>
		/// <param name="areaNo">区域号</param>
		/// <param name="addIndex">增加数量</param>
		/// <returns></returns>
		public int UpdatePrintFormatDetailAddSortIndex(long masterId, int itemSort, int areaNo, int addIndex)
		{
			// Adds addIndex to item_sort on every row of the master and area whose item_sort is at
			// or above itemSort. Example: itemSort 3 with addIndex 1 turns 3, 4, 5 into 4, 5, 6
			// and leaves 3 free. This suits the index returned by GetPrintFormatDetailSortIndex. A
			// negative addIndex shifts the same rows down instead.
			string sql = string.Empty;
			sql += "UPDATE pos_print_format_detail SET item_sort = item_sort + @addIndex ";
			sql += "    WHERE  print_format_master_id = @print_format_master_id and item_sort >= @item_sort and bill_area_no = @bill_area_no ";

			ParameterCollection pc = new ParameterCollection();
			pc.Add("@print_format_master_id", masterId);
			pc.Add("@item_sort", itemSort);
			pc.Add("@bill_area_no", areaNo);
			pc.Add("@addIndex", addIndex);
			return TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteNonQuery(sql, pc), 0);
		}

		/// <summary>
		/// 往上移动打印格式顺序
		/// </summary>
		/// <param name="masterId">主表ID</param>
		/// <param name="areaNo">区域号</param>
		/// <param name="itemSort">顺序号</param>
		/// <param name="count">跳过的项目数</param>
		/// <returns></returns>
		public bool UpPrtFormatDetailCount(long masterId, int areaNo, int itemSort, int count)
		{
			// Changes only the rows whose item_sort equals itemSort exactly, adding count to them.
			// Neighbouring rows are not shifted, so the caller has to move the rows passed over,
			// or two rows will end up with the same sort number. Returns true when at least one
			// row changed.
			string sql = string.Empty;
			sql += "UPDATE pos_print_format_detail SET item_sort = item_sort + @count ";
			sql += "    WHERE  print_format_master_id = @print_format_master_id and item_sort = @item_sort and bill_area_no = @bill_area_no ";

			ParameterCollection pc = new ParameterCollection();
			pc.Add("@print_format_master_id", masterId);
			pc.Add("@item_sort", itemSort);
			pc.Add("@bill_area_no", areaNo);
			pc.Add("@count", count);
			return TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteNonQuery(sql, pc), 0) > 0;
		}

		#endregion

		#region 自动项目信息

		/// <summary>
		/// 获取自定义的打印项目文本信息
		/// </summary>
		/// <param name="billType"></param>
		/// <param name="billArea"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public List<PrtCustomItemViewModel> FindCustomPrintItem(int billType, string billArea, string name)
		{
			// Lists custom items (is_custom_item = 1), adding each filter only when its argument
			// is given. A billType of -1 means any bill type. An empty billArea means any area,
			// and so does a billArea name that matches no known area. A non-empty name is matched
			// as a substring.
			StringBuilder sql = new StringBuilder("SELECT item_name, bill_type_no, custom_join_type, custom_memo, bill_area_no AS print_bill_area_no,print_format_item_id, default_title, default_sort");
			sql.Append(" FROM pos_print_format_item");
			sql.Append(" WHERE is_custom_item = 1 ");

			ParameterCollection pc = new ParameterCollection();
			if (billType != -1)
			{
				pc.Add("@billType", billType);
				sql.Append(" AND bill_type_no = @billType");
			}

			if (!string.IsNullOrEmpty(billArea))
			{
				// Turns the area name into area numbers through PrintBillAreaHelper.PrintAreas
				// instead of joining print_bill_area in SQL.
				var currentArea = PrintBillAreaHelper.PrintAreas.Where(t => t.AreaName == billArea).Select(t => t.PrintBillAreaNo);
				if (currentArea.Any())
				{
					// The numbers come from the helper, not from the caller, and are joined
					// straight into the SQL. Example: areas 2 and 5 give "IN (2,5)".
					sql.Append(" AND bill_area_no IN (" + string.Join(",", currentArea) + ")");
				}
			}

			if (!string.IsNullOrEmpty(name))
			{
				// Surrounding the text with % makes it match anywhere in item_name. Any % or _ the
				// user types also acts as a wildcard.
				pc.Add("@itemName", $"%{name}%");
				sql.Append(" AND item_name LIKE @itemName");
			}

			sql.Append(" ORDER BY item_name");

			DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql.ToString(), pc, false);
			List<PrtCustomItemViewModel> rtnList = new List<PrtCustomItemViewModel>();
			if (dt != null)
			{
				foreach (DataRow dr in dt.Rows)
				{
					// BillAreaName is looked up again in the helper and becomes "" when no area
					// has that number.
					rtnList.Add(new PrtCustomItemViewModel()
					{
						ID = TryConvertUtil.ToLong(dr["print_format_item_id"]),
						Title = dr["default_title"].ToString(),
						Name = dr["item_name"].ToString(),
						BillType = (PrtBillType)TryConvertUtil.ToInt(dr["bill_type_no"]),
						BillAreaName = PrintBillAreaHelper.PrintAreas.Find(t => t.PrintBillAreaNo == TryConvertUtil.ToInt(dr["print_bill_area_no"]))?.AreaName ?? "",
						BillAreaNo = TryConvertUtil.ToInt(dr["print_bill_area_no"]),
						Type = (CustomJoinType)TryConvertUtil.ToInt(dr["custom_join_type"]),
						Description = dr["custom_memo"].ToString(),
						Sort = TryConvertUtil.ToInt(dr["default_sort"])
					});
				}
			}

			return rtnList;
		}

		/// <summary>
		/// Same query and mapping as the name-based overload, but it narrows the result to a single
		/// item id and has no name filter.
		/// </summary>
		public List<PrtCustomItemViewModel> FindCustomPrintItem(int billType, string billArea, int printItemId)
		{
			StringBuilder sql = new StringBuilder("SELECT item_name, bill_type_no, custom_join_type, custom_memo, bill_area_no AS print_bill_area_no,print_format_item_id, default_title, default_sort");
			sql.Append(" FROM pos_print_format_item");
			sql.Append(" WHERE is_custom_item = 1 ");

			ParameterCollection pc = new ParameterCollection();
			if (billType != -1)
			{
				pc.Add("@billType", billType);
				sql.Append(" AND bill_type_no = @billType");
			}

			if (!string.IsNullOrEmpty(billArea))
			{
				var currentArea = PrintBillAreaHelper.PrintAreas.Where(t => t.AreaName == billArea).Select(t => t.PrintBillAreaNo);
				if (currentArea.Any())
				{
					sql.Append(" AND bill_area_no IN (" + string.Join(",", currentArea) + ")");
				}
			}

			// The id is written into the SQL as a quoted literal, not as a parameter. Being an
			// int, its text is only digits and an optional minus sign.
			sql.Append(string.Format(" AND print_format_item_id='{0}'", printItemId));
			sql.Append(" ORDER BY item_name");

			DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql.ToString(), pc, false);
			List<PrtCustomItemViewModel> rtnList = new List<PrtCustomItemViewModel>();
			if (dt != null)
			{
				foreach (DataRow dr in dt.Rows)
				{
					rtnList.Add(new PrtCustomItemViewModel()
					{
						ID = TryConvertUtil.ToLong(dr["print_format_item_id"]),
						Title = dr["default_title"].ToString(),
						Name = dr["item_name"].ToString(),
						BillType = (PrtBillType)TryConvertUtil.ToInt(dr["bill_type_no"]),
						BillAreaName = PrintBillAreaHelper.PrintAreas.Find(t => t.PrintBillAreaNo == TryConvertUtil.ToInt(dr["print_bill_area_no"]))?.AreaName ?? "",
						BillAreaNo = TryConvertUtil.ToInt(dr["print_bill_area_no"]),
						Type = (CustomJoinType)TryConvertUtil.ToInt(dr["custom_join_type"]),
						Description = dr["custom_memo"].ToString(),
						Sort = TryConvertUtil.ToInt(dr["default_sort"])
					});
				}
			}

			return rtnList;
		}

		public List<PrtCustomItemDetailViewModel> FindCustomPrintItemDetail(string customName, int billType)
		{
			// Joins the detail table to pos_print_format_item twice. The alias item is the custom
			// item that owns the detail, matched by print_format_item_id; selectedItem is the item
			// the detail refers to through custom_item_id, and it supplies data_type. The results
			// are returned in group_sort order.
			StringBuilder sql = new StringBuilder("SELECT detail.details_id, detail.item_name, item.default_title, prefix, suffix, group_sort, replace_text, is_replace,");
			sql.Append(" data_format, font_size, font_color , operators, auto_text, selectedItem.data_type, custom_item_id");
			sql.Append(" FROM pos_print_format_item_custom_details detail, pos_print_format_item item, pos_print_format_item selectedItem");
			sql.Append(" WHERE detail.print_format_item_id = item.print_format_item_id and detail.custom_item_id = selectedItem.print_format_item_id");

			ParameterCollection pc = new ParameterCollection();
			if (!string.IsNullOrEmpty(customName))
			{
				// Compares item_name for equality here, unlike the LIKE match in
				// FindCustomPrintItem.
				pc.Add("@itemName", customName);
				sql.Append(" AND item.item_name = @itemName");
			}

			if (billType != -1)
			{
				pc.Add("@billType", billType);
				sql.Append(" AND item.bill_type_no = @billType");
			}

			sql.Append(" ORDER BY group_sort");

			DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql.ToString(), pc, false);
			List<PrtCustomItemDetailViewModel> rtnList = new List<PrtCustomItemDetailViewModel>();
			if (dt != null)
			{
				foreach (DataRow dr in dt.Rows)
				{
					// Operators goes through Convert.ToChar, not TryConvertUtil, so a DBNull value
					// or a string longer than one character throws instead of falling back.
					rtnList.Add(new PrtCustomItemDetailViewModel()
					{
						ID = TryConvertUtil.ToLong(dr["details_id"]),
						Title = dr["default_title"].ToString(),
						Name = dr["item_name"].ToString(),
						ItemID = TryConvertUtil.ToLong(dr["custom_item_id"]),
						Prefix = dr["prefix"].ToString(),
						Suffix = dr["suffix"].ToString(),
						CanReplace = TryConvertUtil.ToInt(dr["is_replace"]) == 0 ? false : true,
						ReplaceText = dr["replace_text"].ToString(),
						Display = dr["data_format"].ToString(),
						Operators = Convert.ToChar(dr["operators"]),
						DataType = (DataFormatType)TryConvertUtil.ToInt(dr["data_type"]),
						Sort = TryConvertUtil.ToInt(dr["group_sort"]),
						CustomText = dr["auto_text"].ToString()
					});
				}
			}

			return rtnList;
		}

		/// <summary>
		/// Same join and mapping as the name-based overload, but it always filters on the owning
		/// item's id, passed as a parameter.
		/// </summary>
		public List<PrtCustomItemDetailViewModel> FindCustomPrintItemDetail(int printItemId, int billType)
		{
			StringBuilder sql = new StringBuilder("SELECT detail.details_id, detail.item_name, item.default_title, prefix, suffix, group_sort, replace_text, is_replace,");
			sql.Append(" data_format, font_size, font_color , operators, auto_text, selectedItem.data_type, custom_item_id");
			sql.Append(" FROM pos_print_format_item_custom_details detail, pos_print_format_item item, pos_print_format_item selectedItem");
			sql.Append(" WHERE detail.print_format_item_id = item.print_format_item_id and detail.custom_item_id = selectedItem.print_format_item_id");

			ParameterCollection pc = new ParameterCollection();
			pc.Add("@printItemId", printItemId);
			sql.Append(" AND item.print_format_item_id = @printItemId");


			if (billType != -1)
			{
				pc.Add("@billType", billType);
				sql.Append(" AND item.bill_type_no = @billType");
			}

			sql.Append(" ORDER BY group_sort");

			DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql.ToString(), pc, false);
			List<PrtCustomItemDetailViewModel> rtnList = new List<PrtCustomItemDetailViewModel>();
			if (dt != null)
			{
				foreach (DataRow dr in dt.Rows)
				{
					rtnList.Add(new PrtCustomItemDetailViewModel()
					{
						ID = TryConvertUtil.ToLong(dr["details_id"]),
						Title = dr["default_title"].ToString(),
						Name = dr["item_name"].ToString(),
						ItemID = TryConvertUtil.ToLong(dr["custom_item_id"]),
						Prefix = dr["prefix"].ToString(),
						Suffix = dr["suffix"].ToString(),
						CanReplace = TryConvertUtil.ToInt(dr["is_replace"]) == 0 ? false : true,
						ReplaceText = dr["replace_text"].ToString(),
						Display = dr["data_format"].ToString(),
						Operators = Convert.ToChar(dr["operators"]),
						DataType = (DataFormatType)TryConvertUtil.ToInt(dr["data_type"]),
						Sort = TryConvertUtil.ToInt(dr["group_sort"]),
						CustomText = dr["auto_text"].ToString()
					});
				}
			}

			return rtnList;
		}

		#endregion


		/// <summary>
		/// Returns the areas keyed by area number as a string, with the area name as the value, in
		/// sort order. A billType value that is not defined in PrtBillType adds no filter, so areas
		/// of every bill type come back.
		/// </summary>
		public Dictionary<string, string> FindBillArea(PrtBillType billType)
		{
			StringBuilder sql = new StringBuilder("SELECT area_name, print_bill_area_no FROM print_bill_area");

			ParameterCollection pc = new ParameterCollection();
			if (Enum.IsDefined(typeof(PrtBillType), billType))
			{
				pc.Add("@billType", (int)billType);
				sql.Append(" WHERE print_bill_type_no = @billType");
			}

			sql.Append(" ORDER BY sort");

			DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql.ToString(), pc, false);

			Dictionary<string, string> rtnDic = new Dictionary<string, string>();
			foreach (DataRow dr in dt.Rows)
			{
				// Dictionary.Add throws if two rows share an area number, which can happen once
				// the bill-type filter has been dropped.
				rtnDic.Add(dr["print_bill_area_no"].ToString(), dr["area_name"].ToString());
			}

			return rtnDic;
		}

		/// <summary>
		/// Joins items to their bill areas. A billType other than -1 must match both the item's
		/// bill type and the area's bill type. billArea is compared by area name in SQL, unlike
		/// FindCustomPrintItem, which resolves the name through PrintBillAreaHelper.
		/// </summary>
		public List<PrtItemViewModel> FindPrintItem(int billType, string billArea)
		{
			List<PrtItemViewModel> rtnList = new List<PrtItemViewModel>();

			StringBuilder sql = new StringBuilder("SELECT item_name, print_format_item_id, data_type, default_font_color, default_font_size, is_custom_item");
			sql.Append(" FROM pos_print_format_item print_format_item, print_bill_area");
			sql.Append(" WHERE print_format_item.bill_area_no = print_bill_area.print_bill_area_no");

			ParameterCollection pc = new ParameterCollection();
			if (billType != -1)
			{
				pc.Add("@billType", billType);
				sql.Append(" AND print_format_item.bill_type_no = @billType AND print_bill_area.print_bill_type_no =  @billType");
			}

			if (!string.IsNullOrEmpty(billArea))
			{
				pc.Add("@billArea", billArea);
				sql.Append(" AND print_bill_area.area_name = @billArea");
			}

			sql.Append(" ORDER BY default_sort");

			DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql.ToString(), pc, false);
			if (dt != null)
			{
				foreach (DataRow dr in dt.Rows)
				{
					rtnList.Add(new PrtItemViewModel()
					{
						ID = TryConvertUtil.ToLong(dr["print_format_item_id"]),
						Name = dr["item_name"].ToString(),
						DataType = (DataFormatType)TryConvertUtil.ToInt(dr["data_type"]),
						FontSize = TryConvertUtil.ToDecimal(dr["default_font_size"]),
						FontColor = (PrtFontColor)TryConvertUtil.ToInt(dr["default_font_color"]),
						IsCustom = TryConvertUtil.ToBool(dr["is_custom_item"])
					});
				}
			}

			return rtnList;
		}

		/// <summary>
		/// Returns one more than the largest default_sort, but never less than 10000. Example: a
		/// maximum of 10042 gives 10043, while a maximum of 300, or no rows at all, gives 10000.
		/// </summary>
		public int GetNewSortNo()
		{
			string sql = "SELECT MAX(default_sort) FROM print_format_item ";
			int val = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql));
			if (val >= 10000) { return val + 1; }
			else { return 10000; }
		}

		/// <summary>
		/// Reports whether any print-format detail, under a master of the given bill type, uses
		/// this item name. Any non-null scalar counts as used.
		/// </summary>
		public bool HasCustomPrintItemUsed(string name, int billType)
		{
			ParameterCollection pc = new ParameterCollection();
			pc.Add("@customName", name);
			pc.Add("@billType", billType);

			StringBuilder sql = new StringBuilder("SELECT item_name");
			sql.Append(" FROM pos_print_format_detail as print_format_detail, pos_print_format_master as print_format_master");
			sql.Append(" WHERE item_name = @customName AND bill_type_no = @billType AND print_format_master.print_format_master_id = print_format_detail.print_format_master_id");

			if (DbUtil.DataManager.IData.ExecuteScalar(sql.ToString(), pc) != null) { return true; }

			return false;
		}

		/// <summary>
		/// Reports whether pos_print_format_item already has an item with this name for the bill
		/// type. It uses the same non-null scalar test as HasCustomPrintItemUsed.
		/// </summary>
		public bool HasCustomNameUsed(string name, int billType)
		{
			ParameterCollection pc = new ParameterCollection();
			pc.Add("@customName", name);
			pc.Add("@billType", billType);

			string sql = "SELECT item_name FROM pos_print_format_item WHERE item_name =@customName AND bill_type_no = @billType";

			if (DbUtil.DataManager.IData.ExecuteScalar(sql, pc) != null) { return true; }

			return false;
		}

		#endregion

		#region 菜式分单
		public DataTable FindKitchenOfferExtendViewModel(string keyWord)
		{
			// Combines, with UNION, two halves over active pos_kitchen_offer_extend rows. The
			// first half covers rows tied to a dish: it fills in the dish fields and returns 0 as
			// dish_type_id. The second covers rows tied to a dish type: it returns 0 as dish_id
			// and empty dish text. In each half the small type is inner-joined to its parent type,
			// so rows whose type has no parent row are dropped. The current offer (ko) and the
			// original offer (k1) are left-joined, so a missing offer gives NULL names rather than
			// removing the row.
			string sql = @"SELECT
oe.`dish_id`,
0 as dish_type_id,
oe.`action_type`,
oe.`kitchen_offer_extend_id`,
oe.`kitchen_offer_id`,
oe.`original_kitchen_offer_id`,
d.`dish_name`,
d.`dish_serial`,
d.`dish_spell`,
dt1.`dish_type_name` AS smallDishTypeName,
dt2.`dish_type_name` AS bigDishTypeName,
ko.`offer_name`,
ko.`printer_id`,
k1.`offer_name` original_offer_name,
k1.`print_bill_type`
FROM 
`pos_kitchen_offer_extend`oe
LEFT JOIN pos_kitchen_offer k1 ON oe.`original_kitchen_offer_id` = k1.`kitchen_offer_id`
INNER JOIN 
`dish` d ON oe.`dish_id` = d.`dish_id`
INNER JOIN 
`dish_type`  dt1 ON d.`dish_type_id` = dt1.`dish_type_id`
INNER JOIN 
`dish_type` dt2 ON dt1.`parent_id` = dt2.`dish_type_id`
LEFT JOIN 
`pos_kitchen_offer` ko ON  oe.`kitchen_offer_id` = ko.`kitchen_offer_id` WHERE oe.status_code=1
UNION 
SELECT
0 as dish_id,
oe.`dish_type_id`,
oe.`action_type`,
oe.`kitchen_offer_extend_id`,
oe.`kitchen_offer_id`,
oe.`original_kitchen_offer_id`,
'' as dish_name,
'' as dish_serial,
'' as dish_spell,
dt1.`dish_type_name` AS smallDishTypeName,
dt2.`dish_type_name` AS bigDishTypeName,
ko.`offer_name`,
ko.`printer_id`,
k1.`offer_name` original_offer_name,
k1.`print_bill_type`
FROM 
`pos_kitchen_offer_extend`oe
LEFT JOIN pos_kitchen_offer k1 ON oe.`original_kitchen_offer_id` = k1.`kitchen_offer_id`
INNER JOIN 
`dish_type`  dt1 ON oe.`dish_type_id` = dt1.`dish_type_id`
INNER JOIN 
`dish_type` dt2 ON dt1.`parent_id` = dt2.`dish_type_id`
LEFT JOIN 
`pos_kitchen_offer` ko ON  oe.`kitchen_offer_id` = ko.`kitchen_offer_id` WHERE oe.status_code=1";

			ParameterCollection pc = new ParameterCollection();
			if (!string.IsNullOrWhiteSpace(keyWord))
			{
				// Wraps the whole union as a derived table and applies one substring keyword to
				// five columns. Rows from the dish-type half can match only through the two type
				// names, because their dish fields are empty.
				sql = "SELECT * FROM (" + sql + ") tb where dish_name LIKE @keyWord OR dish_serial LIKE @keyWord OR dish_spell LIKE @keyWord OR smallDishTypeName LIKE @keyWord OR bigDishTypeName LIKE @keyWord";
				pc.Add("@keyWord", $"%{keyWord}%");
			}

			return DbUtil.DataManager.IData.ExecuteDataTable(sql, pc, false);
		}

		public DataTable FindKitchenOfferByDishId(int dishId, int dishTypeId)
		{
			// Finds the active offers, of the SigleBill or TotalBill bill types, whose details
			// list this dish (item_type 2, joined to dish) or its dish type (item_type 1, joined
			// to dish_type). UNION returns an offer once even when both branches find it. The enum
			// values are written into the SQL through GetHashCode, which for an int-based enum
			// gives its numeric value.
			var sql = $@"
SELECT ko.* FROM `pos_kitchen_offer_detail` kod
INNER JOIN dish d ON d.`dish_id` = kod.`item_id`
INNER JOIN `pos_kitchen_offer` ko ON kod.`kitchen_offer_id` = ko.`kitchen_offer_id`
WHERE kod.item_type=2 and ko.`print_bill_type` IN({PrtBillType.SigleBill.GetHashCode()},{PrtBillType.TotalBill.GetHashCode()}) 
AND dish_id=@dishId AND ko.status_code = 1
union
SELECT ko.* FROM `pos_kitchen_offer_detail` kod
INNER JOIN  dish_type dt ON kod.`item_id` = dt.`dish_type_id`
INNER JOIN `pos_kitchen_offer` ko ON kod.`kitchen_offer_id` = ko.`kitchen_offer_id`
WHERE kod.item_type=1 and ko.`print_bill_type` IN({PrtBillType.SigleBill.GetHashCode()},{PrtBillType.TotalBill.GetHashCode()}) 
AND dt.dish_type_id=@dishTypeId AND ko.status_code = 1
";
			ParameterCollection pc = new ParameterCollection();
			pc.Add("@dishId", dishId);
			pc.Add("@dishTypeId", dishTypeId);
			return DbUtil.DataManager.IData.ExecuteDataTable(sql, pc, false);
		}

		public List<PosPrintFormatItemInfo> FindPrintFormatItemInfoListByIsCustomItem(List<string> itemIdList)
		{
			List<PosPrintFormatItemInfo> rtnList = new List<PosPrintFormatItemInfo>();
			// Returns early on an empty list, because the statement would otherwise contain an
			// empty IN () list.
			if (itemIdList.Count == 0) return rtnList;
			ParameterCollection pc = new ParameterCollection();
			// Gives each id its own numbered parameter. Example: three ids give
			// "@itemId0,@itemId1,@itemId2", and the loop below binds each name to the id at the
			// same index.
			string idList = string.Join(",", itemIdList.Select((id, i) => "@itemId" + i));
			for (int i = 0; i < itemIdList.Count; i++)
			{
				pc.Add("@itemId" + i, itemIdList[i]);
			}
			// Ids of items that are not custom items are silently left out of the result.
			string sql = $"SELECT * FROM pos_print_format_item WHERE is_custom_item = 1 AND print_format_item_id IN({idList});";
			var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, pc, false);
			foreach (DataRow item in dt.Rows)
			{
				rtnList.Add(new PosPrintFormatItemInfo()
				{
					PrintFormatItemId = TryConvertUtil.ToLong(item["print_format_item_id"]),
					BillTypeNo = TryConvertUtil.ToInt(item["bill_type_no"]),
					BillAreaNo = TryConvertUtil.ToInt(item["bill_area_no"]),
					ItemCode = TryConvertUtil.ToString(item["item_code"]),
					ItemName = TryConvertUtil.ToString(item["item_name"]),
					DataType = TryConvertUtil.ToInt(item["data_type"]),
					EnableTitle = TryConvertUtil.ToInt(item["enable_title"]),
					DefaultTitle = TryConvertUtil.ToString(item["default_title"]),
					DefaultSort = TryConvertUtil.ToInt(item["default_sort"]),
					DefaultByteWidth = TryConvertUtil.ToInt(item["default_byte_width"]),
					DefaultFontSize = TryConvertUtil.ToDecimal(item["default_font_size"]),
					DefaultAlign = TryConvertUtil.ToInt(item["default_align"]),
					DefaultFontColor = TryConvertUtil.ToInt(item["default_font_color"]),
					DafaultCutType = TryConvertUtil.ToInt(item["dafault_cut_type"]),
					EnableValue = TryConvertUtil.ToInt(item["enable_value"]),
					DefaultValue = TryConvertUtil.ToString(item["default_value"]),
					DefaultEnableLine = TryConvertUtil.ToInt(item["default_enable_line"]),
					DefaulPrefix = TryConvertUtil.ToString(item["defaul_prefix"]),
					DefaulSuffix = TryConvertUtil.ToString(item["defaul_suffix"]),
					DefaultPrintEmpty = TryConvertUtil.ToInt(item["default_print_empty"]),
					EnableReplace = TryConvertUtil.ToInt(item["enable_replace"]),
					IsCustomText = TryConvertUtil.ToInt(item["is_custom_text"]),
					IsCustomItem = TryConvertUtil.ToInt(item["is_custom_item"]),
					CustomMemo = TryConvertUtil.ToString(item["custom_memo"]),
					CustomJoinType = TryConvertUtil.ToInt(item["custom_join_type"]),
				});
			}
			return rtnList;
		}

		/// <summary>
		/// Returns the detail parts of the listed ids, but only for ids whose item is a custom
		/// item. It builds the parameters the same way as
		/// FindPrintFormatItemInfoListByIsCustomItem.
		/// </summary>
		public List<PosPrintFormatItemCustomDetailsInfo> FindPrintFormatItemCustomDetailsInfoListByIsCustomItem(List<string> itemIdList)
		{
			var rtnList = new List<PosPrintFormatItemCustomDetailsInfo>();
			// Returns early on an empty list, because the subquery would otherwise contain an
			// empty IN () list.
			if (itemIdList.Count == 0) return rtnList;
			ParameterCollection pc = new ParameterCollection();
			string idList = string.Join(",", itemIdList.Select((id, i) => "@itemId" + i));
			for (int i = 0; i < itemIdList.Count; i++)
			{
				pc.Add("@itemId" + i, itemIdList[i]);
			}
			string sql = $@"SELECT * FROM pos_print_format_item_custom_details 
                           WHERE print_format_item_id IN 
                            (SELECT print_format_item_id FROM pos_print_format_item 
                             WHERE is_custom_item = 1 AND print_format_item_id IN({idList}));";
			var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, pc, false);
			foreach (DataRow item in dt.Rows)
			{
				rtnList.Add(new PosPrintFormatItemCustomDetailsInfo()
				{
					DetailsId = TryConvertUtil.ToLong(item["details_id"]),
					CustomItemId = TryConvertUtil.ToLong(item["custom_item_id"]),
					PrintFormatItemId = TryConvertUtil.ToLong(item["print_format_item_id"]),
					Operators = TryConvertUtil.ToString(item["operators"]),
					ItemName = TryConvertUtil.ToString(item["item_name"]),
					AutoText = TryConvertUtil.ToString(item["auto_text"]),
					Prefix = TryConvertUtil.ToString(item["prefix"]),
					Suffix = TryConvertUtil.ToString(item["suffix"]),
					IsReplace = TryConvertUtil.ToInt(item["is_replace"]),
					ReplaceText = TryConvertUtil.ToString(item["replace_text"]),
					DataFormat = TryConvertUtil.ToString(item["data_format"]),
					FontSize = TryConvertUtil.ToDecimal(item["font_size"]),
					FontColor = TryConvertUtil.ToInt(item["font_color"]),
					GroupSort = TryConvertUtil.ToInt(item["group_sort"]),
				});

			}
			return rtnList;
		}

		/// <summary>
		/// Returns, as strings, the item ids of the master's detail rows that point at custom
		/// items, in the form the two ByIsCustomItem methods accept. An item placed twice in the
		/// master appears twice in the list.
		/// </summary>
		public List<string> FindCustomDetail(long masterId)
		{
			var rtnList = new List<string>();

			// The is_custom_item test in WHERE drops detail rows that have no matching item, so
			// the LEFT JOIN acts here as an inner join.
			var sql = @"SELECT d.print_format_item_id FROM pos_print_format_detail d
                        LEFT JOIN pos_print_format_item i
                        ON d.print_format_item_id=i.print_format_item_id
                        WHERE d.print_format_master_id=@formatMasterId AND i.is_custom_item=1";
			var pc = new ParameterCollection();
			pc.Add("@formatMasterId", masterId);
			var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, pc, false);

			foreach (DataRow item in dt.Rows)
			{
				rtnList.Add(TryConvertUtil.ToString(item["print_format_item_id"]));
			}

			return rtnList;
		}

		/// <summary>
		/// Lists active offers whose print_bill_type lies between TotalBill and SigleBill,
		/// inclusive, by numeric value. For a small type, it takes offers whose details list that
		/// type directly. Otherwise it takes offers whose details list any child type, that is, any
		/// type whose parent_id is dishTypeId.
		/// </summary>
		public DataTable GetKitchenOfferList(int dishTypeId, bool isSmallType)
		{
			string sql = string.Empty;
			ParameterCollection pc = new ParameterCollection();
			if (isSmallType) //是否是小类
			{
				sql = $@"SELECT * FROM `pos_kitchen_offer`
WHERE `print_bill_type`>={PrtBillType.TotalBill.GetHashCode()} AND `print_bill_type`<={PrtBillType.SigleBill.GetHashCode()} AND status_code=1 AND `kitchen_offer_id` IN (
	SELECT `kitchen_offer_id` FROM `pos_kitchen_offer_detail` 
	WHERE `item_type`=1 AND `item_id` =@dishTypeId ORDER BY created_on DESC
)";
			}
			else
			{
				sql = $@"SELECT * FROM `pos_kitchen_offer`
WHERE `print_bill_type`>={PrtBillType.TotalBill.GetHashCode()} AND `print_bill_type`<={PrtBillType.SigleBill.GetHashCode()} AND status_code=1  AND `kitchen_offer_id` IN (
	SELECT `kitchen_offer_id` FROM `pos_kitchen_offer_detail` od,`dish_type` dt
	WHERE dt.`parent_id`=@dishTypeId AND  od.`item_id` = dt.`dish_type_id` AND od.`item_type`=1
) ORDER BY created_on DESC";
			}
			// Bound after the branch is chosen, because both statements use the same @dishTypeId
			// name.
			pc.Add("@dishTypeId", dishTypeId);
			return DbUtil.DataManager.IData.ExecuteDataTable(sql, pc, false);
		}

		#endregion
	}
}
