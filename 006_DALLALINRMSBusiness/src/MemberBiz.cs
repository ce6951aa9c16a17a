/*
 * Provides member operations for the point of sale, such as card lookups through ROMMemberProxy, a
 * local database cache of card data stored as JSON, and upkeep of member card format masters and
 * details through repositories. The class is a lazily created singleton. The format-changing
 * methods run inside a TransactionScope, log any exception and rethrow it as a BusinessException.
 * TryGetFormCacheFirst joins the cache and the proxy: a cached card is returned unless it is
 * missing or expired, in which case the proxy is asked.
 */
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.Member;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Transactions;
using System.Windows.Forms;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 会员业务类
    /// </summary>
    public class MemberBiz : BaseBiz
    {

        #region 参照现有写法进行单例整合
        /// <summary>
        /// 通用的安全锁
        /// </summary>
        private static readonly object obj = new object();

        private static MemberBiz _instance = null;

        public static MemberBiz Instance
        {
            get
            {

                // Double-checked locking: the lock is taken only while no instance exists, and the
                // second check stops two threads that both passed the first check from each
                // creating one.
                if (_instance == null)
                {
                    lock (MemberBiz.obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new MemberBiz();
                        }
                    };
                }
                return _instance;
            }
        }

        private MemberBiz()
        {

        }
        #endregion

        /// <summary>
        /// 根据会员卡号获取会员列表
        /// </summary>
        /// <param name="num"></param>
        /// <param name="allCardStatus">是否取所有卡状态，默认是否</param>
        /// <returns></returns>
        public List<MemberCardViewModel> FindMemberCardModel(string num, bool allCardStatus = false)
        {
            return ROMMemberProxy.Instance.FindMembers(num, allCardStatus, 10);
        }

        /// <summary>
        /// 获取当前门店的会员格式
        /// </summary>
        /// <returns>磁道,会员卡格式</returns>
        public MemberFormatDTO GetCurrentMemeberFormatMaster()
        {
            // Takes the master matching status_code 1 and IsEnabled 1. If there is none, null is
            // returned and no details are read.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("IsEnabled", 1));
            var mater = base.GetRepository<MemberFormatMasterInfo>().GetModel(conditions);

            if (mater == null)
            {
                return null;
            }

            conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("MemberFormatMasterId", mater.MemberFormatMasterId));
            // Details are restricted to the found master and ordered by SortIndex ascending before
            // being combined into the DTO.
            var details = base.GetRepository<MemberFormatDetailInfo>().ListModel(conditions, null, new OrderBy { FieldName = "SortIndex", SortType = SortTypeEnum.Asc });

            return new MemberFormatDTO(mater, details);
        }

        /// <summary>
        /// 获取门店所有的会员格式
        /// </summary>
        /// <returns>会员卡格式</returns>
        public List<MemberFormatMasterInfo> GetMemberFormatMasterList()
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            return base.GetRepository<MemberFormatMasterInfo>().ListModel();
        }

        /// <summary>
        /// 获取门店所有的会员格式
        /// </summary>
        /// <returns></returns>
        public List<MemberFormatDetailInfo> GetMemberFormatDetailList()
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            // Details of every master come back in one list ordered by sort_index; callers filter
            // by MemberFormatMasterId themselves.
            return base.GetRepository<MemberFormatDetailInfo>().ListModel(null, null, new OrderBy { FieldName = "sort_index", SortType = SortTypeEnum.Asc });
        }

        /// <summary>
        /// 重置格式为默认的
        /// </summary>
        public void ResetMemberFormatMaster(int memberFormatMasterId)
        {
            try
            {
                List<MemberFormatMasterInfo> masterList = GetMemberFormatMasterList();
                using (TransactionScope ts = new TransactionScope())
                {
                    foreach (MemberFormatMasterInfo currentMaster in masterList)
                    {
                        var modelToBeChecked = masterList.Find(l => l.MemberFormatMasterId == memberFormatMasterId);
                        if (modelToBeChecked != null)
                        {
                            // The default is the system master (IsSystem 1) of the same FormatType
                            // as the target. If none exists, defaultModel is null, the next lookup
                            // throws, and the catch turns that into a BusinessException with the
                            // transaction rolled back.
                            var defaultModel = GetMemberFormatMasterList().Find(g => g.FormatType == modelToBeChecked.FormatType && g.IsSystem == 1);
                            var detailstList = GetMemberFormatDetailList();
                            //获得现在的detail      
                            var currentDetailList = detailstList.FindAll(l => l.MemberFormatMasterId == modelToBeChecked.MemberFormatMasterId);
                            //获得默认的detail
                            var defaultDetailList = detailstList.FindAll(l => l.MemberFormatMasterId == defaultModel.MemberFormatMasterId);

                            // The default details are turned into copies for the target: their ids
                            // are cleared and their master id is set to the target, so Create
                            // writes them under the target master.
                            defaultDetailList.ForEach(f =>
                            {
                                f.MemberFormatDetailId = 0;
                                f.MemberFormatMasterId = modelToBeChecked.MemberFormatMasterId;
                            });

                            // The target's existing details are deleted one row at a time by id
                            // before the copies are inserted.
                            currentDetailList.ForEach(f =>
                            {
                                var cond = new ConditionCollection();
                                cond.Add(new Condition("member_format_details_id", f.MemberFormatDetailId));
                                base.GetRepository<MemberFormatDetailInfo>().Delete(cond);
                            });

                            base.GetRepository<MemberFormatDetailInfo>().Create(defaultDetailList, true);
                            
                        }
                    }
                    // Complete is reached only when no step threw. Otherwise the scope is disposed
                    // without completing and the deletes and inserts are rolled back.
                    ts.Complete();
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.ToString());
                // The full exception text goes only to the log; the caller receives a
                // BusinessException carrying just the message.
                throw new BusinessException(ex.Message);
            }
        }


        /// <summary>
        /// 修改会员格式
        /// </summary>
        /// <param name="memberFormatMasterId"></param>
        public void UpdateMemberFormatDetail(int memberFormatMasterId, List<MemberFormatDetailInfo> list)
        {
            // Loaded outside the try, so a failure here reaches the caller as the raw exception
            // rather than a BusinessException.
            List<MemberFormatMasterInfo> masterList = GetMemberFormatMasterList();
            try
            {
                using (TransactionScope ts = new TransactionScope())
                {
                    // With a nonzero id that names a non-system master, the first non-system
                    // master of a different FormatType is disabled and the target is enabled. Both
                    // are stamped with the current staff and time. If no such other master exists,
                    // no master changes. The detail list is updated in every case.
                    if (memberFormatMasterId != 0)
                    {
                        var modelToBeChecked = masterList.Find(l => l.MemberFormatMasterId == memberFormatMasterId && l.IsSystem != 1);
                        if (modelToBeChecked != null)
                        { 
                            var currentMaster = masterList.Find(l => l.FormatType != modelToBeChecked.FormatType&& l.IsSystem != 1);
                            if (currentMaster != null)
                            {
                                currentMaster.IsEnabled = 0;
                                currentMaster.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
                                currentMaster.ModifiedOn = RMSDateTime.Now;
                                currentMaster.StatusCode = 1;
                                modelToBeChecked.IsEnabled = 1;
                                modelToBeChecked.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
                                modelToBeChecked.ModifiedOn = RMSDateTime.Now;
                                modelToBeChecked.StatusCode = 1;
                                base.GetRepository<MemberFormatMasterInfo>().Update(currentMaster);
                                base.GetRepository<MemberFormatMasterInfo>().Update(modelToBeChecked);

                            }
                        }
                    }
                    base.GetRepository<MemberFormatDetailInfo>().Update(list);
                    ts.Complete();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.ToString());
                throw new BusinessException(ex.Message);
            }
        }

        /// <summary>
        /// 根据标识取会员卡信息
        /// </summary>
        /// <param name="memberCode">会员卡号，支持磁道</param>
        /// <param name="allCardStatus">是否所有卡状态</param>
        /// <returns></returns>
        public MemberCardViewModel GetCardModel(string memberCode, bool allCardStatus = false)
        {
            // Asks the proxy for matches and returns the first one, or null when the result is
            // null or empty.
            List<MemberCardViewModel> list = ROMMemberProxy.Instance.FindMembers(memberCode, allCardStatus, 1);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }

            return null;
        }

        /// <summary>
        /// 根据会员卡ID获得 会员信息
        /// </summary>
        /// <param name="memberCardId"></param>
        /// <returns></returns>
        public MemberCardViewModel GetMemberCardByCardId(int memberCardId)
        {
            return ROMMemberProxy.Instance.GetMemberInfoByCardId(memberCardId, false);
        }

        /// <summary>
        /// 把会员卡数据写到本地缓存
        /// </summary>
        /// <param name="model"></param>
        public void WriteMemberCardToDbCache(MemberCardViewModel model)
        {
            // A null model is ignored. REPLACE INTO overwrites any existing row that conflicts on
            // a unique key instead of failing. The whole model is stored as JSON together with its
            // card id and MC.
            if (model != null)
            {
                string sql = "REPLACE INTO `member_data_cache`(member_card_id,merchant_code,member_data) VALUES(@card_id,@mc,@cardData);";
                var paraCol = new ParameterCollection();
                paraCol.Add("@card_id", model.MemberCardId);
                paraCol.Add("@mc", model.MC);
                paraCol.Add("@cardData", JsonConvert.SerializeObject(model));
                DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteNonQuery(sql, paraCol);
            }
        }

        /// <summary>
        /// 把会员卡数据写到本地缓存
        /// </summary>
        /// <param name="models"></param>
        public void WriteMemberCardToDbCache(List<MemberCardViewModel> models)
        {
            if (models != null)
            {
                // A null list is ignored, and each null entry is skipped by the single-card
                // overload.
                models.ForEach(o =>
                {
                    WriteMemberCardToDbCache(o);
                });
            }
        }

        /// <summary>
        /// 从缓存获取会员卡资料
        /// </summary>
        /// <param name="memberCardId"></param>
        /// <returns></returns>
        public MemberCardViewModel GetMemberCardFormDbCache(int memberCardId, string merchantCode = "")
        {
            // An id of 0 returns null without a query; other values, including negatives, are
            // queried.
            if (memberCardId == 0)
            {
                return null;
            }
            string sql = "SELECT member_data FROM member_data_cache WHERE member_card_id=@card_id AND merchant_code=@mc AND time_stamp>=@ts";
            var paraCol = new ParameterCollection();
            paraCol.Add("@card_id", memberCardId);
            // A null merchant code is sent as an empty string so the parameter always carries a
            // value.
            paraCol.Add("@mc", merchantCode ?? "");
            // Only rows stamped within the last day count. For example, a query at noon ignores
            // rows stamped before noon of the previous day, so stale entries read as misses.
            paraCol.Add("@ts", RMSDateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            string memberCardData = TryConvertUtil.ToString(DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteScalar(sql, paraCol));
            if (string.IsNullOrWhiteSpace(memberCardData))
            {
                return null;
            }
            // Stored JSON that fails to deserialize is logged and treated as a cache miss.
            try
            {
                return SerializerUtil.DeserializeWithJSON<MemberCardViewModel>(memberCardData);
            }
            catch (Exception ex)
            {
                LogUtil.Error("从缓存中获取会员卡数据错误", ex);
            }
            return null;
        }


        /// <summary>
        /// 先从本地查会员卡资料，再从POS服务获取
        /// </summary>
        /// <param name="memberCardId"></param>
        /// <param name="merchantCode">门店编码</param>
        /// <returns></returns>
        public MemberCardViewModel TryGetFormCacheFirst(int memberCardId, string merchantCode = "", bool allCardStatus = false)
        {
            // Non-positive ids return null without touching the cache or the proxy.
            if (memberCardId <= 0)
            {
                return null;
            }
            MemberCardViewModel model = GetMemberCardFormDbCache(memberCardId);
            // The fallback given for ExpiredDate is far in the future, so a card is refetched when
            // it is missing from the cache or its expiry is before today.
            if (model == null || ConvertUtil.ToDateTime(model.ExpiredDate, new DateTime(9998, 12, 31)) < DateTime.Now.Date)
            {
                // A blank merchant code uses the ordinary lookup with allCardStatus. Otherwise the
                // cross-merchant lookup is used, which is not given allCardStatus. The fetched
                // card is returned without being written to the cache here.
                if (string.IsNullOrWhiteSpace(merchantCode))
                {
                    model = ROMMemberProxy.Instance.GetMemberInfoByCardId(memberCardId, allCardStatus);
                }
                else
                {
                    model = ROMMemberProxy.Instance.GetMemberInfoByCardIdForCrossMer(memberCardId, merchantCode);
                }
            }            
            return model;
        }

        /// <summary>
        /// 设置会员卡限额
        /// </summary>
        /// <param name="card"></param>
        public void SetLimitCardMoney(MemberCardViewModel card)
        {
            
        }
    }
}
