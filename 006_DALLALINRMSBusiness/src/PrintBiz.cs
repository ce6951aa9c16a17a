/*
 * Manages printers, kitchen print plans, their detail rows and their extend rules, and warms up
 * the print path. It is reached through the lazily built singleton Instance. Reads go to the cache
 * first and fall back to the repositories, with active rows marked by a status code of 1. Writes
 * check their input, stamp audit fields from the current service context and clear the matching
 * cache entries, so later reads reload from the database. Writes that touch several tables run
 * inside a TransactionScope, so they succeed or fail as one.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.Business.Repositories;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Transactions;
namespace DALLALIN.RMS.Business
{
    public partial class PrintBiz : BaseBiz
    {
        /// <summary>
        /// Holds the single instance; it is created on the first read of Instance and kept for the
        /// life of the process.
        /// </summary>
        private static PrintBiz _instance = null;
        /// <summary>
        /// The private constructor means the class can only be obtained through Instance.
        /// </summary>
        private PrintBiz()
        { 
        } 
        
        /// <summary>
        /// The KitOffer, KitOfferDetail and KitOfferExtend entries are cleared here whenever plans,
        /// plan details or extend rules are written.
        /// </summary>
        public const string KitOfferCacheKey = "KitOfferCacheKey";
        public const string KitOfferDetailCacheKey = "KitOfferDetailCacheKey";
        public const string KitOfferExtendCacheKey = "KitOfferExtendCacheKey";
        public const string PrintFormatMasterCacheKey = "PrintFormatMasterCacheKey";
        public const string PrintFormatDetailCacheKey = "PrintFormatDetailCacheKey";
        private const string PrintBillAreaInfoCacheKey = "PrintBillAreaInfoCacheKey";
        public const string PrintFormatItemCacheKey = "PrintFormatItemCacheKey";
        public const string PrintFormatParamsCacheKey = "PrintFormatParamsCacheKey";
        public const string PrintFormatItemCustomDetailCacheKey = "PrintFormatItemCustomDetailCacheKey";
        /// <summary>
        /// Lock target that guards creation of the singleton.
        /// </summary>
        private static readonly object obj = new object();
        public static PrintBiz Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer check from each
                // building one.
                if (_instance == null)
                {
                    lock (PrintBiz.obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new PrintBiz();
                        }
                    }
                }
                return PrintBiz._instance;
            }
        }

        public override string CacheTableName
        {
            get
            {
                return "printer";
            }
        }
        
        #region 厨打预加载
        /// <summary>
        /// 厨打预加载,备用打印机启动自动填充打印数据
        /// </summary>
        public void PreheatKitPrint()
        {
            // Warm-up must never fail its caller, so every exception in the whole body is
            // swallowed.
            try
            {
                // Builds a placeholder offline-print collection holding one order with zero ids
                // and empty collections, so the kitchen print path runs without real order data.
                KitOrderCollection KitOrderCollection = new KitOrderCollection(KitPrintType.OffLinePrint);
                KitOrderCollection.ListKitOrders = new List<KitOrderInfo>() {
                    new KitOrderInfo(KitPrintType.OffLinePrint, 0,new List<long>() { 0}, 0, "" ,false) {
                    OrderInfo = new DiningOrderInfo(),DiningTable = new DiningTableInfo(), ListAllOrderLine = new List<OrderDish>(),OrderDisherList = new List<StaffInfo>(),ListOrderLine = new List<OrderDish>()
                    } };
                // Nothing is assigned from this call; it only runs the cloning code once.
                KitOrderCollection.DeepClone();
                PrintKitDishBill(KitOrderCollection);
                //预打印测试单和排队单
                List<PosPrintFormatMasterInfo> prmis = FindPrintFormatMasterList();
                List<PosPrintFormatMasterInfo> real = new List<PosPrintFormatMasterInfo>();
                // Groups templates by bill type and keeps the first of each group, in list order.
                // For example, templates with bill types 1, 1 and 2 give one type-1 template (the
                // first) and the type-2 template.
                Dictionary<int, List<PosPrintFormatMasterInfo>> templateDic = prmis.GroupBy(o => o.BillTypeNo).ToDictionary(k => k.Key, v => v.ToList());
                foreach (var tn in templateDic.Keys)
                {
                    real.Add(templateDic[tn].First());
                }
                real.ForEach(model =>
                {
                    // The stored integer bill type is cast directly to PrtBillType.
                    PrtBillType billType = (PrtBillType)model.BillTypeNo;
                    // Each template has its own try, so one bill type that fails to build does not
                    // stop the rest from warming up.
                    try
                    {
                        PrtEngine.Instance.GetTestBill(billType, model.PrintFormatMasterId);
                    }
                    catch (Exception)
                    {
                    }
                });
            }
            catch
            {
            }
        }
        #endregion

        #region 打印机
        /// <summary>
        /// Rejects a record that is missing or soft-deleted (StatusCode 0).
        /// </summary>
        private void CheckData(PosPrinterInfo p)
        {
            if (p == null || p.StatusCode == 0)
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// 是否已经存在打印机名称
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        private bool IsExistsPrinter(PosPrinterInfo printer)
        {
            // Looks for an active printer with the same name and a different id. Excluding the
            // printer's own id lets an update keep its current name.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("printer_name", printer.PrinterName));
            conditions.Add(new Condition("printer_id", printer.PrinterId, OperationType.NotEqual));
            return GetRepository<PosPrinterInfo>().IsExists(conditions);
        }

        /// <summary>
        /// 是否已经存在与打印机名称关联的打印机型
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        private bool IsExistsPrinterTypeName(PosPrinterInfo printer)
        {
            // Same pattern as the name check, applied to PrinterTypeName. That field holds the
            // port name or IP, so two active printers cannot share it.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("printer_type_name", printer.PrinterTypeName));
            conditions.Add(new Condition("printer_id", printer.PrinterId, OperationType.NotEqual));
            return GetRepository<PosPrinterInfo>().IsExists(conditions);
        }

        /// <summary>
        /// The checks run in this order: null, empty name, reserved name, length limits,
        /// uniqueness, then type-specific rules. The first one that fails decides the exception.
        /// </summary>
        private void CheckPrinter(PosPrinterInfo printer)
        {
            if (printer == null)
            {
                throw new ArgumentNullException();
            }
            if (string.IsNullOrWhiteSpace(printer.PrinterName))
            {
                throw new BusinessException("1130001");
            }
            // The local printer name is reserved by the print engine, so a user printer may not
            // take it.
            if (printer.PrinterName.Equals(PrtUnitl.LocalPrinterName))
            {
                throw new BusinessException(string.Format("该打印机名称{0}为系统定义使用,请换个名称！", PrtUnitl.LocalPrinterName));
            }


            // Length limits are measured with the GetStringLen extension: 32 for the name and 40
            // for the type name.
            if (printer.PrinterName.GetStringLen() > 32)
            {
                throw new BusinessException("1130002");
            }
            if (printer.PrinterTypeName.GetStringLen() > 40)
            {
                throw new BusinessException("1130003");
            }
            if (this.IsExistsPrinter(printer))
            {
                throw new BusinessException(string.Format("已存在“{0}”的打印机，请重新输入", printer.PrinterName));
            }
            if (this.IsExistsPrinterTypeName(printer))
            {
                throw new BusinessException(string.Format("“{0}”已经被使用，请重新输入！", printer.PrinterTypeName));
            }

            // PrinterType 1, 2 and 3 each need PrinterTypeName. Types 2 and 3 also need a positive
            // BaudRate, which holds the port number for network printers. Any other type value
            // gets no extra check.
            if (printer.PrinterType == 1)
            {
                //USB 打印机
                if (string.IsNullOrWhiteSpace(printer.PrinterTypeName))
                {
                    throw new BusinessException("1130004");
                }
            }
            else if (printer.PrinterType == 2)
            {
                //串口 
                if (string.IsNullOrWhiteSpace(printer.PrinterTypeName))
                {
                    throw new BusinessException("请输入打印机串口名称");
                }
                if (printer.BaudRate <= 0)
                {
                    throw new BusinessException("1130007");
                }
            }
            else if (printer.PrinterType == 3)
            {
                //网络打印机
                if (string.IsNullOrWhiteSpace(printer.PrinterTypeName))
                {
                    throw new BusinessException("请输入网口打印机IP");
                }
                if (printer.BaudRate <= 0)
                {
                    throw new BusinessException("请输入网口打印机端口号");
                }
            }

        }

        /// <summary>
        /// 查询打印机列表
        /// </summary>
        /// <returns></returns>
        public List<PosPrinterInfo> FindPrinterList()
        {
            // Returns active printers from the cache, querying and caching them only on a miss.
            List<PosPrinterInfo> printerLst = GetFromCache<List<PosPrinterInfo>>();
            if (printerLst == null)
            {
                var conditions = new ConditionCollection();
                conditions.Add(new Condition("status_code", 1));

                printerLst = GetRepository<PosPrinterInfo>().ListModel(conditions);
                SetCacheValue(printerLst);
            }
            return printerLst;
        }

        public int CreatePrinter(PosPrinterInfo printer)
        {
            // Validation runs before any field is stamped, so a rejected printer is left
            // unchanged.
            if (printer == null)
            {
                throw new ArgumentNullException();
            }
            CheckPrinter(printer);
            printer.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            printer.CreatedOn = RMSDateTime.Now;
            // New printers always start as active; rows with StatusCode 0 are treated as deleted
            // everywhere in this class.
            printer.PrinterStatu = 0;//添加时重置打印机的状态,打印机内端会自动把状态修改为在线
            printer.StatusCode = 1;
            // Clearing the cache makes the next FindPrinterList call include the new printer.
            RemoveCache();
            return GetRepository<PosPrinterInfo>().Create(printer);
        }

        public void UpdatePrinter(PosPrinterInfo printer)
        {
            // Loads the stored row first, so a printer id that does not exist or is already
            // deleted is rejected before the new values are checked.
            PosPrinterInfo printerModel = GetRepository<PosPrinterInfo>().GetModel(printer.PrinterId);
            CheckData(printerModel);
            CheckPrinter(printer);
            printer.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            printer.ModifiedOn = RMSDateTime.Now;
            RemoveCache();
            GetRepository<PosPrinterInfo>().Update(printer);
        }

        public void UpdatePrinterStatu(PosPrinterInfo printer)
        {
            // Status and backup flags change the cached printer rows, so the cache is cleared
            // before the repository update.
            RemoveCache();
            PrintRepository.Instance.UpdatePrinterStatu(printer);
        }

        public void UpdateBackupEnable(int enable,string printerName)
        {
            RemoveCache();
            PrintRepository.Instance.UpdateBackupEnable(enable, printerName);
        }
        /// <summary>
        /// 检测打印数据一个打印机队列有多少待打印数据
        /// </summary>
        /// <param name="printerId"></param>
        /// <returns></returns>
        public int CheckPrinterHasPrintQueue(long printerId)
        {
            var conditions = new ConditionCollection();
            // Counts active queue rows for the printer whose PrintStatus is anything other than 1.
            conditions.Add(new Condition("PrintStatus", 1, OperationType.NotEqual));
            conditions.Add(new Condition("StatusCode", 1));
            conditions.Add(new Condition("PrinterId", printerId));
            return GetRepository<KitPrtQueueInfo>().Count(conditions);
        }

        /// <summary>
        /// 检查是否是一个备用打印机
        /// </summary>
        /// <param name="printerId"></param>
        /// <returns></returns>
        public bool CheckIsBackUpPrinter(long printerId)
        {
            // True when at least one active printer names this id as its backup.
            var conditions = new ConditionCollection();
            conditions.Add(new Condition("StatusCode", 1));//正常状态
            conditions.Add(new Condition("BackupPrinterId", printerId));
            return GetRepository<PosPrinterInfo>().Count(conditions) > 0;
        }

        /// <summary>
        /// 删除打印机，标记删除
        /// </summary>
        /// <param name="printerId"></param>
        public void RemovePrinter(long printerId)
        {
            // Non-positive ids are rejected up front.
            if (printerId <= 0)
            {
                throw new ArgumentNullException();
            }
            // A printer still referenced, as judged by IsUsedPrinter, cannot be removed.
            if(PrintRepository.Instance.IsUsedPrinter(printerId))
            {
                throw new BusinessException("1130008");
            }
            // Soft delete: this object carries only the id and StatusCode 0, and the update below
            // writes only the StatusCode column.
            PosPrinterInfo del = new PosPrinterInfo { PrinterId = printerId, StatusCode = 0 };

            // Works on a deep clone of the cached list, so clearing the backup fields changes only
            // the copies. Every printer that used this one as its backup loses that link and has
            // backup switched off.
            List<PosPrinterInfo> modifiy = DALLALIN.RMS.BusinessLogicCommon.ObjectCopyUtil.DeepCloneByEmit(FindPrinterList()).FindAll(p =>
            {
                return p.BackupPrinterId.Equals(printerId);
            });
            modifiy.ForEach(p =>
            {
                p.BackupPrinterId = 0;
                p.EnableBackup = 0;
            });
            RemoveCache();
            // The backup-link reset, the soft delete and the removal of this printer's kitchen
            // print queue commit together. If any of them throws, Complete is skipped and
            // disposing the scope rolls back all three.
            using (TransactionScope ts = new TransactionScope())
            {
                GetRepository<PosPrinterInfo>().Update(modifiy);
                GetRepository<PosPrinterInfo>().Update(del, "StatusCode");
                PrintRepository.Instance.DeletePrintKitQueue(printerId);
                ts.Complete();
            }
        }

        /// <summary>
        /// Reads every display model straight from the repository, with no cache and no filter.
        /// </summary>
        public List<CustDisplayModelInfo> FindCustDisplayModelList()
        {
            return GetRepository<CustDisplayModelInfo>().ListModel();
        }

        #endregion

        #region 厨打方案

        public List<PosKitchenOfferInfo> GetPrtKitOfferList(PrtBillType prtBillType)
        {
            // Filters the cached full plan list in memory by comparing the integer bill type.
            return GetPrtKitOfferList().FindAll(o => { return o.PrintBillType == (int)prtBillType; });
        }
        /// <summary>
        /// 获取打印厨打方案列表
        /// </summary>
        /// <returns></returns>
        public List<PosKitchenOfferInfo> GetPrtKitOfferList()
        {
            // One cache key holds the full plan list. A page size of int.MaxValue returns every
            // active plan on one page. A RecordCount of int.MinValue tells the paged overload to
            // skip the count query.
            List<PosKitchenOfferInfo> list = GetFromCache<List<PosKitchenOfferInfo>>(KitOfferCacheKey);
            if (list == null)
            {
                list = GetPrtKitOfferList(PagerQueryModel.New(1, int.MaxValue, int.MinValue));
                SetCacheValue(KitOfferCacheKey, list);
            }
            return list;
        }

        /// <summary>
        /// 分页获取打印厨打方案列表
        /// </summary>
        /// <returns></returns>
        public List<PosKitchenOfferInfo> GetPrtKitOfferList(PagerQueryModel page)
        {
            // Only active plans are listed.
            var conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            // The RecordCount sentinel decides whether a count query runs. Otherwise the total is
            // written back onto the page object for the caller to read.
            if (page.RecordCount != Int32.MinValue)
            {
                page.RecordCount = GetRepository<PosKitchenOfferInfo>().Count(conditions);
            }
            // Plans are sorted newest first by creation time.
            OrderBy orderBy = new OrderBy()
            {
                FieldName = "created_on",
                SortType = SortTypeEnum.DESC
            };
            return GetRepository<PosKitchenOfferInfo>().ListModel(page.PageIndex, page.PageSize, null, conditions, orderBy);
        }

        private PosKitchenOfferInfo GetKitchenOfferInfo(long kitchenOfferId)
        {
            // Looks up the plan in the cached list; List.Find returns null when no plan has that
            // id.
            return GetPrtKitOfferList().Find(o => { return o.KitchenOfferId == kitchenOfferId; });
        }

        /// <summary>
        /// 添加厨打方案
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool AddKitchenOffer(PosKitchenOfferInfo model, List<PosKitchenOfferDetailInfo> list)
        {
            // Placeholder until Create returns the new plan's key.
            int kitchenOfferId = -1;
            CheckKitchenOffer(model);
            model.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            model.CreatedOn = RMSDateTime.Now;
            model.StatusCode = 1;
            var conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            // Plan names must be unique among active plans.
            conditions.Add(new Condition("offer_name", model.OfferName));

            if (GetRepository<PosKitchenOfferInfo>().IsExists(conditions))
            {
                throw new BusinessException(string.Format("已存在“{0}”的厨打方案名称，请重新输入", model.OfferName));
            }
            using (TransactionScope ts = new TransactionScope())
            {
                // A key below 1 counts as a failed insert. Throwing inside the scope rolls back
                // the insert.
                kitchenOfferId = GetRepository<PosKitchenOfferInfo>().Create(model);
                RemoveCache(KitOfferCacheKey);
                if (kitchenOfferId < 1)
                {
                    throw new BusinessException("1130009");
                }
                // Every detail row gets the new plan's id before the bulk insert. A null list
                // throws here, inside the transaction.
                list.ForEach(o =>
                {
                    o.KitchenOfferId = kitchenOfferId;
                });
                //多个一起插入
                GetRepository<PosKitchenOfferDetailInfo>().Create(list, true);
                RemoveCache(KitOfferDetailCacheKey);
                ts.Complete();
            }
            return true;
        }

        /// <summary>
        /// 检查厨打方案关联信息是否完整
        /// </summary>
        /// <param name="model"></param>
        private void CheckKitchenOffer(PosKitchenOfferInfo model)
        {
            if (model == null)
            {
                throw new ArgumentNullException();
            }
            if (string.IsNullOrWhiteSpace(model.OfferName))
            {
                throw new BusinessException("1130026");
            }

            // The limits are 20 for the plan name and 200 for the remark, both measured by
            // GetStringLen.
            if (model.OfferName.GetStringLen() > 20)
            {
                throw new BusinessException("1130028");
            }
            // The name of the built-in local table plan is reserved.
            if (model.OfferName.Equals(PrtUnitl.LocalTableKitchenOfferInfo.OfferName))
            {
                throw new BusinessException("厨打方案名称已被系统使用");
            }
            if (model.Remark.GetStringLen() > 200)
            {
                throw new BusinessException("1130027");
            }

            // The local printer may not serve table bills.
            if (model.PrinterId.Equals((long)PrtUnitl.LocalPrinterID) && model.PrintBillType == (int)PrtBillType.TableBill)
            {
                throw new BusinessException("台单不允许设置本地打印方案！");
            }

        }
        /// <summary>
        /// 修改厨打方案
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool UpdateKitchenOffer(PosKitchenOfferInfo model, List<PosKitchenOfferDetailInfo> list)
        {
            model.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            model.ModifiedOn = RMSDateTime.Now;
            model.StatusCode = 1;
            CheckKitchenOffer(model);
            var conditions = new ConditionCollection();
            conditions.Add(new Condition("offer_name", model.OfferName));
            conditions.Add(new Condition("status_code", 1));
            // Uniqueness excludes the plan's own id, so saving a plan without renaming it passes.
            conditions.Add(new Condition("kitchen_offer_id", model.KitchenOfferId, OperationType.NotEqual));
            if (GetRepository<PosKitchenOfferInfo>().IsExists(conditions))
            {
                throw new BusinessException(string.Format("已存在“{0}”的厨打方案名称，请重新输入", model.OfferName));
            }
            using (TransactionScope ts = new TransactionScope())
            {
                // This condition is reused below to delete all detail rows of the plan being
                // edited.
                conditions = new ConditionCollection();
                conditions.Add(new Condition("kitchen_offer_id", model.KitchenOfferId));
                // The bill_number column is left out, so its stored value survives the edit. Fewer
                // than one affected row means the plan was not found, and the throw rolls back the
                // transaction.
                if (GetRepository<PosKitchenOfferInfo>().UpdateExcludeField(model, "bill_number") < 1)
                {
                    throw new BusinessException("1130010");
                }
                RemoveCache(KitOfferCacheKey);
                // Details are replaced rather than merged. For example, if plan 7 has details A
                // and B and the new list is B and C, then A and B are deleted and B and C are
                // inserted with KitchenOfferId 7.
                GetRepository<PosKitchenOfferDetailInfo>().Delete(conditions);

                list.ForEach(o =>
                {
                    o.KitchenOfferId = model.KitchenOfferId;
                });
                GetRepository<PosKitchenOfferDetailInfo>().Create(list, true);
                RemoveCache(KitOfferDetailCacheKey);
                ts.Complete();
            }

            return true;
        }
        /// <summary>
        /// 删除厨打方案
        /// </summary>
        /// <param name="offerId"></param>
        /// <returns></returns>
        public bool DelKichenOffer(long offerId)
        {
            // A missing or already soft-deleted plan gives the same business error.
            var model = GetRepository<PosKitchenOfferInfo>().GetModel(offerId);
            if (model == null || model.StatusCode == 0)
            {
                throw new BusinessException("1130011");
            }
            // A plan referenced by any extend rule cannot be deleted.
            if(this.CheckKitchenOfferUsing(offerId))
            {
                throw new Evt.Framework.Common.BusinessException("该方案已在异常商品设置中已使用，不允许删除！");
            }
            model.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            model.ModifiedOn = RMSDateTime.Now;
            model.StatusCode = 0;
            // Soft delete writes only these three columns. Detail rows stay in storage, and only
            // the caches are cleared.
            GetRepository<PosKitchenOfferInfo>().Update(model, "StatusCode,ModifiedBy,ModifiedOn");
            RemoveCache(KitOfferCacheKey);
            RemoveCache(KitOfferDetailCacheKey);
            return true;
        }

        /// <summary>
        /// 检查厨打方案，是否已被异常菜单使用
        /// </summary>
        /// <param name="offerId"></param>
        /// <returns></returns>
        public bool CheckKitchenOfferUsing(long offerId)
        {
            var conditions = new ConditionCollection();
            conditions.Add(new Condition("kitchen_offer_id", offerId));
            // The Or clause matches a rule that names this plan either as its target or as its
            // original. No status filter is applied, so inactive rules also count.
            conditions.Add(new Condition("original_kitchen_offer_id", offerId),Clause.Or);
            return GetRepository<PosKitchenOfferExtendInfo>().IsExists(conditions );
        }
        #endregion

        #region 厨打方案详情
        /// <summary>
        /// 获取厨打方案详情
        /// </summary>
        /// <returns></returns>
        public List<PosKitchenOfferDetailInfo> GetAllKitOfferDetailList()
        {
            List<PosKitchenOfferDetailInfo> list = GetFromCache<List<PosKitchenOfferDetailInfo>>(KitOfferDetailCacheKey);
            if (list == null)
            {
                // All detail rows are loaded with no status filter, unlike the plan list.
                list = GetRepository<PosKitchenOfferDetailInfo>().ListModel();
                SetCacheValue(KitOfferDetailCacheKey, list);
            }
            return list;
        }
        /// <summary>
        /// 获取某个厨打方案的子项列表
        /// </summary>
        /// <returns></returns>
        public List<PosKitchenOfferDetailInfo> GetKitOfferDetailList(long offerId)
        {
            // Filtering happens in memory on the cached list. The result can include rows of plans
            // whose StatusCode is 0, because deleting a plan leaves its details.
            return GetAllKitOfferDetailList().FindAll(o => { return o.KitchenOfferId == offerId; });
        }
        #endregion

        #region 厨打方案扩展
        public void AddKitchenOfferExtend(PosKitchenOfferExtendInfo model)
        {
            // New extend rules are always stored as active before validation runs.
            model.StatusCode = 1;
            CheckKitchenOffenExtendValue(model);
            // A MoveOut rule is refused when any rule already exists for the same dish and
            // original plan, whatever its action type.
            if(model.ActionType == (int)KitchenPrintExtendActionType.MoveOut)//只支持打印并且改打印方案，只允许一条数据
            {
                var conditions = new ConditionCollection();
                conditions.Add(new Condition("DishId", model.DishId));
                conditions.Add(new Condition("OriginalKitchenOfferId", model.OriginalKitchenOfferId));
                if (GetRepository<PosKitchenOfferExtendInfo>().IsExists(conditions))
                {
                    throw new BusinessException("此菜已设置，不允许禁打");
                }
            }
            else//只允许一条不打印数据
            {
                // Other action types are refused only when a MoveOut rule already exists for the
                // dish and original plan, so several non-MoveOut rules can coexist.
                var conditions = new ConditionCollection();
                conditions.Add(new Condition("DishId", model.DishId));
                conditions.Add(new Condition("OriginalKitchenOfferId", model.OriginalKitchenOfferId));
                conditions.Add(new Condition("ActionType", (int)KitchenPrintExtendActionType.MoveOut));
                if (GetRepository<PosKitchenOfferExtendInfo>().IsExists(conditions))
                {
                    throw new BusinessException("此菜已禁打，不允许设置");
                }
            }

            // A single insert with no transaction, followed by clearing the extend cache.
            GetRepository<PosKitchenOfferExtendInfo>().Create(model);
            RemoveCache(KitOfferExtendCacheKey);
        }
        #endregion

    }
}
