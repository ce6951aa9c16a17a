/*
 * Records, for each takeout type, which caller-supplied flag is bound and whether it is selected,
 * in mt_takeout_pos_binder rows keyed by flag and type. SetToCurrentBinder inserts or updates the
 * row for one flag and type inside a transaction. The per-platform getters fix a type code and
 * fetch the one row for a flag, while GetTakeoutBinderBySignFlag returns that flag's rows across
 * all types.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public class MtTakeoutPosBinderBiz : BaseBiz
    {
        /// <summary>
        /// Shared instance, built on the first read of Instance; the private constructor leaves
        /// Instance as the only way to obtain one.
        /// </summary>
        private static MtTakeoutPosBinderBiz _instance = null;

        private static readonly object obj = new object();

        public static MtTakeoutPosBinderBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        // Checked again inside the lock because two threads can both pass the
                        // outer check; only the first one creates the instance.
                        if (_instance == null)
                        {
                            _instance = new MtTakeoutPosBinderBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private MtTakeoutPosBinderBiz()
        {
        }
        /// <summary>
        /// 设置外卖唯一标识
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="selected"></param>
        /// <param name="takeoutType"></param>
        public void SetToCurrentBinder(string flag, bool selected, int takeoutType)
        {
            // A blank or whitespace flag is rejected before any database work, and this exception
            // does reach the caller.
            if (string.IsNullOrWhiteSpace(flag))
            {
                throw new Evt.Framework.Common.MessageException("唯一标识不能为空");
            }
            try
            {
                // The clearing update and the row write share one transaction, so a failure in
                // either leaves the earlier selections as they were.
                DataManager.BeginTransaction();

                var conditions = new ConditionCollection();
                conditions.Add(new Condition("single_flag", flag));
                conditions.Add(new Condition("takeout_type", takeoutType));
                // Finds the existing row for this flag and type; null means a new row is needed.
                var model = this.GetRepository<MtTakeoutPosBinderInfo>().GetModel(conditions);
                // Selecting first clears is_selected on every row of this takeout type, including
                // this one when it exists, so at most one till per platform stays selected once
                // this row is written.
                if (selected)
                {
                    var sql = $"UPDATE mt_takeout_pos_binder SET is_selected=0 WHERE takeout_type={takeoutType}";
                    DataManager.IData.ExecuteNonQuery(sql);
                }
                // A new row is inserted with the given selection.
                if (model == null)
                {
                    model = new MtTakeoutPosBinderInfo
                    {
                        CreatedOn = DateTime.Now,
                        IsSelected = selected ? 1 : 0,
                        LastAccessTime = DateTime.Now,
                        Mac = string.Empty,
                        SingleFlag = flag,
                        TakeoutPosBinderId = 0,
                        TakeoutType = takeoutType,
                    };
                    this.GetRepository<MtTakeoutPosBinderInfo>().Create(model);
                }
                else
                {
                    model.IsSelected = selected ? 1 : 0;
                    // Only IsSelected is written, so the other columns of an existing row keep
                    // their stored values.
                    this.GetRepository<MtTakeoutPosBinderInfo>().Update(model, "IsSelected");
                }
                DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // After validation, any failure is rolled back and logged but not rethrown, so the
                // caller returns normally.
                DataManager.RollbackTransaction();
                LogUtil.Error("设置外卖唯一标识错误", ex);
            }
        }
        /// <summary>
        /// 美团
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public MtTakeoutPosBinderInfo GetMTBySignFlag(string flag)
        {
            // Each getter passes its own fixed code to GetBySignFlag, the same takeout_type column
            // that SetToCurrentBinder writes.
            return GetBySignFlag(flag, 1);
        }
        /// <summary>
        /// 饿了么
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public MtTakeoutPosBinderInfo GetElmBySignFlag(string flag)
        {
            return GetBySignFlag(flag, 2);
        }
        /// <summary>
        /// 抖音
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public MtTakeoutPosBinderInfo GetDyBySignFlag(string flag)
        {
            return GetBySignFlag(flag, 5);
        }
        /// <summary>
        /// 京东
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public MtTakeoutPosBinderInfo GetJdBySignFlag(string flag)
        {
            return GetBySignFlag(flag, 6);
        }
        /// <summary>
        /// 点我吃
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public MtTakeoutPosBinderInfo GetCdBySignFlag(string flag)
        {
            return GetBySignFlag(flag, 3);
        }

        /// <summary>
        /// 微商城
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public MtTakeoutPosBinderInfo GetWeMallBySignFlag(string flag)
        {
            return GetBySignFlag(flag, 4);
        }
        /// <summary>
        /// Both flag and type must match; yields null when no row does.
        /// </summary>
        private MtTakeoutPosBinderInfo GetBySignFlag(string flag, int takeoutType)
        {
            var conditions = new ConditionCollection();
            conditions.Add(new Condition("single_flag", flag));
            conditions.Add(new Condition("takeout_type", takeoutType));
            return this.GetRepository<MtTakeoutPosBinderInfo>().GetModel(conditions);
        }
        /// <summary>
        /// 获取唯一标识记录
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public List<MtTakeoutPosBinderInfo> GetTakeoutBinderBySignFlag(string flag)
        {
            var conditions = new ConditionCollection();
            conditions.Add(new Condition("single_flag", flag));
            // Returns every row with this flag, whatever its takeout type.
            return this .GetRepository<MtTakeoutPosBinderInfo>().ListModel(conditions);
        }
    }
}
