/*
 * Singleton business object that turns an already loaded DataTable of per-dish count settings into
 * a list of PrintDishCountTemporaryInfo models. It does this through the shared repository and
 * runs no query of its own.
 */
using System.Data;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business
{
    public class PrintDishCountTemporaryBiz : BaseBiz
    {

        #region 单例
        private static readonly object obj = new object();

        private static PrintDishCountTemporaryBiz _instance;
        public static PrintDishCountTemporaryBiz Instance
        {
            get
            {
                // The outer check avoids locking after creation, and the inner check keeps threads
                // queued on obj from building a second instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new PrintDishCountTemporaryBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        private PrintDishCountTemporaryBiz()
        {
        }
        #region  获取菜品每份数量配置
        public List<PrintDishCountTemporaryInfo> GetPrintDishCountTemporarysByDataTable(DataTable dt)
        {
            // All row-to-model mapping is done by the repository's ListModel, so the table's
            // columns must match what that model expects.
            return GetRepository<PrintDishCountTemporaryInfo>(null).ListModel(dt);
        }
        #endregion
    }
}
