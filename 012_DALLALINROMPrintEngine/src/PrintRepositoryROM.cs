/*
 * Reads and updates print-layout settings in the RZB database: custom print items and their detail
 * rows, bill areas, the item dictionary for each bill type, and the sort positions of items within
 * a format. The SQL-based queries build their text step by step. Each optional filter adds its
 * clause and its parameter together, and the resulting DataTable rows are mapped into view models.
 * Other lookups go through the ORM repository with ConditionCollection filters. The sort helpers
 * can be combined: GetPrintFormatDetailSortIndex computes the next position in an area, and the
 * two UPDATE methods shift item_sort values by a given amount. Outside callers reach everything
 * through the shared Instance, because the constructor is private.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.PrintModel.ROM;
using PrtBillType = DALLALIN.RMS.PrintModel.ROM.PrtBillType;

namespace DALLALIN.ROM.PrintEngine
{

    /// <summary>
    /// Uses GetRepository, called through this, for the ORM-based lookups below.
    /// </summary>
    public class PrintRepositoryROM : BaseBiz
    {
        private PrintRepositoryROM() { }
        /// <summary>
        /// Created eagerly when the type is initialized, so Instance normally returns this object
        /// directly.
        /// </summary>
        private static PrintRepositoryROM _printStance = new PrintRepositoryROM();
        public static PrintRepositoryROM Instance
        {
            get
            {
                // Builds a new instance only if the field is null.
                if (_printStance == null)
                {
                    _printStance = new PrintRepositoryROM();
                }
                return _printStance;
            }
        }

        /// <summary>
        /// 查找自定义项目
        /// </summary>
        public List<PrtCustomItemViewModel> FindCustomPrintItem(int billType, string billArea, string name)
        {
            // Items are joined to areas on both area number and bill type, so an item pairs only
            // with an area of its own bill type. Only rows flagged is_custom_item = 1 are
            // returned.
            StringBuilder strSql = new StringBuilder("SELECT item_name, bill_type_no, custom_join_type, custom_memo, area_name, bi_print_bill_area.print_bill_area_no,print_format_item_id, default_title, default_sort");
            strSql.Append(" FROM bi_print_format_item, bi_print_bill_area");
            strSql.Append(" WHERE is_custom_item = 1 AND bi_print_format_item.bill_area_no = bi_print_bill_area.print_bill_area_no");
            strSql.Append(" AND bi_print_format_item.bill_type_no = bi_print_bill_area.print_bill_type_no");

            ParameterCollection pms = new ParameterCollection();
            // -1 means no bill-type filter. Any other value, including 0, is applied.
            if (billType != -1)
            {
                pms.Add("?billType", billType);
                strSql.Append(" AND bill_type_no = ?billType");
            }

            // A null or empty billArea skips the area filter. Otherwise area_name must match
            // exactly.
            if (!string.IsNullOrEmpty(billArea))
            {
                pms.Add("?billArea", billArea);
                strSql.Append(" AND area_name = ?billArea");
            }

            if (!string.IsNullOrEmpty(name))
            {
                // Wraps the name in % so LIKE does a substring match. For example, name "tax"
                // matches "Service tax total". Wildcard characters inside name are passed through
                // unchanged.
                pms.Add("?name", "%" + name + "%");
                strSql.Append(" AND item_name LIKE ?name");
            }


            strSql.Append(" ORDER BY item_name");
            DataTable dt = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(strSql.ToString(), pms, false);

            List<PrtCustomItemViewModel> model = new List<PrtCustomItemViewModel>();
            // A null table yields an empty list rather than null.
            if (dt != null)
            {
                foreach (DataRow item in dt.Rows)
                {
                    // bill_type_no and custom_join_type are cast straight to enums, so a stored
                    // number with no named member still becomes that numeric enum value.
                    // BillAreaNo falls back to 0 through ToInt(0).
                    model.Add(new PrtCustomItemViewModel
                    {
                        ID = item["print_format_item_id"].ToInt(),
                        Title = item["default_title"].ToString(),
                        Name = item["item_name"].ToString(),
                        BillType = (PrtBillType)item["bill_type_no"].ToInt(),
                        BillAreaName = item["area_name"].ToString(),
                        BillAreaNo = item["print_bill_area_no"].ToInt(0),
                        Type = (CustomJoinType)item["custom_join_type"].ToInt(),
                        Description = item["custom_memo"].ToString(),
                        Sort = item["default_sort"].ToInt()
                    });
                }
            }
            return model;
        }

        /// <summary>
        /// 根据自定义项目加载detail
        /// </summary>
        public List<PrtCustomItemDetailViewModel> FindCustomPrintItemDetail(int itemId, string customName, int billType)
        {
            // Joins each detail row to its owning item, which supplies the title and the name
            // filter. It also joins, through custom_item_id, to the item that the detail
            // references, whose data_type becomes DataType. The same table appears twice for this,
            // under the aliases item and selectedItem.
            StringBuilder strSql = new StringBuilder("SELECT detail.details_id, detail.item_name, item.default_title, prefix, suffix, group_sort, replace_text, is_replace,");
            strSql.Append(" data_format, font_size, font_color , operators, auto_text, selectedItem.data_type, custom_item_id");
            strSql.Append(" FROM bi_print_format_item_custom_details detail, bi_print_format_item item, bi_print_format_item selectedItem");
            strSql.Append(" WHERE detail.print_format_item_id = item.print_format_item_id and detail.custom_item_id = selectedItem.print_format_item_id");

            ParameterCollection pms = new ParameterCollection();
            // Unlike the other filters, itemId is tested with > 0, so both 0 and negative values
            // mean no item filter.
            if (itemId > 0)
            {
                pms.Add("?print_format_item_id", itemId);
                strSql.Append(" AND detail.print_format_item_id = ?print_format_item_id");
            }

            // Matches the owning item's name exactly, not with LIKE.
            if (!string.IsNullOrEmpty(customName))
            {
                pms.Add("?itemName", customName);
                strSql.Append(" AND item.item_name = ?itemName");
            }

            // -1 disables this filter. The bill type is checked on the owning item, not on the
            // referenced one.
            if (billType != -1)
            {
                pms.Add("?billType", billType);
                strSql.Append(" AND item.bill_type_no = ?billType");
            }
            strSql.Append(" ORDER BY group_sort");

            DataTable dt = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(strSql.ToString(), pms, false);
            List<PrtCustomItemDetailViewModel> model = new List<PrtCustomItemDetailViewModel>();
            if (dt != null)
            {
                foreach (DataRow item in dt.Rows)
                {
                    // Convert.ToChar throws on a DBNull operators value or on a string that is not
                    // exactly one character long. CanReplace is true for any nonzero is_replace.
                    model.Add(new PrtCustomItemDetailViewModel
                    {
                        ID = item["details_id"].ToInt(0),
                        Title = item["default_title"].ToString(),
                        Name = item["item_name"].ToString(),
                        ItemID = item["custom_item_id"].ToInt(0),
                        Prefix = item["prefix"].ToString(),
                        Suffix = item["suffix"].ToString(),
                        CanReplace = item["is_replace"].ToInt() == 0 ? false : true,
                        ReplaceText = item["replace_text"].ToString(),
                        Display = item["data_format"].ToString(),
                        Operators = Convert.ToChar(item["operators"]),
                        DataType = (DataFormatType)item["data_type"].ToInt(),
                        Sort = item["group_sort"].ToInt(),
                        CustomText = item["auto_text"].ToString()
                    });
                }
            }
            return model;
        }

        /// <summary>
        /// 查找报表打印的分区域
        /// </summary>
        public Dictionary<string, string> FindBillArea(PrtBillType billType)
        {
            // Returns a map from area number (as a string key) to area name.
            StringBuilder strSql = new StringBuilder("SELECT area_name, print_bill_area_no FROM bi_print_bill_area");
            ParameterCollection pms = new ParameterCollection();
            // Here 0, not -1, disables the bill-type filter and returns the areas of every bill
            // type.
            if (billType != 0)
            {
                pms.Add("?billType", (int)billType);
                strSql.Append(" WHERE print_bill_type_no = ?billType");
            }
            strSql.Append(" ORDER BY sort");
            DataTable dt = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(strSql.ToString(), pms, false);
            var dic = new Dictionary<string, string>();
            foreach (DataRow row in dt.Rows)
            {
                // Dictionary.Add throws ArgumentException if the same print_bill_area_no appears
                // twice in the result.
                dic.Add(row["print_bill_area_no"].ToString(), row["area_name"].ToString());
            }
            return dic;
        }


        /// <summary>
        /// 打印元素的数据字典
        /// </summary>
        public List<PrtItemViewModel> FindPrintItem(int billType, string billArea)
        {
            List<PrtItemViewModel> list = new List<PrtItemViewModel>();

            // Lists every item, custom or not. Unlike FindCustomPrintItem, there is no
            // is_custom_item filter.
            StringBuilder strSql = new StringBuilder("SELECT item_name, print_format_item_id, data_type, default_font_color, default_font_size, is_custom_item");
            strSql.Append(" FROM bi_print_format_item, bi_print_bill_area");
            // Without a bill-type filter, the join uses the area number only. If area numbers
            // repeat across bill types, an item can then appear once for each matching area.
            strSql.Append(" WHERE bi_print_format_item.bill_area_no = bi_print_bill_area.print_bill_area_no");

            ParameterCollection pms = new ParameterCollection();
            if (billType != -1)
            {
                pms.Add("?billType", billType);
                // Applies the bill type to both tables so that the item side and the area side
                // agree.
                strSql.Append(" AND bi_print_format_item.bill_type_no = ?billType AND bi_print_bill_area.print_bill_type_no =  ?billType");
            }

            if (!string.IsNullOrEmpty(billArea))
            {
                pms.Add("?billArea", billArea);
                strSql.Append(" AND bi_print_bill_area.area_name = ?billArea");
            }

            strSql.Append(" ORDER BY default_sort");

            DataTable dt = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(strSql.ToString(), pms, false);
            if (dt != null)
            {
                foreach (DataRow item in dt.Rows)
                {
                    list.Add(new PrtItemViewModel
                    {
                        ID = item["print_format_item_id"].ToInt(0),
                        Name = item["item_name"].ToString(),
                        DataType = (DataFormatType)item["data_type"].ToInt(),
                        FontSize = item["default_font_size"].ToDecimal(),
                        FontColor = (PrtFontColor)item["default_font_color"].ToInt(),
                        IsCustom = item["is_custom_item"].ToBool(),
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// Returns a sort number of at least 10000. With no items, or with a maximum DefaultSort
        /// below 10000 (for example 9999), the result is 10000. Otherwise it is the maximum plus 1,
        /// so a maximum of 10042 gives 10043.
        /// </summary>
        public int GetNewSortNo()
        {
            int newSort = 1;
            // Loads every item row and finds the maximum in memory.
            var list = this.GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).ListModel();
            if (list != null && list.Count > 0)
            {
                newSort = list.Max(x => x.DefaultSort);
            }
            return newSort < 10000 ? 10000 : newSort + 1;
        }

        /// <summary>
        /// 判断自定义项目是否已被使用
        /// </summary>
        public bool HasCustomPrintItemUsed(string name, int billType)
        {
            // Treats the name as used when some detail row, in any format of that bill type,
            // carries it as item_name. The method returns true whenever the scalar result is
            // non-null.
            ParameterCollection pms = new ParameterCollection();
            pms.Add("?customName", name);
            pms.Add("?billType", billType);
            StringBuilder strSql = new StringBuilder("SELECT d.item_name");
            strSql.Append(" FROM bi_print_format_master m INNER JOIN bi_print_format_detail d ON m.print_format_master_id = d.print_format_master_id ");
            strSql.Append(" WHERE m.bill_type_no = ?billType AND d.item_name = ?customName ");
            object obj = DbUtil.DataManagers.RZB.IData.ExecuteScalar(strSql.ToString(), pms);
            if (obj != null) return true;
            return false;
        }

        /// <summary>
        /// 是否有重名的自定义
        /// </summary>
        public bool HasCustomNameUsed(string name, int billType)
        {
            // Compares against every item with that name and bill type, not only custom items. A
            // name shared with a built-in item therefore also counts as used.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("Item_Name", name));
            conditions.Add(new Condition("Bill_Type_No", billType));
            var list = this.GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).ListModel(conditions);
            return list != null && list.Count > 0;
        }

        public List<PrintFormatItemModel> FindPrintFormatItemInfoListByIsCustomItem(List<int> itemIdList)
        {
            // Passes the ids to the IN condition as one comma-joined string, so [3, 7, 12] becomes
            // "3,7,12". Ids that are not flagged as custom are dropped by the is_custom_item
            // condition.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("is_custom_item", 1));
            conditions.Add(new Condition("print_format_item_id",
                      string.Join(",", itemIdList.Select(o => o.ToString())),
                      OperationType.In));
            return this.GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).ListModel(conditions);
        }

        /// <summary>
        /// Works in two steps. It first narrows the given ids to custom items, then fetches every
        /// custom-details row whose Print_Format_Item_Id is among them. For example, ids [3, 7]
        /// where only 7 is custom yield the details of item 7 only.
        /// </summary>
        public List<PrintFormatItemCustomDetailsModel> FindPrintFormatItemCustomDetailsInfoListByIsCustomItem(List<int> itemIdList)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("Is_Custom_Item", 1));
            conditions.Add(new Condition("Print_Format_Item_Id",
                         string.Join(",", itemIdList.Select(o => o.ToString())),
                         OperationType.In));
            var piModels = this.GetRepository<PrintFormatItemModel>(DbUtil.DataManagers.RZB).ListModel(conditions);
            // The surviving ids are turned into strings and joined for the second IN condition.
            List<string> piIdList = piModels.Select(x => x.PrintFormatItemId.ToString()).ToList();

            ConditionCollection conditions2 = new ConditionCollection();
            conditions2.Add(new Condition("Print_Format_Item_Id",
                                      string.Join(",", piIdList),
                                      OperationType.In));
            return this.GetRepository<PrintFormatItemCustomDetailsModel>(DbUtil.DataManagers.RZB).ListModel(conditions2);
        }

        /// <summary>
        /// Returns the item ids of a format's detail rows that point to custom items. There is one
        /// entry per detail row, so an item used twice appears twice.
        /// </summary>
        public List<int> FindCustomDetail(int masterId)
        {
            List<int> list = new List<int>();
            // The WHERE test on i.is_custom_item drops detail rows that have no matching item, so
            // this LEFT JOIN acts as an inner join.
            string sql = @"SELECT d.print_format_item_id FROM bi_print_format_detail d
                        LEFT JOIN bi_print_format_item i
                        ON d.print_format_item_id=i.print_format_item_id
                        WHERE d.print_format_master_id=?formatMasterId AND i.is_custom_item=1";
            ParameterCollection arr = new ParameterCollection();
            arr.Add("?formatMasterId", masterId);
            DataTable dt = DbUtil.DataManagers.RZB.IData.ExecuteDataTable(sql, arr, false);
            foreach (DataRow item in dt.Rows)
            {
                list.Add(TryConvertUtil.ToInt(item["print_format_item_id"]));
            }
            return list;
        }

        /// <summary>
        /// Finds the position just after the last detail in the area whose Default_Sort is at or
        /// below defaultSort. The result is 1 plus the largest ItemSort among those rows, or 1 if
        /// there are none. For example, matching ItemSorts 2, 5 and 4 give 6.
        /// </summary>
        public int GetPrintFormatDetailSortIndex(int masterId, int defaultSort, int areaNo)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("Print_Format_Master_Id", masterId, OperationType.Equal));
            conditions.Add(new Condition("Default_Sort", defaultSort, OperationType.LessThanOrEqual));
            conditions.Add(new Condition("Bill_Area_No", areaNo, OperationType.Equal));
            var list = this.GetRepository<PrintFormatDetailModel>(DbUtil.DataManagers.RZB).ListModel(conditions);
            int sort = 1;
            if (list != null && list.Count > 0)
            {
                sort += list.Max(x => x.ItemSort);
            }
            return sort;
        }

        /// <summary>
        /// Shifts every detail in the same format and area whose item_sort is at or after itemSort
        /// by addIndex. For example, itemSort 6 with addIndex 2 moves sorts 6 and 7 to 8 and 9,
        /// opening a gap at 6 and 7. A negative addIndex moves rows down instead.
        /// </summary>
        public int UpdatePrintFormatDetailAddSortIndex(int masterId, int itemSort, int areaNo, int addIndex)
        {
            string strSql = string.Empty;
            strSql += @"UPDATE bi_print_format_detail SET item_sort = item_sort + ?addIndex ";
            strSql += "    WHERE  print_format_master_id = ?print_format_master_id and item_sort >= ?item_sort and bill_area_no = ?bill_area_no ";
            ParameterCollection parameters = new ParameterCollection();
            parameters.Add("?print_format_master_id", masterId);
            parameters.Add("?item_sort", itemSort);
            parameters.Add("?bill_area_no", areaNo);
            parameters.Add("?addIndex", addIndex);
            // Returns the affected row count, or 0 if the result does not convert to an int.
            return DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(strSql, parameters).ToInt(0);
        }

        /// <summary>
        /// Moves only the rows whose item_sort equals itemSort exactly, by count, and returns true
        /// when at least one row changed. Later rows are not shifted, so a moved row can land on an
        /// item_sort that another row already holds.
        /// </summary>
        public bool UpPrtFormatDetailCount(int masterId, int areaNo, int itemSort, int count)
        {
            string strSql = string.Empty;
            strSql += @"UPDATE bi_print_format_detail SET item_sort = item_sort + ?count ";
            strSql += "    WHERE  print_format_master_id = ?print_format_master_id and item_sort = ?item_sort and bill_area_no = ?bill_area_no ";
            ParameterCollection parameters = new ParameterCollection();
            parameters.Add("?print_format_master_id", masterId);
            parameters.Add("?item_sort", itemSort);
            parameters.Add("?bill_area_no", areaNo);
            parameters.Add("?count", count);
            int result = DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(strSql, parameters).ToInt(0);
            return result > 0;
        }
    }
}
