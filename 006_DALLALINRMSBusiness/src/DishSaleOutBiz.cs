/*
 * Keeps dish sell-out records, where a dish is either sold out outright (type 1) or has a
 * remaining count (type 2), optionally with per-unit rows in dish_sale_out_portions. Records are
 * created, edited and deleted through the repository layer, while counts move through raw SQL.
 * CheckDishSaleOut checks an order against the records and totals what it needs per record and per
 * unit. UpdateMineSaleOutNum subtracts totals keyed the same way, AddDishSaleOut puts returned
 * quantities back, and IntoStockIsSupplyDishNumber adds stock received through ROMImsProxy. Most
 * of these writes reset sync_status to 0, and the class is reached through a lazily created
 * singleton.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO.Dish;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Transactions;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;
using DALLALIN.RMS.DTO.ViewModel;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 沽清服务
    /// </summary>
    public class DishSaleOutBiz : BaseBiz
    {
        /// <summary>
        /// Lazily created single instance, read and set only through Instance.
        /// </summary>
        private static DishSaleOutBiz _instance;
        private static readonly object obj = new object();
        public static DishSaleOutBiz Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer check from each
                // creating one.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DishSaleOutBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Table name reported to the base class through CacheTableName.
        /// </summary>
        private string _cacheKey = "dish_sale_out";
        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private DishSaleOutBiz() { }

        public override string CacheTableName
        {
            get { return _cacheKey; }
        }

        /// <summary>
        /// 判断是否沽清（使用沽清DTO）
        /// 不带多单位、不带称重、不带库存销售的主库连接
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool CheckIsSaleOut(DishSaleOutInfo model, out decimal leftNum)
        {
            // leftNum stays 0 on every path except a type-2 record, so callers comparing against
            // it see type 1, unknown types and a null model as having nothing left.
            leftNum = 0;
            if (model == null)
            {
                return false;
            }

            // Type 1 is sold out whatever Num holds.
            if (model.SaleOutType == 1)
            {
                return true;
            }

            // Type 2 is a counted sell-out that is exhausted once Num reaches zero or below; Num 3
            // returns false with leftNum 3.
            if (model.SaleOutType == 2)
            {
                leftNum = model.Num;
                return model.Num <= 0;
            }

            return false;
        }

        /// <summary>
        /// Puts a returned quantity back onto the dish's active type-2 record and does nothing when
        /// there is no active record or it is type 1. The record's flags decide how dishReturnNum
        /// is converted before it is added to dish_sale_out.num.
        /// </summary>
        public void AddDishSaleOut(int dishId, int portionsId, int isConfirmWeight, decimal dishReturnNum)
        {
            var dishSaleOut = GetDishSaleOutInfo(dishId);
            if (dishSaleOut != null && dishSaleOut.SaleOutType == 2)
            {
                var dishSaleOutCondition = new ConditionCollection();
                dishSaleOutCondition.Add(new Condition("StatusCode", 1));
                dishSaleOutCondition.Add(new Condition("DishId", dishId));
                dishSaleOutCondition.Add(new Condition("DishPortionsId", portionsId));

                // A weighed line whose weight was confirmed (flag above 1) is counted as one piece
                // by CheckDishSaleOut, so exactly 1 is given back whatever dishReturnNum says.
                if (dishSaleOut.IsWeight == 1 && isConfirmWeight > 1)
                {
                    dishReturnNum = 1;
                }
                else if (dishSaleOut.IsPortions == 1)
                {
                    var portionsInfo = this.GetRepository<DishSaleOutPortionsInfo>().GetModel(dishSaleOutCondition);
                    if (portionsInfo != null)
                    {
                        // Mode 1 keeps only the dish-level count and uses each unit's Num as a
                        // ratio: returning 2 of a unit whose Num is 6 adds 12 to the dish count.
                        if (dishSaleOut.PortionsMode == 1)
                        {
                            dishReturnNum = dishReturnNum * portionsInfo.Num;
                        }
                        else if (dishSaleOut.PortionsMode == 2)
                        {
                            // Mode 2 also keeps an available count per unit; the unconverted
                            // quantity is added there and, below, to the dish-level num as well.
                            portionsInfo.AvailableNum += dishReturnNum;
                            portionsInfo.SyncStatus = 0;
                            this.GetRepository<DishSaleOutPortionsInfo>().Update(portionsInfo, "available_num,sync_status");
                        }
                    }
                }

                // The increment is done in SQL (num = num + …), not from the loaded model, so it
                // adds to whatever value the row holds when the statement runs.
                string sql = @"UPDATE dish_sale_out SET num = num + @dishReturnNum,modified_on=NOW(),sync_status = 0 WHERE dish_sale_out_id = @dish_sale_out_id; ";
                ParameterCollection pc = new ParameterCollection();
                pc.Add("@dish_sale_out_id", dishSaleOut.DishSaleOutId);
                pc.Add("@dishReturnNum", dishReturnNum);
                DataManager.IData.ExecuteNonQuery(sql, pc);
            }
        }

        /// <summary>
        /// 获取商品沽清信息
        /// </summary>
        /// <param name="dishId">商品Id</param>
        /// <returns></returns>
        public DishSaleOutInfo GetDishSaleOutInfo(int dishId)
        {
            // Only active records (StatusCode 1) are matched; callers in this class test the
            // result for null to detect a dish with no record.
            var condition = new ConditionCollection();
            condition.Add(new Condition("StatusCode", 1));
            condition.Add(new Condition("DishId", dishId));
            return this.GetRepository<DishSaleOutInfo>().GetModel(condition);
        }

        /// <summary>
        /// 添加商品沽清
        /// </summary>
        /// <param name="model">沽清信息</param>
        /// <returns></returns>
        public DishSaleOutInfo AddSaleOut(DishSaleOutInfo model, String dishName)
        {
            // At most one active record per dish is allowed; a second one is rejected with a
            // BusinessException before anything is written.
            var condition = new ConditionCollection();
            condition.Add(new Condition("DishId", model.DishId));
            condition.Add(new Condition("StatusCode", 1));
            if (this.GetRepository<DishSaleOutInfo>().IsExists(condition))
            {
                throw new BusinessException("该商品已沽清！");
            }
            // The id comes from SnowFlakeUtil rather than the database, so the returned model
            // already carries it.
            model.DishSaleOutId = SnowFlakeUtil.GetId();
            model.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            model.CreatedOn = RMSDateTime.Now;
            model.ModifiedOn = RMSDateTime.Now;
            model.StatusCode = 1;
            model.SyncStatus = 0;
            this.GetRepository<DishSaleOutInfo>().Create(model);
            // The log text depends on type: type 1 just names the dish, while other types add the
            // count being set.
            if (model.SaleOutType == 1)
            {
                // 操作日志
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.SaleOut, new OperationLogViewModelNew { OperationDetail = "商品： " + dishName + " 沽清" });
            }
            else
            {
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.SaleOut, new OperationLogViewModelNew { OperationDetail = string.Format("商品： {0} 沽清数量：{1}", dishName, model.Num) });

            }
            return model;
        }

        /// <summary>
        /// 修改商品沽清
        /// </summary>
        /// <param name="model">沽清信息</param>
        public void UpdateSaleOutNum(DishSaleOutInfo model, string dishName)
        {
            // Only Num, ModifiedBy, ModifiedOn and SyncStatus are written for the row with this
            // DishSaleOutId. ModifiedBy and ModifiedOn are taken from the model unchanged, so the
            // caller must fill them, and per-unit rows are not touched.
            var condition = new ConditionCollection();
            condition.Add(new Condition("DishSaleOutId", model.DishSaleOutId));
            model.SyncStatus = 0;
            this.GetRepository<DishSaleOutInfo>().Update(model, condition, "Num,ModifiedBy,ModifiedOn,SyncStatus");
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.SaleOut, new OperationLogViewModelNew
            {
                OperationDetail = string.Format("商品： {0} 沽清数量：{1}", dishName, model.Num)
            });
        }

        /// <summary>
        /// 删除沽清
        /// </summary>
        /// <param name="dishSaleOutView">沽清信息</param>
        public void DelSaleOut(DishSaleOutView dishSaleOutView)
        {
            try
            {
                // The record delete and its per-unit deletes share one transaction, so a failure
                // leaves neither half applied.
                DataManager.BeginTransaction();
                var condition = new ConditionCollection();

                condition.Add(new Condition("DishSaleOutId", dishSaleOutView.Info.DishSaleOutId));
                this.GetRepository<DishSaleOutInfo>().Delete(condition);

                // Per-unit rows are selected by DishId alone, with no StatusCode filter, and each
                // is then deleted by its own id.
                condition = new ConditionCollection();
                condition.Add(new Condition("DishId", dishSaleOutView.Info.DishId));
                this.GetRepository<DishSaleOutPortionsInfo>().ListModel(condition)
                    .ForEach(t => this.GetRepository<DishSaleOutPortionsInfo>().Delete(t.DishSaleOutPortionsId));
                DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any failure is rolled back, logged and rethrown as a BusinessException carrying
                // the original message; the operation log below is then skipped.
                DataManager.RollbackTransaction();
                LogUtil.Error("删除沽清出现错误", ex);
                throw new BusinessException("操作出现错误，" + ex.Message);
            }
            // Written only after the commit; the view's DishInfo must be set because its name goes
            // into the entry.
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.CancelSaleOut, new OperationLogViewModelNew
            {
                OperationDetail = "商品： " + dishSaleOutView.DishInfo.DishName + " 取消沽清，沽清用户: " +
                                  ServiceContext.Current.User.UserName
            });
        }

        public void DelSaleOutByDishId(int dishId)
        {
            // Non-positive ids return without error.
            if (dishId <= 0)
            {
                return;
            }
            var dishInfo = DishBiz.Instance.GetDish(dishId);
            var dishSaleOutInfo = GetDishSaleOutInfo(dishId);

            // The view is assembled here so DelSaleOut has both the record id and the dish name
            // for its log entry.
            DelSaleOut(new DishSaleOutView { DishInfo = dishInfo, Info = dishSaleOutInfo });
        }

        /// <summary>
        /// 清空沽清
        /// </summary>
        public void DelSaleOutByType(DishSaleOutType dishSaleOutType)
        {
            try
            {
                // The type condition has no StatusCode filter, so active and inactive records of
                // that type are all deleted.
                var condition = new ConditionCollection();
                condition.Add(new Condition("SaleOutType", (int)dishSaleOutType));
                // Disposing the scope without reaching Complete aborts the ambient transaction, so
                // an exception in either delete undoes the work enlisted in it.
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    var listDish = GetRepository<DishSaleOutInfo>().ListModel(condition);
                    // All per-unit rows are loaded and matched in memory to the selected records
                    // by DishId. The Where repeats the type filter that the query already applied.
                    var listSaleOutDishPortions = GetRepository<DishSaleOutPortionsInfo>().ListModel();
                    var listSaleOutDishIds = listDish.Select(t => t.DishSaleOutId).ToList();
                    var listSaleOutDishPortionsIds = listSaleOutDishPortions.Join(listDish, sp => sp.DishId, s => s.DishId, (sp, s) => new
                    {
                        sp,
                        s
                    }).Where(a => a.s.SaleOutType == (int)dishSaleOutType).Select(a => a.sp.DishSaleOutPortionsId).ToList();
                    //删除本地数据库
                    this.GetRepository<DishSaleOutInfo>().Delete(condition);
                    if (listSaleOutDishPortionsIds.Count > 0)// 防止输入条件不存在导致删除全部的bug
                    {
                        var portionsCondition = new ConditionCollection();
                        // The ids are joined into one comma-separated value for an IN condition;
                        // ids 11 and 12 give "11,12".
                        portionsCondition.Add(new Condition("DishSaleOutPortionsId", string.Join(",", listSaleOutDishPortionsIds), OperationType.In));
                        this.GetRepository<DishSaleOutPortionsInfo>().Delete(portionsCondition);
                    }
                    transactionScope.Complete();

                }
            }
            catch (Exception ex)
            {
                // The original exception is only logged, and callers get a fixed message.
                LogUtil.Error("清空沽清错误！", ex);
                throw new BusinessException("清空沽清失败");
            }
            // The ClearSaleOut entry is written only when the scope completed without error.
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ClearSaleOut, new OperationLogViewModelNew { OperationDetail = "沽清清空" });

        }

        public void DelAllSaleOut()
        {
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    var listDishSaleOutIds = GetRepository<DishSaleOutInfo>().ListModel().Select(t => t.DishSaleOutId).ToList();
                    var listDishSaleOutPortionsIds = GetRepository<DishSaleOutPortionsInfo>().ListModel().Select(t => t.DishSaleOutPortionsId).ToList();
                    var condition = new ConditionCollection();
                    // Only records with is_forever 0 are deleted, while the next delete removes
                    // every per-unit row without any condition.
                    condition.Add(new Condition("is_forever", 0));
                    this.GetRepository<DishSaleOutInfo>().Delete(condition);
                    //删除所有多单位沽清
                    this.GetRepository<DishSaleOutPortionsInfo>().Delete();

                    // Complete commits both deletes together. Unlike DelSaleOutByType, no
                    // operation log is written here.
                    transactionScope.Complete();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("清空沽清错误！", ex);
                throw new BusinessException("清空沽清失败");
            }

        }

        #region 判断是否沽清

        /// <summary>
        /// 从DataTable 获取沽清列表
        /// 产生原因：当前用户可能使用的是从机，是从主机获取数据的，在获取数据之前主机可能正在进行沽清数据同步，导致数据不一致
        /// 判断下单商品是否沽清时才使用此方法
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<DishSaleOutInfo> GetDishSaleOutsByDataTable(DataTable dt)
        {
            return this.GetRepository<DishSaleOutInfo>().ListModel(dt);
        }
        /// <summary>
        /// Per-unit counterpart of GetDishSaleOutsByDataTable, producing the list type that
        /// CheckDishSaleOut takes as listSaleOutDishPortions.
        /// </summary>
        public List<DishSaleOutPortionsInfo> GetDishSaleOutPortionsByDataTable(DataTable dt)
        {
            return this.GetRepository<DishSaleOutPortionsInfo>().ListModel(dt);
        }

        /// <summary>
        /// 检查沽清商品
        /// </summary>
        /// <param name="saveInfo">下单信息</param>
        /// <param name="listDish">商品信息</param>
        /// <returns></returns>
        public Dictionary<long, decimal> CheckDishSaleOut(SaveOrderDishViewModel saveInfo, List<DishInfo> listDish,
            List<DishSaleOutInfo> listSaleOutDish, List<DishSaleOutPortionsInfo> listSaleOutDishPortions, out Dictionary<long, decimal> dicSaleOutPortionsNum)
        {
            // Keyed by DishSaleOutId: the running quantity each record must give up for this
            // order, in the shape UpdateMineSaleOutNum takes as dic.
            Dictionary<long, decimal> dicSaleOutNum = new Dictionary<long, decimal>();
            // Keyed by DishSaleOutPortionsId: running per-unit totals, filled only for mode-2
            // units, in the shape UpdateMineSaleOutNum takes as dicPortions.
            dicSaleOutPortionsNum = new Dictionary<long, decimal>();
            foreach (var dish in saveInfo.OrderDishes) //先去掉沽清的商品（z招牌菜除外）
            {
                if (dish.TeaType == 1) //z招牌菜除外
                {
                    continue;
                }
                //检查商品是否被删除
                var objDish = listDish.Find(o => o.DishId == dish.DishId);
                // A dish missing from listDish aborts the whole order whatever SaleOutContinue
                // says.
                if (objDish == null)
                {
                    throw new BusinessException("商品“" + dish.DishName + "”已被删除，下单失败！");
                }
                //检查是否沽清
                var saleOutDish = listSaleOutDish.Find(o => o.DishId.Equals(dish.DishId));
                if (saleOutDish == null)
                {
                    continue;
                }
                decimal leftNum = 0;
                // Type 1 or an exhausted type-2 count fails the order unless SaleOutContinue is
                // set; in that case the line is only collected in SaleOutDishes.
                if (CheckIsSaleOut(saleOutDish, out leftNum))
                {
                    if (!saveInfo.SaleOutContinue)
                    {
                        throw new BusinessException("商品“" + dish.DishName + "”已沽清，下单失败！");
                    }
                    saveInfo.SaleOutDishes.Add(dish);
                }
                else if (saleOutDish.SaleOutType == 2)
                {
                    // Quantity this line needs across every order in the request: DishNum 3 with 1
                    // returned and two OrderIds needs (3 - 1) * 2 = 4.
                    decimal requestNum = (dish.DishNum - dish.DishReturnCount) * saveInfo.OrderIds.Count;
                    //如果沽清商品是否使用多单位沽清
                    if (saleOutDish.IsPortions == 1)
                    {
                        //获取下单信息里的已沽清的商品
                        var portionsInfo = listSaleOutDishPortions.Find(o => o.DishId == dish.DishId && o.DishPortionsId == dish.DishPortionsId);
                        if (portionsInfo != null)
                        {
                            //根据多单位沽清设置类型来判断
                            if (saleOutDish.PortionsMode == 2)
                            {
                                // In mode 2 each unit is checked against its own available count
                                // only. This line plus earlier lines of the same unit is
                                // compared to AvailableNum.
                                dicSaleOutPortionsNum.TryGetValue(portionsInfo.DishSaleOutPortionsId, out decimal unitNum);
                                if (requestNum + unitNum > portionsInfo.AvailableNum)
                                {
                                    if (!saveInfo.SaleOutContinue)
                                    {
                                        throw new BusinessException("商品“" + dish.DishName + "”的单位“" + dish.DishPortions + "”已沽清，下单失败！");
                                    }
                                    saveInfo.SaleOutDishes.Add(dish);
                                    continue;
                                }
                                else
                                {
                                    // Only a passing line is added to the unit total. The line
                                    // then still goes through the dish-level check below with its
                                    // unconverted quantity.
                                    dicSaleOutPortionsNum[portionsInfo.DishSaleOutPortionsId] = requestNum + unitNum;
                                }
                            }
                            else
                            {
                                // Other modes convert units to the dish-level count: 4 of a unit
                                // whose Num is 0.5 uses 2.
                                requestNum = requestNum * portionsInfo.Num;
                            }
                        }
                    }

                    //如果是称重
                    if (saleOutDish.IsWeight == 1 && dish.IsConfirmWeight > 1)
                    {
                        // A confirmed weighed line counts as exactly one, overriding any unit
                        // conversion above.
                        requestNum = 1;
                    }
                    // Totals accumulate per record before the comparison, so lines of one dish are
                    // checked together: with leftNum 5, lines of 3 and 3 make the second fail at
                    // 6. A failing line's quantity stays in the total.
                    dicSaleOutNum.TryGetValue(saleOutDish.DishSaleOutId, out decimal dishTotal);
                    requestNum = requestNum + dishTotal;
                    dicSaleOutNum[saleOutDish.DishSaleOutId] = requestNum;
                    if (leftNum < requestNum)
                    {
                        if (!saveInfo.SaleOutContinue)
                        {
                            throw new BusinessException("商品“" + dish.DishName + "”剩下沽清数量为“" + leftNum.NumFormat() + "”小于当前下单数量，下单失败！");
                        }
                        saveInfo.SaleOutDishes.Add(dish);
                    }
                }
            }

            // With SaleOutCanOrder unset, the collected lines are taken out of the order; with it
            // set they stay in OrderDishes.
            if (saveInfo.SaleOutDishes != null && !saveInfo.SaleOutCanOrder)
            {
                //移除套餐从餐
                foreach (var dish in saveInfo.SaleOutDishes)
                {
                    saveInfo.OrderDishes.Remove(dish);

                    // A package child also removes its package head and its sibling lines. The
                    // head is the line whose OrderDishId equals BelongOrderDishId, skipping
                    // TeaType 3, and the siblings are whatever GetPackageChildDishes returns for
                    // that id.
                    if (dish.IsPackageDishChild)
                    {
                        var packageDish = saveInfo.OrderDishes.Find(t => t.OrderDishId == dish.BelongOrderDishId && t.TeaType != 3);
                        if (packageDish != null)
                        {
                            saveInfo.OrderDishes.Remove(packageDish);
                        }
                        var packageChildDishes = saveInfo.OrderDishes.GetPackageChildDishes(dish.BelongOrderDishId);
                        if (packageChildDishes != null)
                        {
                            foreach (var childDish in packageChildDishes)
                            {
                                saveInfo.OrderDishes.Remove(childDish);
                            }
                        }
                    }
                }
            }

            return dicSaleOutNum;
        }

        /// <summary>
        /// 判断商品是否沽清
        /// </summary>
        /// <param name="dishId"></param>
        /// <param name="dishNum"></param>
        /// <returns></returns>
        public bool IsDishSaleOut(int dishId, int unitId, decimal dishNum)
        {
            // Both lists are reloaded from the database on every call.
            var listSaleOutDish = FindSaleOutAllList();
            var listSaleOutDishPortions = FindAllDishSaleOutPortions();
            var saleOutDish = listSaleOutDish.Find(o => o.DishId.Equals(dishId));
            if (saleOutDish == null)
            {
                return false;
            }

            decimal leftNum;
            leftNum = 0;
            if (CheckIsSaleOut(saleOutDish, out leftNum))
            {
                return true;
            }

            if (saleOutDish.SaleOutType == 2)
            {
                // dishNum is checked as a single line. It is scaled by the unit's Num whenever
                // IsPortions is 1, whatever PortionsMode, and weighing is not considered.
                decimal requestNum = dishNum;
                if (saleOutDish.IsPortions == 1)
                {
                    var portionsInfo = listSaleOutDishPortions.Find(o => o.DishId == dishId && o.DishPortionsId == unitId);
                    if (portionsInfo != null)
                    {
                        requestNum = requestNum * portionsInfo.Num;
                    }
                }
                if (leftNum < requestNum)
                {
                    return true;
                }
            }

            return false;
        }
        public List<DishSaleOutPortionsInfo> FindAllDishSaleOutPortions()
        {
            // Active per-unit rows only (status_code 1).
            return GetRepository<DishSaleOutPortionsInfo>()
                .ListModel(new ConditionCollection(new Condition("status_code", 1), Clause.And));
        }
        public List<DishSaleOutInfo> FindSaleOutAllList()
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("StatusCode", 1));
            return this.GetRepository<DishSaleOutInfo>().ListModel(condition);
        }
        #endregion

        #region 多单位沽清管理
        /// <summary>
        /// 获取商品沽清信息
        /// </summary>
        /// <param name="dishId">商品Id</param>
        /// <returns></returns>
        public List<DishSaleOutPortionsView> GetDishSaleOutPortions(int dishId)
        {
            // Stays empty when the dish has no active record or the record is not type 2.
            var portionsView = new List<DishSaleOutPortionsView>();
            var saleOutInfo = GetDishSaleOutInfo(dishId);
            if (saleOutInfo != null && saleOutInfo.SaleOutType == 2)
            {
                // Starts from the dish's active unit mappings, so every mapped unit is listed,
                // with Num and AvailableNum 0 where no active per-unit row exists. The
                // dp.status_code test in WHERE drops units whose dish_portions row is missing or
                // inactive.
                string sql = @"SELECT dp.dish_portions_id AS DishPortionsId,dp.dish_portions_name AS DishPortionsName,IFNULL(dsp.num,0) AS Num,IFNULL(dsp.available_num,0) AS AvailableNum 
                            FROM dish_portions_mapping dm
                            LEFT JOIN  dish_sale_out_portions dsp ON dsp.dish_id = dm.dish_id AND dsp.dish_portions_id = dm.dish_portions_id AND dsp.status_code = 1 
                            LEFT JOIN dish_portions dp ON dm.dish_portions_id = dp.dish_portions_id
                            WHERE dm.dish_id =  @dish_id AND dm.status_code = 1 AND dp.status_code = 1 ; ";
                ParameterCollection pc = new ParameterCollection();
                pc.Add("@dish_id", dishId);
                using (var dt = DataManager.IData.ExecuteDataTable(sql, pc))
                {
                    portionsView = dt.ToList<DishSaleOutPortionsView>();
                }
            }
            return portionsView;
        }
        /// <summary>
        /// 保存商品多份数沽清
        /// </summary>
        /// <param name="dishSaleOutInfo"></param>
        /// <param name="listPortions"></param>
        public void SaveDishSaleOutPortions(DishSaleOutInfo dishSaleOutInfo, List<DishSaleOutPortionsInfo> listPortions)
        {
            var condition = new ConditionCollection();
            condition.Add(new Condition("DishId", dishSaleOutInfo.DishId));
            condition.Add(new Condition("StatusCode", 1));
            //查询IDs
            List<DishSaleOutPortionsInfo> listOldPortions = this.GetRepository<DishSaleOutPortionsInfo>().ListModel(condition);
            // The flag is set on the model here and written by the UPDATE below.
            dishSaleOutInfo.IsPortions = 1;
            DateTime dtNow = RMSDateTime.Now;
            listPortions.ForEach(o =>
            {
                o.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                o.CreatedOn = dtNow;
                // A unit that already has an active row reuses that row's id for the REPLACE INTO
                // below. Other units get a new snowflake id unless the caller supplied a positive
                // one.
                var obj = listOldPortions.Find(p => p.DishId == o.DishId && p.DishPortionsId == o.DishPortionsId);
                if (obj != null)
                {
                    o.DishSaleOutPortionsId = obj.DishSaleOutPortionsId;
                }
                if (o.DishSaleOutPortionsId <= 0)
                {
                    o.DishSaleOutPortionsId = SnowFlakeUtil.GetId();
                }
            });
            try
            {
                // The parent update and every per-unit REPLACE are sent as one multi-statement
                // batch sharing one parameter collection.
                StringBuilder sql = new StringBuilder(@"UPDATE dish_sale_out SET sync_status = 0,num=@num,is_portions=@is_portions,portions_mode=@portions_mode,is_weight=@is_weight 
                WHERE  dish_sale_out_id = @dish_sale_out_id;");

                ParameterCollection pc = new ParameterCollection();
                pc.Add("@num", dishSaleOutInfo.Num);
                pc.Add("@is_portions", dishSaleOutInfo.IsPortions);
                pc.Add("@portions_mode", dishSaleOutInfo.PortionsMode);
                pc.Add("@is_weight", dishSaleOutInfo.IsWeight);
                pc.Add("@dish_sale_out_id", dishSaleOutInfo.DishSaleOutId);

                // index keeps each row's parameters distinct: the second unit binds num1,
                // available_num1 and so on.
                int index = 0;
                listPortions.ForEach(p =>
                {
                    // Every written row is set active with sync_status 0. Existing active rows for
                    // units not in listPortions are left as they are.
                    sql.AppendFormat(@"
REPLACE INTO dish_sale_out_portions (
    dish_sale_out_portions_id, dish_id, dish_portions_id, num, available_num, created_by, created_on, status_code, sync_status
) 
VALUES
    (
        @dish_sale_out_portions_id{0}, @dish_id{0},@dish_portions_id{0},@num{0},@available_num{0},@created_by{0},@created_on{0},1,0
    );", index);
                    pc.Add("dish_sale_out_portions_id" + index.ToString(), p.DishSaleOutPortionsId);
                    pc.Add("dish_id" + index.ToString(), p.DishId);
                    pc.Add("dish_portions_id" + index.ToString(), p.DishPortionsId);
                    pc.Add("num" + index.ToString(), p.Num);
                    pc.Add("available_num" + index.ToString(), p.AvailableNum);
                    // created_by and created_on are read again here from the context user and the
                    // clock, not from the values set on the models above.
                    pc.Add("created_by" + index.ToString(), ServiceContext.Current.ContextUser.User.StaffId);
                    pc.Add("created_on" + index.ToString(), RMSDateTime.Now);
                    index++;
                });
                DataManager.IData.ExecuteNonQuery(sql.ToString(), pc);
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown as a BusinessException carrying the original
                // message.
                LogUtil.Error("保存商品多单位沽清信息出现错误", ex);
                throw new BusinessException("操作出现错误，" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 我下单成功后扣减沽清
        /// </summary>
        /// <param name="dic"></param>
        public bool UpdateMineSaleOutNum(Dictionary<long, decimal> dic, Dictionary<long, decimal> dicPortions)
        {
            // An empty dish dictionary returns at once, so dicPortions is not applied in that case
            // either; every path that completes returns true.
            if (dic.Count < 1)
            {
                return true;
            }
            StringBuilder sb = new StringBuilder();
            // Subtraction is clamped at zero in SQL: num 3 minus 5 becomes 0, and num 8 minus 5
            // becomes 3. {0} takes the index, so each record gets its own @num and @id.
            string sql = @"UPDATE dish_sale_out SET num = IF(num - @num{0}>0,num-@num{0},0),modified_on=NOW(),sync_status=0 WHERE dish_sale_out_id = @id{0}; ";
            ParameterCollection pc = new ParameterCollection();
            int index = 0;
            foreach (var t in dic.Keys)
            {
                sb.AppendFormat(sql, index);
                pc.Add("@num" + index.ToString(), dic[t]);
                pc.Add("@id" + index.ToString(), t);
                index++;
            }
            // All dish-level updates run as one batch, and the per-unit batch follows as a
            // separate call.
            DataManager.IData.ExecuteNonQuery(sb.ToString(), pc);
            if (dicPortions != null && dicPortions.Count > 0)
            {
                sb = new StringBuilder();
                pc = new ParameterCollection();
                index = 0;
                // Same clamped subtraction, applied to each unit's available_num.
                sql = @"UPDATE dish_sale_out_portions SET available_num = IF(available_num - @num{0}>0,available_num-@num{0},0),sync_status=0 WHERE dish_sale_out_portions_id = @id{0}; ";
                foreach (var t in dicPortions.Keys)
                {
                    sb.AppendFormat(sql, index);
                    pc.Add("@num" + index.ToString(), dicPortions[t]);
                    pc.Add("@id" + index.ToString(), t);
                    index++;
                }
                DataManager.IData.ExecuteNonQuery(sb.ToString(), pc);
            }
            return true;
        }

        #region 判断是否沽清
        /// <summary>
        /// 判断是否沽清（使用沽清BLC）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private bool CheckIsSaleOut(DishSaleOutModel model, out decimal leftNum)
        {
            leftNum = 0;
            if (model == null)
            {
                return false;
            }

            if (model.SaleOutType == 1)
            {
                return true;
            }

            if (model.SaleOutType == 2)
            {
                // A mode-2 per-unit record with a known unit uses that unit's available count
                // instead of the dish count. A unit absent from PortionsMap, or a null map, counts
                // as 0 and therefore as sold out.
                if (model.IsPortions == 1 && model.PortionsMode == 2 && model.UnitId > 0)
                {
                    //首先根据不足条件可能判断为已沽清
                    leftNum = 0;
                    if (model.PortionsMap != null)
                    {
                        leftNum = model.PortionsMap.Find(x => x.UnitId == model.UnitId)?.AvailableNum ?? 0;
                    }
                    return leftNum <= 0;
                }
                else
                {
                    // Other type-2 records use the dish-level Num, as the DishSaleOutInfo overload
                    // does.
                    leftNum = model.Num;
                    return model.Num <= 0;
                }
            }

            return false;
        }
        public bool CheckIsSaleOut(DishSaleOutModel model)
        {
            decimal leftNum = 0;
            return CheckIsSaleOut(model, out leftNum);
        }
        public bool CheckIsSaleOutLeft(DishSaleOutModel model, decimal orderDishNum)
        {
            // A missing record means the dish is not under sell-out, so any quantity is allowed.
            if (model == null)
            {
                return true;
            }
            decimal leftNum = 0;
            // The boolean is ignored and only leftNum is compared. Type 1 leaves leftNum 0, so it
            // passes only for orderDishNum 0 or less; type 2 with Num 4 allows up to 4.
            CheckIsSaleOut(model, out leftNum);
            return leftNum >= orderDishNum;
        }


        #endregion
        /// <summary>
        /// 增加库存变动同步
        /// </summary>
        public void IntoStockIsSupplyDishNumber()
        {
            try
            {
                List<DishStockSupplyLogInfo> listStockLog = new List<DishStockSupplyLogInfo>();
                // Pulls pending stock-receipt entries through ROMImsProxy; nothing happens when
                // there are none.
                listStockLog = ROMImsProxy.Instance.GetDishStockSupplyList(10);
                if (listStockLog == null || listStockLog.Count == 0)
                {
                    return;
                }
                // These SupplyDishId values identify the fetched entries when UpdateHandleStatus
                // marks them handled.
                List<int> listSerialNo = listStockLog.Select(o=>o.SupplyDishId).ToList();
                LogUtil.Debug(string.Format("获取入库后补充估清商品接口数据{0}条", listStockLog.Count));
                int[] listDishId = listStockLog.Select(a => a.DishId).ToArray();
                // The integer dish ids are joined into both IN lists. The first result table holds
                // active type-2 records and the second holds active per-unit rows.
                string sql = @"SELECT dish_id,is_portions,num FROM dish_sale_out WHERE status_code=1 AND sale_out_type=2 AND dish_id IN (" + String.Join(",", listDishId) + @");
                                 SELECT dish_id,dish_portions_id,num FROM `dish_sale_out_portions` WHERE status_code=1 and dish_id IN (" + String.Join(",", listDishId) + ");";
                DataSet ds = DataManager.IData.ExecuteDataSet(sql);
                // With no matching type-2 record, every fetched entry is still marked handled and
                // nothing is written.
                if (ds.Tables[0].Rows.Count <= 0)
                {
                    ROMImsProxy.Instance.UpdateHandleStatus(listSerialNo, 10);
                    return;
                }
                var listDishSaleOut = ds.Tables[0].AsEnumerable().Select(dr => new { DishId = dr["dish_id"].ToInt(), IsPortions = dr["is_portions"].ToInt(), Num = dr["num"].ToDecimal() }).ToList();
                var listDishSaleOutPortions = ds.Tables[1].AsEnumerable().Select(dr => new { DishId = dr["dish_id"].ToInt(), PortionsId = dr["dish_portions_id"].ToInt(), Num = dr["num"].ToDecimal() }).ToList();
                try
                {
                    DataManager.BeginTransaction();
                    StringBuilder sbSql = new StringBuilder();
                    ParameterCollection pc = new ParameterCollection();
                    int index = 0;
                    string strLog = "";
                    using (List<DishStockSupplyLogInfo>.Enumerator enumerator = listStockLog.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var model = enumerator.Current;
                            var dishSaleOut = listDishSaleOut.Find(a => a.DishId == model.DishId);
                            // Entries for dishes without an active type-2 record are skipped, but
                            // they are still marked handled below.
                            if (dishSaleOut!=null&&dishSaleOut.DishId>0)
                            {
                                decimal num = model.DishNum;
                                // When the record uses per-unit ratios and the entry's unit has a
                                // row, the received quantity is scaled: 2 of a unit with Num 12
                                // adds 24. Without a matching unit, the raw quantity is used.
                                if (dishSaleOut.IsPortions == 1)
                                {
                                    var unit = listDishSaleOutPortions.Find(a => a.DishId == model.DishId && a.PortionsId == model.DishUnitId);
                                    num = unit == null ? num : unit.Num * num;
                                }
                                strLog += $"入库沽清ID：{dishSaleOut.DishId},入库沽清数量{num}," +
                                    $"有无设置沽清比例{dishSaleOut.IsPortions == 1}----------";
                                // @num{index} feeds both the increment and the supply-log row, so
                                // the log records the converted quantity. This UPDATE leaves
                                // sync_status unchanged.
                                sbSql.Append($"UPDATE `dish_sale_out` SET num = num + @num{index} WHERE dish_id = @sale_out_dish_id{index} AND status_code=1;");
                                sbSql.Append($"insert into `dish_stock_supply_log` (`bill_no`,`org_id`,`dish_id`,`unit_id`,`dish_num`,`created_by`,`created_on`,`status_code`) values(@bill_no{index},@org_id{index},@dish_id{index},@unit_id{index},@num{index},@created_by{index},@created_on{index},1);");
                                pc.Add("@num" + index.ToString(), num);
                                pc.Add("@sale_out_dish_id" + index.ToString(), dishSaleOut.DishId);
                                pc.Add("@bill_no" + index.ToString(), model.SerialNo);
                                pc.Add("@org_id" + index.ToString(), model.OrgId);
                                pc.Add("@dish_id" + index.ToString(), model.DishId);
                                pc.Add("@unit_id" + index.ToString(), model.DishUnitId);
                                pc.Add("@created_by" + index.ToString(), ShopConfig.Instance.ShopOrg);
                                pc.Add("@created_on" + index.ToString(), DateTime.Now);
                                index++;
                            }
                        }
                    }
                    // Nothing is executed when no entry matched, but the entries are still marked
                    // handled.
                    if (sbSql.Length > 0)
                        DataManager.IData.ExecuteNonQuery(sbSql.ToString(), pc);
                    LogUtil.Debug(strLog);
                    ROMImsProxy.Instance.UpdateHandleStatus(listSerialNo, 10);
                    DataManager.CommitTransaction();
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed here and in the outer catch, so callers
                    // never see an exception from this work.
                    DataManager.RollbackTransaction();
                    LogUtil.Error("入库后补充估清商品报错：", ex);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("入库后补充估清商品报错：", ex);
            }
        }

    }
}
