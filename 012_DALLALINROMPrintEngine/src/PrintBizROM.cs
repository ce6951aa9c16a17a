/*
 * Manages membership-card receipt print formats stored in the RZB database. It covers format
 * masters, their details, bill areas with their print items, and user-defined custom items. Writes
 * first enforce the rules: a non-blank name, a unique name among active formats, and no change to
 * system formats. Multi-table changes run inside a TransactionScope, so a master and its details,
 * or an item and its parts, commit or roll back together. Within each bill area,
 * PrintRepositoryROM shifts detail positions (ItemSort) by one whenever a detail is added, deleted
 * or moved. Export bundles a format with the custom items it references, and import re-creates
 * them under new ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.PrintModel.ROM;
using PrtBillType = DALLALIN.RMS.PrintModel.ROM.PrtBillType;
using PrintFomatDetailImportExportInfo = DALLALIN.RMS.PrintModel.ROM.PrintFomatDetailImportExportInfo;

namespace DALLALIN.ROM.PrintEngine
{
    /// <summary>
    /// 会员卡小票格式业务：格式、格式明细、打印项与自定义项，数据在总部库（RZB）
    /// </summary>
    public partial class PrintBizROM : BaseBiz
    {
        /// <summary>
        /// The constructor is private. The single instance is created when the type initializes and
        /// is reached through Instance.
        /// </summary>
        private PrintBizROM() { }
        private static PrintBizROM _instance = new PrintBizROM();
        public static PrintBizROM Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// 自定义打印项的打印项编码，由CustomPrintItem打印
        /// </summary>
        private const string CustomItemCode = "Custom";

        #region 格式

        /// <summary>
        /// 有效的格式，系统格式在前，再按名称排
        /// </summary>
        public List<PrintFormatMasterModel> FindPrintFormatMasterList()
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("status_code", 1));
            // Only rows with status_code 1 are loaded. Sorting happens in memory: descending
            // IsSystem puts system formats (1) ahead of user formats (0), and ties are then
            // ordered by FormatName.
            return GetRepository<PrintFormatMasterModel>(DbUtil.DataManagers.RZB).ListModel(condition)
                .OrderByDescending(o => o.IsSystem).ThenBy(o => o.FormatName).ToList();
        }

        public PrintFormatMasterModel FindPrintFormatMasterById(int masterId)
        {
            // Searches the active list, so an id that is missing or inactive yields null rather
            // than a row.
            return FindPrintFormatMasterList().Find(o => o.PrintFormatMasterId == masterId);
        }

        private void CheckeFormatMaster(PrintFormatMasterModel model)
        {
            // Names made only of whitespace are rejected as well as null or empty ones.
            if (string.IsNullOrWhiteSpace(model.FormatName))
            {
                throw new BusinessException("格式名称不能为空！");
            }
        }

        public bool AddFormatMaster(PrintFormatMasterModel model)
        {
            return AddFormatMasterWithCopy(model, null);
        }

        /// <summary>
        /// 新增格式；copyModel不为空时把它的明细复制到新格式下
        /// </summary>
        public bool AddFormatMasterWithCopy(PrintFormatMasterModel model, PrintFormatMasterModel copyModel)
        {
            // Validation runs before anything is written. CreatedBy, CreatedOn, StatusCode and
            // IsSystem are always overwritten, so a new format is always active and never a system
            // format, whatever the caller set.
            CheckeFormatMaster(model);
            model.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            model.CreatedOn = RMSDateTime.Now;
            model.StatusCode = 1;
            model.IsSystem = 0;
            var condition = new ConditionCollection();
            condition.Add(new Condition("format_name", model.FormatName));
            condition.Add(new Condition("status_code", 1));
            // Uniqueness is checked only against active formats, so an inactive format with the
            // same name does not block the new one.
            if (GetRepository<PrintFormatMasterModel>(DbUtil.DataManagers.RZB).IsExists(condition))
            {
                throw new BusinessException(string.Format("格式名称“{0}”已存在，请重新输入！", model.FormatName));
            }

            using (var ts = new TransactionScope())
            {
                // Details are copied only when Create reports at least one row and a source format
                // was given. The copies take model.PrintFormatMasterId as it stands after Create,
                // so they belong to the new format.
                if (GetRepository<PrintFormatMasterModel>(DbUtil.DataManagers.RZB).Create(model) > 0 && copyModel != null)
                {
                    var detailList = FindPrintFormatDetailList(copyModel.PrintFormatMasterId);
                    detailList.ForEach(o =>
                    {
                        o.PrintFormatMasterId = model.PrintFormatMasterId;
                        // Clearing the detail id makes each copy go in as a new row instead of
                        // carrying the source row's id.
                        o.PrintFormatDetailId = 0;
                    });
                    // A source format with no details skips the batch create.
                    if (detailList.Count > 0)
                    {
                        GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).Create(detailList, true);
                    }
                }
                // The scope completes even when Create returned 0. In that case nothing is copied
                // and the method still returns true.
                ts.Complete();
            }
            return true;
        }

        /// <summary>
        /// 是否系统格式，找不到格式时报错
        /// </summary>
        public bool CheckIsSystem(int printFormatMasterId)
        {
            // Looks the id up in the active list, so a deleted or inactive format raises 1130038
            // just like a missing one.
            var item = FindPrintFormatMasterById(printFormatMasterId);
            if (item == null)
            {
                throw new BusinessException("1130038");
            }
            // Only IsSystem equal to 1 counts as a system format.
            return item.IsSystem == 1;
        }

        public bool UpadetFormatMaster(PrintFormatMasterModel model)
        {
            CheckeFormatMaster(model);
            // CheckIsSystem throws 1130038 for an unknown or inactive id before the system-format
            // error 1130037 can be raised.
            if (CheckIsSystem(model.PrintFormatMasterId))
            {
                throw new BusinessException("1130037");
            }
            var condition = new ConditionCollection();
            condition.Add(new Condition("format_name", model.FormatName));
            condition.Add(new Condition("status_code", 1));
            // Leaves out the format's own row, so saving under an unchanged name does not clash
            // with itself.
            condition.Add(new Condition("print_format_master_id", model.PrintFormatMasterId, OperationType.NotEqual));
            if (GetRepository<PrintFormatMasterModel>(DbUtil.DataManagers.RZB).IsExists(condition))
            {
                throw new BusinessException(string.Format("格式名称“{0}”已存在，请重新输入！", model.FormatName));
            }
            model.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            model.ModifiedOn = RMSDateTime.Now;
            condition = new ConditionCollection();
            condition.Add(new Condition("print_format_master_id", model.PrintFormatMasterId));
            // Only the listed columns are written; CreatedBy, CreatedOn, IsSystem and StatusCode
            // keep their stored values. Returns true when at least one row was updated.
            return GetRepository<PrintFormatMasterModel>(DbUtil.DataManagers.RZB).Update(model, condition,
                "FormatName,BillTypeNo,PageWidthType,IsEnable,TitleFontSize,ModifiedBy,ModifiedOn") > 0;
        }

        /// <summary>
        /// 删除格式及其明细，系统格式不能删除
        /// </summary>
        public bool DelFormat(PrintFormatMasterModel model)
        {
            // Deleting a missing or inactive format fails with 1130038, and deleting a system
            // format fails with 1130036.
            if (CheckIsSystem(model.PrintFormatMasterId))
            {
                throw new BusinessException("1130036");
            }
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_master_id", model.PrintFormatMasterId));
            // The same print_format_master_id condition removes the master row and all of its
            // detail rows. Because both deletes share one transaction, neither table keeps rows
            // from a half-finished delete.
            using (var ts = new TransactionScope())
            {
                GetRepository<PrintFormatMasterModel>(DbUtil.DataManagers.RZB).Delete(condition);
                GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).Delete(condition);
                ts.Complete();
            }
            return true;
        }

        #endregion

        #region 格式明细

        /// <summary>
        /// 格式的明细，按区域再按顺序排
        /// </summary>
        public List<PrintFormatDetailModel> FindPrintFormatDetailList(int masterId)
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_master_id", masterId));
            // Sorted in memory by bill area and then by position within the area. Copying and
            // export both take this list as the format's complete set of details.
            return GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).ListModel(condition)
                .OrderBy(o => o.BillAreaNo).ThenBy(o => o.ItemSort).ToList();
        }

        private PrintFormatDetailModel FindPrintFormatDetail(int detailId)
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_detail_id", detailId));
            // Looks the detail up by id alone, with no status filter.
            return GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).GetModel(condition);
        }

        /// <summary>
        /// 新增明细：按默认顺序插到区域里，其后的明细顺序后移一位
        /// </summary>
        public bool AddPrintFormatDetail(PrintFormatDetailModel item)
        {
            // Every detail change on a system format is refused with 1130039; an unknown or
            // inactive format raises 1130038 first.
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            // The repository picks the new item's position in its bill area from DefaultSort, and
            // that position is stored in ItemSort before the insert.
            item.ItemSort = PrintRepositoryROM.Instance.GetPrintFormatDetailSortIndex(item.PrintFormatMasterId, item.DefaultSort, item.BillAreaNo);
            using (var ts = new TransactionScope())
            {
                // The final argument 1 is the shift applied to the area's following details.
                // Complete runs only when Create inserted a row; otherwise the scope rolls the
                // shift back and the method still returns true.
                PrintRepositoryROM.Instance.UpdatePrintFormatDetailAddSortIndex(item.PrintFormatMasterId, item.ItemSort, item.BillAreaNo, 1);
                if (GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).Create(item) > 0)
                {
                    ts.Complete();
                }
            }
            return true;
        }

        public bool UpdatePrintFormatDetail(PrintFormatDetailModel item)
        {
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            // Writes the whole model with no column list, name check or order adjustment.
            return GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).Update(item) > 0;
        }

        /// <summary>
        /// 删除明细，其后的明细顺序前移一位
        /// </summary>
        public bool DelPrintFormatDetail(PrintFormatDetailModel item)
        {
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_detail_id", item.PrintFormatDetailId));
            // The shift of -1 uses the caller's ItemSort and BillAreaNo, not a reloaded row, to
            // close the gap. It runs only when a row was actually deleted.
            if (GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).Delete(condition) > 0)
            {
                PrintRepositoryROM.Instance.UpdatePrintFormatDetailAddSortIndex(item.PrintFormatMasterId, item.ItemSort, item.BillAreaNo, -1);
            }
            return true;
        }

        /// <summary>
        /// 与上一条明细交换位置，已在首位时不动
        /// </summary>
        public bool MoveUpPrtFormatDetail(PrintFormatDetailModel item)
        {
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            var detail = FindPrintFormatDetail(item.PrintFormatDetailId);
            // Reloads the detail so the stored ItemSort is used. Position 1 or below is already
            // first in its area, and a missing detail also returns false.
            if (detail == null || detail.ItemSort <= 1)
            {
                return false;
            }
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_detail_id", detail.PrintFormatDetailId));
            using (var ts = new TransactionScope())
            {
                // The neighbour at ItemSort - 1 first moves down by one, then this detail takes
                // its slot. Example: a detail at 3 and its neighbour at 2 end up at 2 and 3.
                PrintRepositoryROM.Instance.UpPrtFormatDetailCount(detail.PrintFormatMasterId, detail.BillAreaNo, detail.ItemSort - 1, 1);
                detail.ItemSort--;
                GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).Update(detail, condition, "ItemSort");
                ts.Complete();
            }
            return true;
        }

        /// <summary>
        /// 与下一条明细交换位置，已在末位时不动
        /// </summary>
        public bool MoveDownPrtFormatDetail(PrintFormatDetailModel item)
        {
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            var detail = FindPrintFormatDetail(item.PrintFormatDetailId);
            if (detail == null)
            {
                return false;
            }
            // The largest ItemSort in the same area is the last position. DefaultIfEmpty(-1) keeps
            // Max from throwing on an empty sequence.
            int max = FindPrintFormatDetailList(detail.PrintFormatMasterId).Where(o => o.BillAreaNo == detail.BillAreaNo)
                .Select(o => o.ItemSort).DefaultIfEmpty(-1).Max();
            // A detail already in the last position, or beyond it, is left alone and the method
            // returns false.
            if (detail.ItemSort >= max)
            {
                return false;
            }
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_detail_id", detail.PrintFormatDetailId));
            using (var ts = new TransactionScope())
            {
                // Mirrors MoveUp: the neighbour at ItemSort + 1 moves up by one, then this detail
                // takes its slot. For example, positions 2 and 3 swap to 3 and 2.
                PrintRepositoryROM.Instance.UpPrtFormatDetailCount(detail.PrintFormatMasterId, detail.BillAreaNo, detail.ItemSort + 1, -1);
                detail.ItemSort++;
                GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).Update(detail, condition, "ItemSort");
                ts.Complete();
            }
            return true;
        }

        /// <summary>
        /// 导出格式：主表、明细，以及用到的自定义项和自定义项明细
        /// </summary>
        public PrintFomatDetailImportExportInfo FindPrintFormatExportDetailList(int masterId)
        {
            var model = new PrintFomatDetailImportExportInfo();
            model.PrintFormatDetailInfo = FindPrintFormatDetailList(masterId);
            // Reads the master by id without the status filter, so the exported master is whatever
            // row has that id.
            model.PrintFormatMasterInfo = GetRepository<PrintFormatMasterModel>(DbUtil.DataManagers.RZB).GetModel(masterId);
            // These are the ids of custom items that the format's details reference. When there
            // are none, the item and part lists stay null, and import accepts null for both.
            var customIds = PrintRepositoryROM.Instance.FindCustomDetail(masterId);
            if (customIds.Count > 0)
            {
                model.PrintFormatItemInfo = PrintRepositoryROM.Instance.FindPrintFormatItemInfoListByIsCustomItem(customIds);
                model.PrintFormatItemCustomDetailsInfo = PrintRepositoryROM.Instance.FindPrintFormatItemCustomDetailsInfoListByIsCustomItem(customIds);
            }
            return model;
        }

        /// <summary>
        /// 导入格式：重名时名称后加(n)，自定义项重新建并把明细指向新的自定义项
        /// </summary>
        public void ImportPrintFormatExportDetail(PrintFomatDetailImportExportInfo model)
        {
            // Validation and renaming both finish before the transaction opens; a blank name
            // throws before anything is written.
            CheckeFormatMaster(model.PrintFormatMasterInfo);
            RenameImportFormat(model);
            using (var ts = new TransactionScope())
            {
                model.PrintFormatMasterInfo.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                model.PrintFormatMasterInfo.CreatedOn = RMSDateTime.Now;
                model.PrintFormatMasterInfo.IsSystem = 0;
                // Clearing the id makes Create insert a new master. The id read back afterwards is
                // assigned to every imported detail below.
                model.PrintFormatMasterInfo.PrintFormatMasterId = 0;
                GetRepository<PrintFormatMasterModel>(DbUtil.DataManagers.RZB).Create(model.PrintFormatMasterInfo);

                if (model.PrintFormatItemInfo == null)
                {
                    model.PrintFormatItemInfo = new List<PrintFormatItemModel>();
                }
                // 新建后的id与原id按列表顺序一一对应
                var oldIds = model.PrintFormatItemInfo.Select(o => o.PrintFormatItemId).ToList();
                // Zeroed so each custom item is inserted as a new row. Their new ids are read from
                // the same list afterwards, in the same order as oldIds.
                model.PrintFormatItemInfo.ForEach(o => o.PrintFormatItemId = 0);
                if (model.PrintFormatItemInfo.Count > 0)
                {
                    GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).Create(model.PrintFormatItemInfo, false);
                }
                var newIds = model.PrintFormatItemInfo.Select(o => o.PrintFormatItemId).ToList();

                if (model.PrintFormatItemCustomDetailsInfo != null && model.PrintFormatItemCustomDetailsInfo.Count > 0)
                {
                    model.PrintFormatItemCustomDetailsInfo.ForEach(c =>
                    {
                        c.DetailsId = 0;
                        // Each part is pointed at its re-created item by list position. Example:
                        // oldIds [15, 22] and newIds [101, 102] turn a part that referenced 22
                        // into one that references 102.
                        c.PrintFormatItemId = newIds[oldIds.FindIndex(oldId => oldId == c.PrintFormatItemId)];
                    });
                    GetRepository<PrintFormatItemCustomDetailsModel>(DbUtil.DataManagers.RZB).Create(model.PrintFormatItemCustomDetailsInfo, true);
                }
                model.PrintFormatDetailInfo.ForEach(o =>
                {
                    o.PrintFormatDetailId = 0;
                    o.PrintFormatMasterId = model.PrintFormatMasterInfo.PrintFormatMasterId;
                    // Only details whose item id is among the exported custom items are remapped.
                    // Details that use ordinary print items keep their original item ids.
                    var index = oldIds.FindIndex(oldId => oldId == o.PrintFormatItemId);
                    if (index != -1)
                    {
                        o.PrintFormatItemId = newIds[index];
                    }
                });
                // All details are inserted under the new master in one batch, inside the same
                // transaction as the master and the custom items.
                GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).Create(model.PrintFormatDetailInfo, true);
                ts.Complete();
            }
        }

        private List<PrintFormatMasterModel> FindSameNameFormats(string formatName)
        {
            var param = new ParameterCollection();
            // The LIKE pattern "name(%)" matches earlier numbered copies such as "Card(1)" or
            // "Card(12)", and the second parameter matches the exact name.
            param.Add("?formatName", formatName + "(%)");
            param.Add("?formatName1", formatName);
            var condition = new ConditionCollection();
            condition.Add(new TermCondition(" (format_name LIKE ?formatName OR format_name = ?formatName1 ) ", param));
            // Only active formats are considered when looking for clashes.
            condition.Add(new Condition("status_code", 1));
            return GetRepository<PrintFormatMasterModel>(DbUtil.DataManagers.RZB).ListModel(condition);
        }

        /// <summary>
        /// 已有同名格式时取名“名称(n)”，n从同名格式数起，直到不重名
        /// </summary>
        private void RenameImportFormat(PrintFomatDetailImportExportInfo model)
        {
            string formatName = model.PrintFormatMasterInfo.FormatName;
            var list = FindSameNameFormats(formatName);
            // Numbering starts at the number of matches and is compared only against this one
            // fetched list. Example: with "Card" and "Card(2)" present, count is 2. "Card(2)" is
            // taken, so the name becomes "Card(3)". With no matches, the loop never runs and the
            // name is kept.
            int count = list.Count;
            while (list.Exists(o => o.FormatName.Equals(model.PrintFormatMasterInfo.FormatName)))
            {
                model.PrintFormatMasterInfo.FormatName = formatName + "(" + count + ")";
                count++;
            }
        }

        /// <summary>
        /// 导入前检查：总含0，格式重名加2，每个自定义项在同单据类型下重名加3
        /// </summary>
        public List<int> ExistsImportPrintFomatData(PrintFomatDetailImportExportInfo model)
        {
            var list = new List<int>();
            // The list always begins with 0, so [0] alone means no clash was found.
            list.Add(0);
            if (FindSameNameFormats(model.PrintFormatMasterInfo.FormatName).Count > 0)
            {
                // 2 is added at most once, when any active format has the same name or a numbered
                // variant of it.
                list.Add(2);
            }
            if (model.PrintFormatItemInfo != null)
            {
                foreach (var item in model.PrintFormatItemInfo)
                {
                    if (HasCustomNameUsed(item.ItemName, item.BillTypeNo))
                    {
                        // 3 is added once for each clashing custom item, so two clashing items
                        // plus a clashing format name give [0, 2, 3, 3].
                        list.Add(3);
                    }
                }
            }
            return list;
        }

        #endregion

        #region 打印区域与打印项

        public List<PrintBillAreaModel> FindPrintBillAreaList()
        {
            // Loads every bill area without a filter and sorts them by Sort in memory.
            return GetRepository<PrintBillAreaModel>(DbUtil.DataManagers.RZB).ListModel().OrderBy(o => o.Sort).ToList();
        }

        public List<PrintBillAreaModel> FindPrintBillAreaList(PrtBillType prtBillType)
        {
            // Filters the full, sorted list by the bill type's integer value, so the order by Sort
            // is kept.
            return FindPrintBillAreaList().FindAll(o => o.PrintBillTypeNo == (int)prtBillType);
        }

        public PrintFormatItemModel FindPrintFormatItem(int printFormatItemId)
        {
            return GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).GetModel(printFormatItemId);
        }

        public List<PrintFormatItemModel> FindPrintFormatItemList(PrtBillType prtBillType, int billAreaNo)
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("bill_type_no", (int)prtBillType));
            condition.Add(new Condition("bill_area_no", billAreaNo));
            // Sorted by DefaultSort, the value AddPrintFormatDetail hands to the repository to
            // pick a detail's position.
            return GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).ListModel(condition)
                .OrderBy(o => o.DefaultSort).ToList();
        }

        /// <summary>
        /// 自定义打印项的组成部分
        /// </summary>
        public List<PrintFormatItemCustomDetailsModel> FindPrintFormatItemCustomDetailList(int printFormatItemId)
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_item_id", printFormatItemId));
            // Returns the parts that make up a custom item, in GroupSort order.
            return GetRepository<PrintFormatItemCustomDetailsModel>(DbUtil.DataManagers.RZB).ListModel(condition)
                .OrderBy(o => o.GroupSort).ToList();
        }

        public Dictionary<string, string> FindBillArea(PrtBillType billType)
        {
            return PrintRepositoryROM.Instance.FindBillArea(billType);
        }

        public List<PrtItemViewModel> FindPrintItem(int billType, string billArea)
        {
            return PrintRepositoryROM.Instance.FindPrintItem(billType, billArea);
        }

        #endregion

        #region 自定义项

        public bool HasCustomPrintItemUsed(string name, int billType)
        {
            return PrintRepositoryROM.Instance.HasCustomPrintItemUsed(name, billType);
        }

        public bool HasCustomNameUsed(string name, int billType)
        {
            return PrintRepositoryROM.Instance.HasCustomNameUsed(name, billType);
        }

        public List<PrtCustomItemViewModel> FindCustomPrintItem(int billType, string billArea, string name)
        {
            return PrintRepositoryROM.Instance.FindCustomPrintItem(billType, billArea, name);
        }

        public List<PrtCustomItemDetailViewModel> FindCustomPrintItemDetail(int itemId)
        {
            // Passes null and -1 for the repository's two other filters and returns whatever it
            // yields.
            return PrintRepositoryROM.Instance.FindCustomPrintItemDetail(itemId, null, -1);
        }

        /// <summary>
        /// 按名称（完全相同）找单据类型下的自定义项，没有时为null
        /// </summary>
        public PrtCustomItemViewModel GetCustomItem(int billType, string name)
        {
            // The repository result is narrowed to an exact, case-sensitive name match. The first
            // match is returned, or null when there is none.
            return FindCustomPrintItem(billType, null, name).Find(o => o.Name == name);
        }

        public void AddCustomItem(PrtCustomItemViewModel customItem)
        {
            // The name must be unused only within the same bill type; another bill type may reuse
            // it.
            if (HasCustomNameUsed(customItem.Name, (int)customItem.BillType))
            {
                throw new BusinessException(string.Format("自定义项“{0}”已存在，请重新输入！", customItem.Name));
            }
            // A custom item is stored as a print item with ItemCode "Custom" and IsCustomItem 1.
            // Title, value, line and printing when empty are all enabled. Its DefaultSort comes
            // from the repository's next sort number.
            var model = new PrintFormatItemModel
            {
                BillTypeNo = (int)customItem.BillType,
                BillAreaNo = customItem.BillAreaNo,
                ItemCode = CustomItemCode,
                ItemName = customItem.Name,
                DataType = (sbyte)customItem.DataType,
                EnableTitle = 1,
                DefaultTitle = customItem.Title,
                DefaultSort = PrintRepositoryROM.Instance.GetNewSortNo(),
                DefaultByteWidth = customItem.Length,
                DefaultFontSize = customItem.FontSize,
                DefaultFontColor = (sbyte)customItem.FontColor,
                DefaulPrefix = customItem.Prefix,
                DefaulSuffix = customItem.Suffix,
                EnableValue = 1,
                DefaultEnableLine = 1,
                DefaultPrintEmpty = 1,
                IsCustomItem = 1,
                CustomMemo = customItem.Description,
                CustomJoinType = (sbyte)customItem.Type,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                StatusCode = 1
            };
            GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).Create(model);
            // Copies the new id back after Create, so the caller's view model points at the
            // inserted row.
            customItem.ID = model.PrintFormatItemId;
        }

        public void UpdateCustomItem(PrtCustomItemViewModel customItem)
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("item_name", customItem.Name));
            condition.Add(new Condition("bill_type_no", (int)customItem.BillType));
            // Checks the item table directly for the same name and bill type, excluding the item
            // itself, so saving under an unchanged name passes. Unlike AddCustomItem, this check
            // does not go through HasCustomNameUsed.
            condition.Add(new Condition("print_format_item_id", customItem.ID, OperationType.NotEqual));
            if (GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).IsExists(condition))
            {
                throw new BusinessException(string.Format("自定义项“{0}”已存在，请重新输入！", customItem.Name));
            }
            // Starts from the stored row and changes only the name, title, area, memo and join
            // type. The update then writes just those columns plus the audit fields, so data type,
            // width, font and affixes stay as created.
            var model = FindPrintFormatItem(customItem.ID);
            model.ItemName = customItem.Name;
            model.DefaultTitle = customItem.Title;
            model.BillAreaNo = customItem.BillAreaNo;
            model.CustomMemo = customItem.Description;
            model.CustomJoinType = (sbyte)customItem.Type;
            model.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            model.ModifiedOn = RMSDateTime.Now;
            condition = new ConditionCollection();
            condition.Add(new Condition("print_format_item_id", customItem.ID));
            GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).Update(model, condition,
                "ItemName,DefaultTitle,BillAreaNo,CustomMemo,CustomJoinType,ModifiedBy,ModifiedOn");
        }

        /// <summary>
        /// 删除自定义项及其组成部分
        /// </summary>
        public void DeleteCustomItem(int itemId)
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_item_id", itemId));
            using (var ts = new TransactionScope())
            {
                // The parts and the item are selected by the same print_format_item_id. Parts are
                // deleted first and both deletes share one transaction, so they commit together.
                GetRepository<PrintFormatItemCustomDetailsModel>(DbUtil.DataManagers.RZB).Delete(condition);
                GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).Delete(condition);
                ts.Complete();
            }
        }

        #endregion
    }
}
