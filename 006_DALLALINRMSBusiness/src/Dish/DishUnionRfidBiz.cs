/*
 * Maintains the links between a dish in a given portion unit and RFID tag numbers in
 * dish_rfid_mapping, each with a count (num). Reading joins active links to their dish, type and
 * portion rows. Adding hard-deletes any row that already holds the given tags and then inserts
 * them for the new dish. Removing only sets status_code to 0, and the count update can target one
 * tag or every tag of a dish and unit. All methods run SQL directly through DataManager.IData and
 * share no state.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business.Dish
{
    /// <summary>
    /// 商品与智能盘匹配
    /// </summary>
    public class DishUnionRfidBiz : BaseBiz
    {
        private readonly static object obj = new object();
        private static DishUnionRfidBiz _instance;
        /// <summary>
        /// Double-checked locking gives one shared instance; the class declares no constructor, so
        /// the implicit public one still lets callers create separate instances.
        /// </summary>
        public static DishUnionRfidBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DishUnionRfidBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 获取商品_智能盘 列表
        /// </summary>
        /// <param name="isFullData">是否获取完整数据</param>
        /// <returns></returns>
        public List<DishRfidMappingModel> FindDishRfidMappingList(bool isFullData = false)
        {
            var mappingdish = new List<DishRfidMappingModel>();
            try
            {
                // Inner joins drop any link whose dish, type or portion row is missing;
                // status_code=1 is required of the link, dish and portion, but not of dish_type.
                var sqlDetail = @"
                SELECT d.dish_id,d.dish_name,t.dish_type_id,t.dish_type_name,p.dish_portions_id
                ,p.dish_portions_name,r.rfid_no,r.num 
                FROM dish_rfid_mapping r
                INNER JOIN dish d ON r.dish_id=d.dish_id
                INNER JOIN dish_type t ON t.dish_type_id = d.dish_type_id
                INNER JOIN `dish_portions` p ON r.dish_unit_id=p.dish_portions_id
                WHERE r.status_code=1 AND d.status_code=1 AND p.status_code=1
                ";
                // The row indexes below follow the SELECT column order: 0 dish_id, 1 dish_name, 2
                // dish_type_id, 3 dish_type_name, 4 dish_portions_id, 5 dish_portions_name, 6
                // rfid_no, 7 num.
                var mappingDt = DataManager.IData.ExecuteDataTable(sqlDetail);
                foreach (System.Data.DataRow row in mappingDt.Rows)
                {
                    string dishName = row[1].ToString();
                    mappingdish.Add(new DishRfidMappingModel
                    {
                        DishId = int.Parse(row[0].ToString()),
                        DishName = isFullData ? dishName + "(" + row[5].ToString() + ")" : string.Empty,
                        DishTypeId = int.Parse(row[2].ToString()),
                        DishTypeName = isFullData ? row[3].ToString() : string.Empty,
                        DishUnitId = int.Parse(row[4].ToString()),
                        DishUnitName = isFullData ? row[5].ToString() : string.Empty,
                        RfidNo = row[6].ToString(),
                        Num = TryConvertUtil.ToDecimal(row[7], 1)
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an int.Parse on a bad value, is only logged, so the
                // caller gets the rows built before the failure, possibly none, and no exception.
                LogUtil.Error("获取智能盘商品关联表失败", ex);
            }
            return mappingdish;

        }


        /// <summary>
        /// 新增　商品_rfid 关系并返回对于数量
        /// </summary>
        /// <param name="dishId"></param>
        /// <param name="unitId"></param>
        /// <param name="tags"></param>
        /// <returns></returns>
        public int AddDishRfidMapping(int dishId, int unitId, List<string> tags)
        {
            // A null tags list fails here with a NullReferenceException, before the business check
            // can run.
            if (dishId == 0 || unitId == 0 || tags.Count == 0)
            {
                throw new BusinessException("请选择商品并放入新的标签！");
            }

            var pc = new ParameterCollection();
            for (int i = 0; i < tags.Count; i++)
            {
                // Each tag gets its own parameter, @rfid_no0, @rfid_no1 and so on, matching the
                // index used in the statements built below.
                pc.Add("@rfid_no" + i, tags[i]);
            }
            var sql = new StringBuilder();
            // The delete matches on tag alone, whatever the dish or status, so a tag moved to
            // another dish leaves its old row; with tags ["A","B"] this gives DELETE ... IN
            // (@rfid_no0,@rfid_no1); followed by two inserts.
            sql.Append("DELETE FROM dish_rfid_mapping WHERE rfid_no IN (" +
                string.Join(",", tags.Select((t, i) => "@rfid_no" + i)) + ");");
            for (int i = 0; i < tags.Count; i++)
            {
                sql.Append(String.Format("insert into dish_rfid_mapping (dish_id,dish_unit_id,rfid_no) " +
                    "values({0},{1},@rfid_no{2});", dishId, unitId, i));
            }
            // The delete and all inserts go in one batch through a single ExecuteNonQuery call.
            DataManager.IData.ExecuteNonQuery(sql.ToString(), pc);
            // The count covers every active link for this dish and unit, including ones added
            // earlier, not just this call's tags; a tag listed twice is inserted twice and counted
            // twice.
            var searchSql = new StringBuilder(string.Format(
                "select count(1) from dish_rfid_mapping where dish_id={0} and dish_unit_id={1} and status_code=1;",
                dishId,
                unitId
                ));
            return TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(searchSql.ToString()));
        }

        /// <summary>
        /// 删除商品与RFID 映射 如果没传标签就删除该单品下的所以标签
        /// </summary>
        /// <param name="dishRfid"></param>
        /// <returns></returns>
        public bool DeleteDishRfidMapping(DishRfidMappingModel dishRfid, string tag = null)
        {
            // A null tag means every tag of the dish and unit; an empty string is rejected rather
            // than treated as "all".
            if (dishRfid == null || (tag != null && tag.Length == 0))
            {
                throw new BusinessException("请选择要删除的商品或标签！");
            }
            // Soft delete: rows stay in the table with status_code 0, so FindDishRfidMappingList
            // no longer returns them.
            string sql = String.Format("update dish_rfid_mapping set status_code=0 where dish_id={0} and dish_unit_id={1}", dishRfid.DishId, dishRfid.DishUnitId);
            ParameterCollection pc = new ParameterCollection();
            if (tag != null)
            {
                sql = sql + " and rfid_no =@rfid_no";
                pc.Add("@rfid_no", tag);
            }
            // True when the reported affected row count is positive.
            return DataManager.IData.ExecuteNonQuery(sql, pc) > 0;
        }


        /// <summary>
        /// 修改或批量商品与标签关系数量 如果没传标签就修改该单品下的所以标签数量
        /// </summary>
        /// <param name="dishRfid"></param>
        /// <param name="num">要修改的数量</param>
        public void UpdateDishRfidMappingNum(DishRfidMappingModel dishRfid, decimal num)
        {
            if (dishRfid == null)
            {
                throw new BusinessException("请选择要更新数量的商品或标签！");
            }
            // The count must be positive; zero and negative values are both rejected.
            if (num <= 0)
            {
                throw new BusinessException("标签数量不能为0！");
            }
            string sql = String.Format("update dish_rfid_mapping set num={0} where dish_id={1} and dish_unit_id={2}", num, dishRfid.DishId, dishRfid.DishUnitId);
            ParameterCollection pc = new ParameterCollection();
            // With no RfidNo the update hits every row of the dish and unit, including those
            // already soft-deleted, since status_code is not checked.
            if (!string.IsNullOrEmpty(dishRfid.RfidNo))
            {
                sql = sql + " and rfid_no =@rfid_no";
                pc.Add("@rfid_no", dishRfid.RfidNo);
            }
            DataManager.IData.ExecuteNonQuery(sql, pc);

        }
    }
}
