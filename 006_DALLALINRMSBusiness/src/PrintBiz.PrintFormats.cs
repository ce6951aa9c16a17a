/*
 * Manages print formats, each made of a master row and detail rows ordered by bill area and sort
 * position, and supports copying, exporting and importing a format together with its custom items.
 * Active masters and all detail rows are read through two cache keys, and the write paths remove
 * the affected keys so the next read reloads from the repositories. CheckIsSystem looks a master
 * up in the cached active list and is called before edits, deletes and detail changes, so system
 * formats are rejected. Adding, deleting and moving detail rows shift neighbouring ItemSort values
 * through PrintRepository inside a TransactionScope, so the positions within a bill area stay in
 * step with the row change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garlavex.Framework.Common;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Transactions;
using DALLALIN.RMS.Business.Repositories;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using ParameterCollection = Evt.Framework.Common.ParameterCollection;
using OrderBy = Evt.Framework.Common.OrderBy;
using SortTypeEnum = Evt.Framework.Common.SortTypeEnum;


namespace DALLALIN.RMS.Business
{
	public partial class PrintBiz : BaseBiz
	{
		#region 格式

		public List<PosPrintFormatMasterInfo> FindPrintFormatMasterList()
		{
			var list = GetFromCache<List<PosPrintFormatMasterInfo>>(PrintFormatMasterCacheKey);
			if (list == null)
			{
				// Only rows with StatusCode 1 are cached, sorted with IsSystem 0 (user formats)
				// ahead of 1, then by name. Lookups that go through this list therefore don't see
				// inactive formats.
				list = GetRepository<PosPrintFormatMasterInfo>().ListModel().Where(o => o.StatusCode == 1).OrderBy(o=>o.IsSystem).ThenBy(o=>o.FormatName).ToList();
		        SetCacheValue(PrintFormatMasterCacheKey, list);
		    }
           
            return list;
		}

		/// <summary>
		/// Shared name check for adding, updating and importing a master; a null, empty or
		/// whitespace-only FormatName throws a BusinessException.
		/// </summary>
		private void CheckeFormatMaster(PosPrintFormatMasterInfo model)
		{
			if (string.IsNullOrWhiteSpace(model.FormatName))
			{
				throw new BusinessException("格式名称不能为空！");
			}
		}

		public bool AddFormatMaster(PosPrintFormatMasterInfo model)
		{
		    return AddFormatMasterWithCopy(model, null);
		}

        public bool AddFormatMasterWithCopy(PosPrintFormatMasterInfo model, PosPrintFormatMasterInfo copyModel)
        {
	        // The created-by, created-on, active and non-system values are set here, so the
	        // caller's values for these fields are overwritten.
	        CheckeFormatMaster(model);
            model.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            model.CreatedOn = DALLALIN.RMS.Infrastructure.RMSDateTime.Now;
            model.StatusCode = 1;
            model.IsSystem = 0;
            var condition = new ConditionCollection();
            // The duplicate check has no status condition, so any existing row with the same name
            // blocks the add, whether it is active or not.
            condition.Add(new Condition("format_name", model.FormatName));
            if (GetRepository<PosPrintFormatMasterInfo>().IsExists(condition))
            {
                throw new BusinessException(string.Format("格式名称“{0}”已存在，请重新输入！", model.FormatName));
            }

            // The master insert and the copied detail rows commit together; if the detail insert
            // throws, the new master is rolled back as well.
            using (var ts = new TransactionScope())
            {
                if (GetRepository<PosPrintFormatMasterInfo>().Create(model) > 0)
                {
                    // A copy happens only when Create reports at least one row. If Create returns
                    // 0, the scope still completes and the method still returns true.
                    if ( copyModel != null)
                    {
                        var detailList = FindPrintFormatDetailList(copyModel.PrintFormatMasterId);

                        // The rows come from FindPrintFormatDetailList, so they are cloned before
                        // their ids are changed, which keeps the source format's objects as they
                        // were.
                        detailList = ObjectCopyUtil.DeepCloneByEmit(detailList);
                        detailList.ForEach(o =>
                        {
                            o.PrintFormatMasterId = model.PrintFormatMasterId;
                            // Resetting the detail id to 0 and pointing the row at the new
                            // master's id lets the repository insert each copied row as a new row
                            // of the new format.
                            o.PrintFormatDetailId = 0;
                        });

                        GetRepository<PosPrintFormatDetailInfo>().Create(detailList, true);
                        RemoveCache(PrintFormatDetailCacheKey);
                    }
                }
                RemoveCache(PrintFormatMasterCacheKey);
                ts.Complete();
            }
	        return true;
        }

	    public bool CheckIsSystem(long printFormatMasterId)
	    {
	        
	        // Throws when the id isn't among the active masters, so a missing or inactive format
	        // fails here before any write.
	        var item = FindPrintFormatMasterList().Find(o => o.PrintFormatMasterId == printFormatMasterId);
	        if (item == null)
	        {
	            throw new BusinessException("1130038"); 
	        }  
	        return item.IsSystem == 1;
	    }

		public bool UpadetFormatMaster(PosPrintFormatMasterInfo model)
		{
		    CheckeFormatMaster(model);
            if (CheckIsSystem(model.PrintFormatMasterId))
            {
                throw new BusinessException("1130037");
            }
            var condition = new ConditionCollection();
		    condition.Add(new Condition("print_format_master_id", model.PrintFormatMasterId, OperationType.NotEqual));
            condition = new ConditionCollection();
            // The new name must not belong to any other master. The row's own id is excluded, so
            // saving a format without renaming it passes.
            condition.Add(new Condition("format_name", model.FormatName));
            condition.Add(new Condition("print_format_master_id", model.PrintFormatMasterId, OperationType.NotEqual));
            if (GetRepository<PosPrintFormatMasterInfo>().IsExists(condition))
            {
                throw new BusinessException(string.Format("格式名称“{0}”已存在，请重新输入！", model.FormatName));
            }
            model.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            model.ModifiedOn = DALLALIN.RMS.Infrastructure.RMSDateTime.Now;
		    condition = new ConditionCollection();
            condition.Add(new Condition("print_format_master_id", model.PrintFormatMasterId));
			// Only the listed columns are written, so IsSystem, StatusCode and the created-by and
			// created-on values stay as stored.
			bool result = GetRepository<PosPrintFormatMasterInfo>().Update(model, condition,
			                                                               "FormatName,BillTypeNo,PageWidthType,IsEnable,BoldFont,TitleFontSize,ModifiedBy,ModifiedOn") > 0;
		    RemoveCache(PrintFormatMasterCacheKey);
			return result;
		}
		public bool DelFormat(PosPrintFormatMasterInfo model)
		{
            if (CheckIsSystem(model.PrintFormatMasterId))
            {
                throw new BusinessException("1130036");
            }
            var condition = new ConditionCollection();
            // The format can't be deleted while an active kitchen print scheme refers to it
            // through print_format_id.
            condition.Add(new Condition("print_format_id",model.PrintFormatMasterId));
            condition.Add(new Condition("status_code", 1));
            if (GetRepository<PosKitchenOfferInfo>().IsExists(condition))
            {
                throw new BusinessException("该格式在厨打方案中已使用不能删除！");
            }
		    
		    condition = new ConditionCollection();
            // One condition on print_format_master_id serves both deletes, which remove the master
            // row and all of its detail rows inside the same scope.
            condition.Add(new Condition("print_format_master_id", model.PrintFormatMasterId));
            using(var ts=new TransactionScope())
            {
				GetRepository<PosPrintFormatMasterInfo>().Delete(condition);
			    GetRepository<PosPrintFormatDetailInfo>().Delete(condition);
                RemoveCache(PrintFormatDetailCacheKey);
                RemoveCache(PrintFormatMasterCacheKey);
				ts.Complete();
			}
			return true;
		} 
		#endregion

		#region 格式详情

		public List<PosPrintFormatDetailInfo> FindPrintFormatDetailList(long masterId)
		{
		    // The result is ordered by bill area first, then by ItemSort, which is the order the
		    // move methods maintain within each area.
		    return FindPrintFormatDetailList().FindAll(o=>o.PrintFormatMasterId == masterId).OrderBy(o=>o.BillAreaNo).ThenBy(o=>o.ItemSort).ToList();
		}

	    public PosPrintFormatDetailInfo FindPrintFormatDetail(long detailId)
	    {
            // Returns null when no cached detail row has this id.
            return FindPrintFormatDetailList().Find(o => o.PrintFormatDetailId == detailId); 
	    }

        public List<PosPrintFormatDetailInfo> FindPrintFormatDetailList()
        {
            var list = GetFromCache<List<PosPrintFormatDetailInfo>>(PrintFormatDetailCacheKey);
            if (list == null)
            {
                // Unfiltered: this cache holds the detail rows of every master, and callers filter
                // it by master id.
                list = GetRepository<PosPrintFormatDetailInfo>().ListModel();
                SetCacheValue(PrintFormatDetailCacheKey, list);
            }

            return list;
        }

		public bool AddPrintFormatDetail(PosPrintFormatDetailInfo item)
        {
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            // The insert position is computed by the repository from the master, the row's
            // DefaultSort and its bill area.
            item.ItemSort =
                PrintRepository.Instance.GetPrintFormatDetailSortIndex(item.PrintFormatMasterId,item.DefaultSort,item.BillAreaNo) ;
		    using (var ts = new TransactionScope())
		    {
                // Existing rows of the same master and area are shifted with a delta of +1 at the
                // new position before the insert. If Create returns 0, the scope isn't completed,
                // so the shift is rolled back, although the method still returns true.
                PrintRepository.Instance.UpdatePrintFormatDetailAddSortIndex(item.PrintFormatMasterId, item.ItemSort, item.BillAreaNo, 1);
			    
                if (GetRepository<PosPrintFormatDetailInfo>().Create(item) > 0)
                {
                    RemoveCache(PrintFormatDetailCacheKey);
                    ts.Complete();
                }
		    }
            return true;
		}
        public bool UpdatePrintFormatDetail(PosPrintFormatDetailInfo item)
        {
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_detail_id", item.PrintFormatDetailId));
            // Unlike the other updates here, no column list is given.
            var result = GetRepository<PosPrintFormatDetailInfo>().Update(item, condition, null) > 0;
            RemoveCache(PrintFormatDetailCacheKey);
            return result;

        }
		public bool DelPrintFormatDetail(PosPrintFormatDetailInfo item)
        {
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            var condition = new ConditionCollection();
			condition.Add(new Condition("print_format_detail_id", item.PrintFormatDetailId));
			// The positions are shifted back with -1 only when a row was actually removed. The
			// shift uses the ItemSort and BillAreaNo carried by the caller's object, not values
			// read from the database.
			if (GetRepository<PosPrintFormatDetailInfo>().Delete(condition)>0)
			{
                PrintRepository.Instance.UpdatePrintFormatDetailAddSortIndex(item.PrintFormatMasterId, item.ItemSort, item.BillAreaNo,-1);
			}

            RemoveCache(PrintFormatDetailCacheKey);
			return true;
		}
        public bool MoveUpPrtFormatDetail(PosPrintFormatDetailInfo item)
        {
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            var result = false;
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_detail_id", item.PrintFormatDetailId));
            // The row's current position is read from the cached detail list, not from the
            // caller's object.
            var detail = FindPrintFormatDetail(item.PrintFormatDetailId);
            // Positions start at 1, so a row at 1 is already first and the method returns false
            // without writing.
            if (detail.ItemSort <= 1)
            {
                return result;
            }
            using (var ts = new TransactionScope())
            {
                // For example, a row at 3 passes slot 2 and delta +1 to the repository helper and
                // then takes position 2 itself. Both writes share the transaction.
                PrintRepository.Instance.UpPrtFormatDetailCount(detail.PrintFormatMasterId, detail.BillAreaNo, detail.ItemSort - 1, 1);
                detail.ItemSort--;
                GetRepository<PosPrintFormatDetailInfo>().Update(detail, condition, "ItemSort");
                result = true;
                RemoveCache(PrintFormatDetailCacheKey);
                ts.Complete();
            }

            return result;

        }
        public bool MoveDownPrtFormatDetail(PosPrintFormatDetailInfo item)
        {
            if (CheckIsSystem(item.PrintFormatMasterId))
            {
                throw new BusinessException("1130039");
            }
            var result = false;
            var condition = new ConditionCollection();
            condition.Add(new Condition("print_format_detail_id", item.PrintFormatDetailId));
            // Unlike MoveUp, the current row is read straight from the repository.
            var itemMode = GetRepository<PosPrintFormatDetailInfo>().GetModel(condition);
            var conditionMax = new ConditionCollection();
            conditionMax.Add(new Condition("PrintFormatMasterId", item.PrintFormatMasterId));
            conditionMax.Add(new Condition("BillAreaNo", item.BillAreaNo));
            // Finds the highest ItemSort in the row's master and bill area; ToInt(-1) yields -1
            // when there are no rows.
            var max = GetRepository<PosPrintFormatDetailInfo>().Max("ItemSort", conditionMax).ToInt(-1);
            // A row at or past the last position can't move down. With positions 1 to 4, a row at
            // 4 gets false, while a row at 2 passes slot 3 with delta -1 and moves to 3.
            if (itemMode.ItemSort >= max)
            {
                return false;
            }
            using (var ts = new TransactionScope())
            {
                PrintRepository.Instance.UpPrtFormatDetailCount(itemMode.PrintFormatMasterId, itemMode.BillAreaNo, itemMode.ItemSort + 1, -1);
                itemMode.ItemSort++;
                GetRepository<PosPrintFormatDetailInfo>().Update(itemMode, condition, "ItemSort");
                result = true;

                RemoveCache(PrintFormatDetailCacheKey);
                ts.Complete();
            }

            return result;
        }

        public PrintFomatDetailImportExportInfo FindPrintFormatExportDetailList(long masterId)
        {
            var model = new PrintFomatDetailImportExportInfo();
            var list = FindPrintFormatDetailList(masterId);
            // Collects the custom item keys used by this format. The item definitions and their
            // custom details are exported only when there is at least one key.
            var customItemKeys = PrintRepository.Instance.FindCustomDetail(masterId);
            model.PrintFormatDetailInfo = list;
            model.PrintFormatMasterInfo = GetRepository<PosPrintFormatMasterInfo>().GetModel(masterId);
            if (customItemKeys.Count > 0)
            {
                var tempList = new List<string>();
                // Each key is wrapped in single quotes before the list is passed to the two item
                // lookups.
                customItemKeys.ForEach(o => { tempList.Add("'" + o + "'"); });
                model.PrintFormatItemInfo = PrintRepository.Instance.FindPrintFormatItemInfoListByIsCustomItem(tempList);
                model.PrintFormatItemCustomDetailsInfo = PrintRepository.Instance.FindPrintFormatItemCustomDetailsInfoListByIsCustomItem(tempList);
            }
            return model;
        }

        public void ImportPrintFormatExportDetail(PrintFomatDetailImportExportInfo model)
        {
            // Validates the name, then may rename the master so that it doesn't clash with
            // existing active formats.
            CheckeFormatMaster(model.PrintFormatMasterInfo);
            CheckImportPrintFomatData(model);
            using(var ts=new TransactionScope())
            {
                model.PrintFormatMasterInfo.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                model.PrintFormatMasterInfo.CreatedOn = DALLALIN.RMS.Infrastructure.RMSDateTime.Now;
                // The imported master always becomes a non-system format, and resetting its id to
                // 0 lets Create assign a new one.
                model.PrintFormatMasterInfo.IsSystem = 0;
                //主表
                model.PrintFormatMasterInfo.PrintFormatMasterId = 0;
                GetRepository<PosPrintFormatMasterInfo>().Create(model.PrintFormatMasterInfo);
                //自定义项ids
                if (model.PrintFormatItemInfo == null)
                {
                    model.PrintFormatItemInfo = new List<PosPrintFormatItemInfo>();
                }
                // The exported item ids are captured before they are reset. After the bulk Create,
                // the new ids are read back in the same order, so index i maps old to new; for
                // example, old [7, 9] and new [101, 102] turn item 9 into 102.
                var oldIds = model.PrintFormatItemInfo.Select(o => o.PrintFormatItemId).ToList();
                model.PrintFormatItemInfo.ForEach(o => o.PrintFormatItemId = 0);
                    
                if (model.PrintFormatItemInfo !=null && model.PrintFormatItemInfo.Count > 0)
                {
                    GetRepository<PosPrintFormatItemInfo>().Create(model.PrintFormatItemInfo, true);
                    RemoveCache(PrintFormatItemCacheKey);
                }
               
                var newIds = model.PrintFormatItemInfo.Select(o => o.PrintFormatItemId).ToList() ;
                //自定义项详情
                if (model.PrintFormatItemCustomDetailsInfo != null && model.PrintFormatItemCustomDetailsInfo.Count > 0)
                {
                    model.PrintFormatItemCustomDetailsInfo.ForEach(c =>
                    {
                        c.DetailsId = 0;
                        // Each custom detail is re-pointed at its item's new id and gets a fresh
                        // DetailsId.
                        c.PrintFormatItemId = newIds[oldIds.FindIndex(oldId => oldId == c.PrintFormatItemId)];
                    });
                    GetRepository<PosPrintFormatItemCustomDetailsInfo>().Create(model.PrintFormatItemCustomDetailsInfo, true);
                }
                model.PrintFormatDetailInfo.ForEach(o =>
                {
                    o.PrintFormatDetailId = 0;
                    o.PrintFormatMasterId = model.PrintFormatMasterInfo.PrintFormatMasterId;
                    // Detail rows whose item isn't among the imported custom items keep their
                    // current PrintFormatItemId.
                    var index = oldIds.FindIndex(oldId => oldId == o.PrintFormatItemId);
                    if (index != -1)
                    {
                        o.PrintFormatItemId = newIds[index];
                    }
                });
                GetRepository<PosPrintFormatDetailInfo>().Create(model.PrintFormatDetailInfo, true);
                ts.Complete();
            }
            // The caches are cleared after the scope ends, so the next reads include the imported
            // master, items and details.
            RemoveCache(PrintFormatMasterCacheKey);
            RemoveCache(PrintFormatDetailCacheKey);
            RemoveCache(PrintFormatItemCacheKey);
            RemoveCache(PrintFormatItemCustomDetailCacheKey);
        }

	    private void CheckImportPrintFomatData(PrintFomatDetailImportExportInfo model)
        {
            var cond = new ConditionCollection();
            var param = new ParameterCollection();
            // Matches active masters named exactly FormatName, or FormatName followed by a
            // parenthesised suffix matched by the LIKE pattern.
            param.Add("@formatName",model.PrintFormatMasterInfo.FormatName+"(%)");
            param.Add("@formatName1", model.PrintFormatMasterInfo.FormatName);
            cond.Add(new TermCondition(" (format_name LIKE @formatName OR format_name = @formatName1 ) ",param));
            cond.Add( new Condition("status_code",1));
            var list = GetRepository<PosPrintFormatMasterInfo>().ListModel(cond);
            if (list.Count > 0)
            {
                // The length is taken once from the incoming name, and names longer than 17
                // characters are cut before the suffix is added.
                int length = model.PrintFormatMasterInfo.FormatName.Length;
               int count = list.Count;
                do
                {
                    // The suffix starts at the number of matches and counts up while the candidate
                    // is still in the list. For example, if "A" and "A(1)" exist, there are 2
                    // matches, so the first candidate is "A(2)", which is free.
                    model.PrintFormatMasterInfo.FormatName = length > 17 ? model.PrintFormatMasterInfo.FormatName.Substring(0, Math.Min(2 * length - 21 - list.Count.ToString().Length + 1, length)) + "(" + count.ToString() + ")" : model.PrintFormatMasterInfo.FormatName + "(" + count.ToString() + ")";
                    count++;
                }while(list.Exists(o=>o.FormatName.Equals(model.PrintFormatMasterInfo.FormatName)));
                
            }
        }

        /// <summary>
        /// Builds a list of flags for the caller. It always starts with 0, adds 2 if the format
        /// name clashes, and adds one 3 for each custom item whose name clashes within its bill
        /// type, for example [0, 2, 3, 3].
        /// </summary>
        public List<int> ExistsImportPrintFomatData(PrintFomatDetailImportExportInfo model)
        {
            var list = new List<int>();
            list.Add(0);
            var cond = new ConditionCollection();
            var param = new ParameterCollection();
            param.Add("@formatName", model.PrintFormatMasterInfo.FormatName + "(%)");
            param.Add("@formatName1", model.PrintFormatMasterInfo.FormatName);
            cond.Add(new TermCondition(" (format_name LIKE @formatName OR format_name = @formatName1 ) ", param));
            cond.Add(new Condition("status_code", 1));
            if (GetRepository<PosPrintFormatMasterInfo>().ListModel(cond).Count>0)
            {
                list.Add(2);
            }
            if (model.PrintFormatItemInfo != null && model.PrintFormatItemInfo.Count > 0)
            {
                foreach(var item in model.PrintFormatItemInfo)
                {
                    param = new ParameterCollection();
                    cond = new ConditionCollection();
                    param.Add("@itemName", item.ItemName + "(%)");
                    param.Add("@itemName1", item.ItemName);
                    cond.Add(new TermCondition(" (item_name LIKE @itemName OR item_name = @itemName1 ) ", param));
                    // Item names only count as clashing with items of the same bill type.
                    cond.Add(new Condition("bill_type_no", item.BillTypeNo));
                    if (GetRepository<PosPrintFormatItemInfo>().ListModel(cond).Count>0)
                    {
                        list.Add(3);
                    }
                }
            }
            return list;
        }

        public List<long> FindExceptIdList(long masterId)
        {
            var idList = new List<long>();
            var cond = new ConditionCollection();
            // Collects the ids of every item row whose is_custom_item is 0, across all bill types;
            // the list is empty when there are none.
            cond.Add(new Condition("is_custom_item",0));
            var itemList = GetRepository<PosPrintFormatItemInfo>().ListModel(cond);
            var currentMaster = GetRepository<PosPrintFormatMasterInfo>().GetModel(masterId);
            if (itemList.Count > 0)
            {
                idList.AddRange(itemList.Select(a=>a.PrintFormatItemId).ToList());
            }
            return idList;
        }

        public List<PrintBillAreaVModel> FindPrintBillAreaList(DALLALIN.RMS.DTO.PrtBillType prtBillType)
        {
            // Narrows the full bill area list to the areas of one bill type by comparing
            // PrintBillTypeNo with the enum's integer value.
            return FindPrintBillAreaList().FindAll(o => o.PrintBillTypeNo == (int)prtBillType);
        }

        #endregion
    }
}
