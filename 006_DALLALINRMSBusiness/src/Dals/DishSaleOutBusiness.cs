/*
 * Reads active sale-out records (those with StatusCode 1) from PosDishSaleOutInfo through the base
 * class's QueryAsync. It narrows them by ItemType or by lists of dish or request ids. Most methods
 * copy each record into a SaleOutVModel with ObjectCopyUtil, while GetDishOrCookingSaleOutInfoList
 * returns the records as stored. A client passed to the constructor goes to SetDbClient before any
 * query is issued.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Common;
using SqlSugar;
using SqlSugar.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Dals
{
    public class DishSaleOutBusiness : BaseBusiness
    {
        public DishSaleOutBusiness()
        {

        }

        public DishSaleOutBusiness(SqlSugarClient db)
        {
            // Hands the caller's client to the base class during construction, before any method
            // here can query.
            SetDbClient(db);
        }

        /// <summary>
        /// 获取菜品或烹饪方式的停售记录
        /// </summary>
        /// <param name="dishIds"></param>
        /// <returns></returns>
        public async Task<List<SaleOutVModel>> GetDishOrCookingSaleOutList(List<long> dishIds)
        {
            // A null or empty id list gives an empty result without a database query.
            if (dishIds.IsNullOrEmpty())
            {
                return new List<SaleOutVModel>();
            }
            // SqlSugar turns dishIds.Contains into an IN condition on DishId, so only active
            // records for the listed dishes come back, each then copied into a new SaleOutVModel.
            return (await QueryAsync<PosDishSaleOutInfo>(t => t.StatusCode == 1 && dishIds.Contains(t.DishId)))
                .Select(x => ObjectCopyUtil.CopyFrom<PosDishSaleOutInfo, SaleOutVModel>(x)).ToList();
        }

        /// <summary>
        /// 获取菜品或烹饪方式的停售记录
        /// </summary>
        /// <param name="dishIds"></param>
        /// <returns></returns>
        public async Task<List<PosDishSaleOutInfo>> GetDishOrCookingSaleOutInfoList(List<long> dishIds)
        {
            if (dishIds.IsNullOrEmpty())
            {
                return new List<PosDishSaleOutInfo>();
            }
            // Uses the same filter as GetDishOrCookingSaleOutList, but returns the entities
            // without mapping them.
            return await QueryAsync<PosDishSaleOutInfo>(t => t.StatusCode == 1 && dishIds.Contains(t.DishId));
        }

        /// <summary>
        /// 获取菜品的停售记录
        /// </summary>
        /// <returns></returns>
        public async Task<List<SaleOutVModel>> GetDishSaleOutList()
        {
            // ItemType 1 selects dish records, as the summary says; GetAllSaleOutList keeps only
            // the StatusCode condition.
            return (await QueryAsync<PosDishSaleOutInfo>(t => t.StatusCode == 1 && t.ItemType == 1))
                .Select(x => ObjectCopyUtil.CopyFrom<PosDishSaleOutInfo, SaleOutVModel>(x)).ToList();
        }

        /// <summary>
        /// 获取所有的停售记录
        /// </summary>
        public async Task<List<SaleOutVModel>> GetAllSaleOutList()
        {
            return (await QueryAsync<PosDishSaleOutInfo>(t => t.StatusCode == 1))
                .Select(x => ObjectCopyUtil.CopyFrom<PosDishSaleOutInfo, SaleOutVModel>(x)).ToList();
        }

        /// <summary>
        /// 获取配料的停售记录
        /// </summary>
        public async Task<List<SaleOutVModel>> GetFeedingSaleOutList()
        {
            return (await QueryAsync<PosDishSaleOutInfo>(t => t.StatusCode == 1 && t.ItemType == 2))
                .Select(x => ObjectCopyUtil.CopyFrom<PosDishSaleOutInfo, SaleOutVModel>(x)).ToList();
        }

        /// <summary>
        /// 获取要求的停售记录
        /// </summary>
        public async Task<List<SaleOutVModel>> GetRequestSaleOutList()
        {
            return (await QueryAsync<PosDishSaleOutInfo>(t => t.StatusCode == 1 && t.ItemType == 3))
                .Select(x => ObjectCopyUtil.CopyFrom<PosDishSaleOutInfo, SaleOutVModel>(x)).ToList();
        }

        public async Task<List<SaleOutVModel>> GetRequestSaleOutList(List<long> requestIds)
        {
            // Adds a RequestId match to the ItemType 3 filter, so only the active records for the
            // listed requests are returned.
            return (await QueryAsync<PosDishSaleOutInfo>(t => t.StatusCode == 1 && t.ItemType == 3 && requestIds.Contains(t.RequestId)))
                .Select(x => ObjectCopyUtil.CopyFrom<PosDishSaleOutInfo, SaleOutVModel>(x)).ToList();
        }
    }
}
