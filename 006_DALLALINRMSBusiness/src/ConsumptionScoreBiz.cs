/*
 * Stores member score records for a consumption and hands them out in batches for syncing. Create
 * turns the upload view model into JSON, passes it through SecurityUtil.DesEncrypt with
 * memberScoreSalt, and saves the result as ScoreData. FindNeedSyncData returns rows whose
 * sync_status is still 0, and UpdateSyncStatus sets sync_status to 127 so a row leaves later
 * batches. DecodeScoreData undoes Create's two steps with the same key.
 */
using System.Collections.Generic;

using DALLALIN.RMS.Business.Infrastructure;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Business
{
    public class ConsumptionScoreBiz : BaseBiz
    {
        /// <summary>
        /// Key shared by DesEncrypt in Create and DesDecrypt in DecodeScoreData; both must see the
        /// same value for stored ScoreData to decode.
        /// </summary>
        static string memberScoreSalt = "CHANGEME";

        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static readonly object obj = new object();

        private static ConsumptionScoreBiz _instance;

        public static ConsumptionScoreBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConsumptionScoreBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private ConsumptionScoreBiz()
        {

        }

        /// <summary>
        /// 新增记录
        /// </summary>
        /// <param name="memberScoreInfo"></param>
        /// <param name="scoreViewModel"></param>
        /// <returns></returns>
        public int Create(ConsumptionScoreInfo memberScoreInfo, UploadMemberScoreViewModel scoreViewModel)
        {
            // The whole view model is serialized with Newtonsoft.Json's default settings before it
            // is encrypted.
            var scoreDateStr = JsonConvert.SerializeObject(scoreViewModel);

            scoreDateStr = SecurityUtil.DesEncrypt(memberScoreSalt, scoreDateStr);

            // Overwrites any ScoreData already on the record passed in.
            memberScoreInfo.ScoreData = scoreDateStr;

            return GetRepository<ConsumptionScoreInfo>().Create(memberScoreInfo);
        }

        /// <summary>
        /// 同步成功修改标记
        /// </summary>
        /// <param name="memberScoreInfo"></param>
        /// <returns></returns>
        public int UpdateSyncStatus(ConsumptionScoreInfo memberScoreInfo)
        {
            // Only the sync_status column is written. Because FindNeedSyncData selects
            // sync_status=0, a row set to 127 is not returned again.
            memberScoreInfo.SyncStatus = 127;
            return GetRepository<ConsumptionScoreInfo>().Update(memberScoreInfo, "sync_status");
        }

        /// <summary>
        /// 查询待同步数据
        /// </summary>
        /// <param name="limit"></param>
        /// <returns></returns>
        public List<ConsumptionScoreInfo> FindNeedSyncData(int limit)
        {
            // Takes at most limit unsynced rows in ascending id order. Rows created up to 30
            // seconds past the current RMSDateTime are included.
            var sql = $"SELECT * FROM consumption_score WHERE sync_status=0 AND created_on<='{RMSDateTime.Now.AddSeconds(30)}' ORDER BY consumption_score_id ASC LIMIT {limit}";
            return GetRepository<ConsumptionScoreInfo>().ListModelBySql(sql);
        }
        /// <summary>
        /// 解密scoreData数据
        /// </summary>
        /// <param name="scoreData"></param>
        /// <returns></returns>
        public static UploadMemberScoreViewModel DecodeScoreData(string scoreData)
        {
            // Static, so callers can decode without the singleton. The text is decrypted first and
            // then parsed as JSON, the reverse of Create.
            return JsonConvert.DeserializeObject<UploadMemberScoreViewModel>(SecurityUtil.DesDecrypt(memberScoreSalt, scoreData));
        }

    }
}
