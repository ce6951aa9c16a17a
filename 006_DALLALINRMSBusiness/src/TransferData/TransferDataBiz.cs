/*
 * Keeps the settings and task records for moving data out. The configuration is read as the first
 * row of its table. Each transfer task goes through two flags: tasks with is_transferred = 0 are
 * waiting to be transferred, and tasks with is_transferred = 1 and is_deleted = 0 have been
 * transferred but not yet deleted. Callers create tasks, select them through the two queries, and
 * move them on by updating the flags with UpdateTransferDataTask. All access goes through a lazily
 * created instance guarded by a double-checked lock.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace DALLALIN.RMS.Business.TransferData
{
    public class TransferDataBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static TransferDataBiz _instance = null;
        private string _tableName = string.Empty;
        public static TransferDataBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new TransferDataBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        public TransferDataConfigInfo GetConfig()
        {
            var list = GetRepository<TransferDataConfigInfo>().ListModel();
            // Returns null when no config row exists; if there are several, only the first in list
            // order is used.
            return list.FirstOrDefault();
        }

        public void DeleteConfig()
        {
            GetRepository<TransferDataConfigInfo>().Delete();
        }

        public void CreateConfig(TransferDataConfigInfo config)
        {
            GetRepository<TransferDataConfigInfo>().Create(config);
        }

        public void CreateTransferDataTask(TransferDataTaskInfo info)
        {
            GetRepository<TransferDataTaskInfo>().Create(info);
        }

        public void UpdateTransferDataTask(TransferDataTaskInfo info, string fileds)
        {
            // The fileds string is passed straight to the repository's Update together with the
            // task.
            GetRepository<TransferDataTaskInfo>().Update(info, fileds);
        }

        public List<TransferDataTaskInfo> GetNeedTransferDataTask()
        {
            // Selects every task that has not been transferred, whatever its is_deleted value.
            return GetRepository<TransferDataTaskInfo>().ListModelBySql("SELECT * FROM transfer_data_task WHERE is_transferred = 0");
        }

        public List<TransferDataTaskInfo> GetNeedDeleteTransferDataTask()
        {
            // Selects the second stage: tasks already transferred whose is_deleted flag is still
            // 0.
            return GetRepository<TransferDataTaskInfo>().ListModelBySql("SELECT * FROM transfer_data_task WHERE is_deleted = 0 AND is_transferred =1");
        }
    }
}
