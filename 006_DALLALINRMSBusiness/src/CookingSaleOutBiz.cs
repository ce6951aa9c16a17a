/*
 * Maintains the cooking_sale_out table of dishes marked as sold out. AddSaleOut deletes any rows
 * for the cooking id and then inserts one new row, so re-marking a dish replaces its previous
 * entry. RemoveSaleout deletes by cooking id, and the two finders return every row or just the
 * cooking ids.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public class CookingSaleOutBiz : BaseBiz
    {
        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static readonly object obj = new object();

        private static CookingSaleOutBiz _instance;

        public static CookingSaleOutBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new CookingSaleOutBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        CookingSaleOutBiz()
        {
        }

        /// <summary>
        /// 新增销售一空
        /// </summary>
        /// <param name="cookingId"></param>
        /// <returns></returns>
        public CookingSaleOutInfo AddSaleOut(int cookingId)
        {
            // Removing old rows first leaves a single row for this cooking id after the insert
            // below.
            DataManager.IData.ExecuteNonQuery($"DELETE FROM cooking_sale_out WHERE cooking_id={cookingId}");

            // The new row always has Num 1 and SaleOutType 1, an id from SnowFlakeUtil and the
            // current RMSDateTime.
            CookingSaleOutInfo info = new CookingSaleOutInfo
            {
                CookingSaleOutId = SnowFlakeUtil.GetId(),
                CookingId = cookingId,
                CreatedOn = RMSDateTime.Now,
                Num = 1,
                SaleOutType = 1
            };
            GetRepository<CookingSaleOutInfo>().Create(info);
            // Returns the in-memory object built above, which already holds the generated id.
            return info;
        }

        /// <summary>
        /// 移除销售一空
        /// </summary>
        /// <param name="cookingId"></param>
        public void RemoveSaleout(int cookingId)
        {
            // Deleting a cooking id that has no rows does nothing.
            DataManager.IData.ExecuteNonQuery($"DELETE FROM cooking_sale_out WHERE cooking_id={cookingId}");
        }

        public List<CookingSaleOutInfo> FindAll()
        {
            return GetRepository<CookingSaleOutInfo>().ListModel();
        }

        /// <summary>
        /// 获取售罄的品项ID
        /// </summary>
        /// <returns></returns>
        public List<int> FindAllSaleoutCookingIds()
        {
            string sql = $@"SELECT cooking_id FROM cooking_sale_out";
            // Reads the first column of each row and converts it with TryConvertUtil.ToInt.
            return DataManager.IData.ExecuteDataTable(sql, false).AsEnumerable().Select(dr => TryConvertUtil.ToInt(dr[0])).ToList();
        }
    }
}
