/*
 * Writes batches of Meituan settlement records through the repository that BaseBiz supplies,
 * behind one lazily created shared instance. Nothing here reads or updates settlements.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using static DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 美团结算 -业务逻辑层
    /// </summary>
    public class MeituanSettlementBiz : BaseBiz
    {
        #region 单例相关

        /// <summary>
        /// 单例静态常量
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 单例的静态字段
        /// </summary>
        private static MeituanSettlementBiz _instance;

        /// <summary>
        /// 单例属性
        /// </summary>
        public static MeituanSettlementBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The second null check inside the lock stops two threads that both saw null
                    // from each building their own instance.
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new MeituanSettlementBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 单例构造函数   
        /// </summary>
        private MeituanSettlementBiz()
        {
        }

        #endregion

        /// <summary>
        /// Inserts each record in list order with its own Create call and no surrounding
        /// transaction, so records written before a failing one stay written.
        /// </summary>
        public void Create(System.Collections.Generic.List<MeituanSettlementInfo> infos)
        {
            foreach (var info in infos)
            {
                // A record whose insert throws is skipped and the loop moves on to the next one;
                // the caller gets no sign of which records were stored.
                try
                {
                    GetRepository<MeituanSettlementInfo>().Create(info);
                }
                catch
                {
                }
            }
        }
    }
}
