/*
 * Keeps a list of deleted rows: each entry pairs a deleted primary key with the ReceiveTableName
 * that GetRepository reports for the model type, and is stored through the repository for
 * SyncUploadDataDeleteInfo. One shared instance, reached through Instance, serves all callers.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.DataSync
{
    /// <summary>
    /// 待上传数据记录删除Biz
    /// </summary>
    public class SyncUploadDataDeleteBiz : BaseBiz
    {
        #region 单例
        public const string DishDealCacheTableName = "sync_upload_data_delete";

        private static object obj = new object();
        private static SyncUploadDataDeleteBiz _instance;
        /// <summary>
        /// Double-checked locking: the null test outside the lock skips locking once the instance
        /// exists, and the second test inside the lock keeps two threads that both saw null from
        /// each creating one.
        /// </summary>
        public static SyncUploadDataDeleteBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new SyncUploadDataDeleteBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// Being private, the constructor leaves Instance as the only way to get an object.
        /// </summary>
        private SyncUploadDataDeleteBiz()
        {

        }
        #endregion

        /// <summary>
        /// 添加要删除的记录
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="primaryId"></param>
        public void Add<T>(int primaryId) where T : Model, new()
        {
            var repositorySyncUploadDataDelete = GetRepository<SyncUploadDataDeleteInfo>();
            // Writes one row per call; T picks the table name, so the id must be a key of the
            // table behind T's repository.
            repositorySyncUploadDataDelete.Create(new SyncUploadDataDeleteInfo
            {
                DeleteItemId = primaryId,
                TableName = GetRepository<T>().ReceiveTableName
            });
        }

        /// <summary>
        /// 添加要删除的记录
        /// </summary>
        public void AddList<T>(List<int> listPrimaryId) where T : Model, new()
        {
            List<SyncUploadDataDeleteInfo> listInfo = new List<SyncUploadDataDeleteInfo>();
            // Each id becomes one entry with T's table name, looked up again for every id; an
            // empty list still reaches Create, just with no entries.
            listPrimaryId.ForEach(t =>
            {
                listInfo.Add(new SyncUploadDataDeleteInfo()
                {
                    DeleteItemId = t,
                    TableName = GetRepository<T>().ReceiveTableName
                });
            });

            var repositorySyncUploadDataDelete = GetRepository<SyncUploadDataDeleteInfo>();
            // Unlike Add, all entries go to the repository in one Create call rather than one call
            // per id.
            repositorySyncUploadDataDelete.Create(listInfo, true);
        }
    }
}
