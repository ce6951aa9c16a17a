/*
 * Exposes member lookup, card-number format schemes, card reader choices and masked card-number
 * display through a lazily created singleton, mostly by forwarding to the MemberBiz and
 * ROMMemberProxy singletons. The list lookups turn a null result from the lower layer into an
 * empty list, so callers can iterate without null checks. Reader data comes from two sources:
 * FindReaderMachine builds a fixed list in code, while GetReadCardSetting reads the configured
 * readers from DeviceConfig.Default. GetMaskCardNumber calls GetReadCardSetting, so it throws the
 * same MessageException when no reader is marked as default.
 */
using Garlavex.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.Member;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 会员服务
    /// </summary>
    public class MemberService : BaseService
    {
        #region 实例对象
        private static MemberService _instance;
        private static object _syncObject = new object();
        /// <summary>
        /// 实例对象
        /// </summary>
        public static MemberService Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // so later calls cost only a null test.
                if (_instance == null)
                {
                    lock (_syncObject)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited, which would otherwise produce a
                        // second instance.
                        if (_instance == null)
                        {
                            _instance = new MemberService();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion
        #region 查询会员信息
        /// <summary>
        /// 查询会员信息
        /// </summary>
        /// <param name="query">账号、卡号、手机、姓名的模糊查询</param>
        /// <param name="allCardStatus">查询全部卡状态的会员</param>
        public List<MemberCardViewModel> FindMemberCardModel(string query, bool allCardStatus = false)
        {
            // The business layer may return null, which is handled below instead of being passed
            // to the caller.
            List<MemberCardViewModel> list = MemberBiz.Instance.FindMemberCardModel(query, allCardStatus);
            if (list != null)
            {
                // Keeps only rows that have both a positive member type id and a positive member
                // id, dropping entries that lack either.
                list = list.FindAll(o => o.MemberTypeId > 0 && o.MemberId > 0);
                return list;
            }
            else
            {
                return new List<MemberCardViewModel>();
            }
        }
        #endregion
        #region 查询会员信息
        /// <summary>
        /// 查询会员信息
        /// </summary>
        /// <param name="query">账号、卡号、手机、姓名的精确查询</param>
        /// <param name="allCardStatus">查询全部卡状态的会员</param>
        public List<MemberCardViewModel> ExactFindMember(string query, bool allCardStatus = false)
        {
            var list = ROMMemberProxy.Instance.ExactFindMember(query, allCardStatus, 10);
            // A null from the proxy becomes an empty list, matching FindMemberCardModel.
            if (list == null)
            {
                return new List<MemberCardViewModel>();
            }
            return list;
        }
        #endregion

        #region 查询会员信息--在店会员查询
        /// <summary>
        /// 查询会员信息
        /// </summary>
        /// <param name="query">账号、卡号、手机、姓名的精确查询</param>
        /// <param name="allCardStatus">查询全部卡状态的会员</param>
        public List<MemberCardViewModel> ExactFindMemberForCrossMer(string query, bool allCardStatus = false)
        {
            var list = ROMMemberProxy.Instance.ExactFindMemberForCrossMer(query, allCardStatus, 10);
            // Same null-to-empty rule as ExactFindMember; only the proxy call differs.
            if (list == null)
            {
                return new List<MemberCardViewModel>();
            }
            return list;
        }
        #endregion

        #region 获取会员模式设置信息
        /// <summary>
        /// 获取会员模式设置信息
        /// </summary>
        public MemberSettingDTO GetMemberSetting()
        {
            // These settings are fixed in code and not read from any store, so every call returns
            // the same values in a new object.
            return new MemberSettingDTO
            {
                IsRechargeAutoPrint = true,
                IsMemberPwdCheck = true,
                IsNotImmediateConsumption = true,
                IsStaffSelected = false,
                MemberPayNoDiscount = false
            };
        }
        #endregion
        #region 发现读卡器
        /// <summary>
        /// 发现读卡器
        /// </summary>
        public List<ReadCardSettingDTO> FindReaderMachine()
        {
            // Builds a fixed set of four readers, all using manual card reading, as a new list on
            // each call.
            List<ReadCardSettingDTO> list = new List<ReadCardSettingDTO>();
            ReadCardSettingDTO item = new ReadCardSettingDTO();
            item.ReaderName = "明华澳汉RF-EYE-U010";
            item.ReaderType = "RF-EYE-U010";
            item.ReadCardType = ReadCardType.Manual;
            list.Add(item);

            item = new ReadCardSettingDTO();
            item.ReaderName = "明泰URF-R330";
            item.ReaderType = "URF-R330";
            item.ReadCardType = ReadCardType.Manual;
            list.Add(item);

            item = new ReadCardSettingDTO();
            item.ReaderName = "明泰URD-R310";
            item.ReaderType = "URD-R310";
            item.ReadCardType = ReadCardType.Manual;
            list.Add(item);

            item = new ReadCardSettingDTO();
            item.ReaderName = "明泰MRF-35";
            item.ReaderType = "MRF-35";
            item.ReadCardType = ReadCardType.Manual;
            list.Add(item);
           
            // Sorted by display name so the order shown to the user does not depend on the order
            // in which the entries were added.
            return list.OrderBy(d => d.ReaderName).ToList();
        }
        #endregion
        #region 根据会员卡ID获取会员基本信息
        /// <summary>
        /// 根据会员卡ID获取会员基本信息
        /// </summary>
        public MemberCardViewModel GetMemberInfoByCardId(int cardId)
        {
            return ROMMemberProxy.Instance.GetMemberInfoByCardId(cardId, false);
        }
        #endregion
        #region 获取结帐账单发票额度
        public string GetBillInvoiceQuata(long ConsumptionId, int CardId)
        {
            return ROMMemberProxy.Instance.GetBillInvoiceQuata(ConsumptionId, CardId);
        }
        #endregion 

        #region 得到当前会员卡掩码方案
        /// <summary>
        /// 得到当前会员卡掩码方案
        /// </summary>
        public MemberFormatDTO GetCurrentMemeberFormatMaster()
        {
            return MemberBiz.Instance.GetCurrentMemeberFormatMaster();
        }
        /// <summary>
        /// 获取会员卡号格式设置方案
        /// </summary>
        public List<MemberFormatMasterInfo> GetMemberFormatMasterList()
        {
            return MemberBiz.Instance.GetMemberFormatMasterList();
        }
        /// <summary>
        /// 获取会员卡号格式设置方案详情
        /// </summary>
        public List<MemberFormatDetailInfo> GetMemberFormatDetailList()
        {
            return MemberBiz.Instance.GetMemberFormatDetailList();
        }
        /// <summary>
        /// 更新会员卡号格式设置方案详情
        /// </summary>
        /// <param name="memberFormatMasterId">方案Id</param>
        /// <param name="list">详情</param>
        public void UpdateMemberFormatDetail(int memberFormatMasterId, List<MemberFormatDetailInfo> list)
        {
            MemberBiz.Instance.UpdateMemberFormatDetail(memberFormatMasterId, list);
        }
        /// <summary>
        /// 重置会员卡号格式设置为默认
        /// </summary>
        public void ResetMemberFormatMaster(int memberFormatMasterId)
        {
            MemberBiz.Instance.ResetMemberFormatMaster(memberFormatMasterId);
        }
        #endregion

        #region 读卡设备

        /// <summary>
        /// 获取默认读卡设备
        /// </summary>
        /// <returns></returns>
        public ReadCardSettingDTO GetReadCardSetting()
        {
            // Find returns the first reader flagged as default, so if several are flagged, only
            // the earliest in the configured list is used.
            var setting = DeviceConfig.Default.ReaderMachineInfos.Find(d => d.IsDefaultSelected);
            if (setting == null)
            {
                // Callers such as GetMaskCardNumber get this exception instead of a null setting.
                throw new MessageException("未找到默认读卡器！");
            }
            return setting;
        }
        #endregion

        #region 显示掩码
        /// <summary>
        /// 根据掩码方案转换成会员卡显示卡面掩码号
        /// 掩码方案为1的时候读取原卡面号，为0的时候不显示。
        /// </summary>
        /// <param name="cardNum"></param>
        /// <returns></returns>
        public string GetMaskCardNumber(string cardNum)
        {
            string result = cardNum;
            var setting = GetReadCardSetting();
            // The mask string holds several masks separated by '|', each a run of characters the
            // same length as the card number it applies to.
            string masks = setting.MagcardMask;
            if (!string.IsNullOrWhiteSpace(masks))
            {
                foreach (string item in masks.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Only the first mask whose length equals the card number length is applied;
                    // if none matches, the card number is returned unchanged.
                    if (result.Length == item.Length)
                    {
                        string tempMask = string.Empty;
                        for (int i = 0; i < item.Length; i++)
                        {
                            // A '1' keeps the digit at that position and any other character drops
                            // it, e.g. mask "110011" on "123456" gives "1256".
                            if (item.ElementAt(i) == '1')
                            {
                                tempMask += result.ElementAt(i).ToString();
                            }
                        }
                        result = tempMask;
                        // Stops after the first matching mask so a later mask of the same length
                        // is never applied.
                        break;
                    }
                }
            }
            // A mask with no '1' yields an empty string, so the full card number is shown instead
            // of nothing.
            if (string.IsNullOrWhiteSpace(result))
            {
                result = cardNum;
            }
            return result;
        }
        #endregion
    }
}
