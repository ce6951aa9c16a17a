/*
 * Assembles one view model for each open ticket-out row in DataCache, together with that row's
 * detail and takeout rows matched by TicketOutId, each copied into model types. It fills two
 * display strings, the linked table names and the ticket types with their print counts, joined by
 * "、".
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 单据
    /// </summary>
    public  class TicketOutVModelCache: BaseDefaultTableCache<TicketOutVModel>
    {


        /// <summary>
        /// 从数据库获取数据
        /// </summary>
        /// <returns></returns>
        protected override List<TicketOutVModel> QueryFromDb()
        {
            // With no ticket rows at all, null is returned instead of an empty list.
            if (DataCache.Instance.TicketOuts.IsNullOrEmpty())
            {
                return null;
            }
            var allTables = DataCache.Instance.Tables;
            // Missing detail or takeout collections are treated as empty, so the per-ticket
            // filters still run.
            var allDetailList = DataCache.Instance.TicketOutDetails ?? new List<BiTicketOutDetailInfo>();
            var allTakeoutList = DataCache.Instance.TicketOutTakeoutDetails ?? new List<BiTicketOutDetailTakeoutInfo>();
            var res = DataCache.Instance.TicketOuts.Where(a => a.StatusCode == (int)TicketOutStatus.Open)
                .Select(x =>
                {
                    var temp = new TicketOutVModel()
                    {
                        TicketOut = ObjectCopyUtil.CopyFrom<BiTicketOutInfo, TicketOutModel>(x),
                        TicketOutDetails = allDetailList.Where(a => a.TicketOutId == x.TicketOutId).Select(a => ObjectCopyUtil.CopyFrom<BiTicketOutDetailInfo, TicketOutDetailsModel>(a)).ToList(),
                        TakeoutDetails = allTakeoutList.Where(a => a.TicketOutId == x.TicketOutId).Select(a => ObjectCopyUtil.CopyFrom<BiTicketOutDetailTakeoutInfo, TicketOutTakeoutDetailsModel>(a)).ToList(),
                    };

                    // A ticket flagged as linked to every table shows a fixed all-tables label in
                    // place of a name list.
                    if (temp.TicketOut.RelatedDiningTable == (int)BizEnums.YesOrNo.Yes)
                    {
                        temp.TicketOut.RelatedTableName = "全部桌台";
                    }
                    else
                    {
                        // Otherwise the table ids come from detail rows of the table data type,
                        // and their names are looked up among the tables. An id with no matching
                        // table is left out without notice.
                        var tableIds = temp.TicketOutDetails.Where(b => b.DataType == (int)TicketOutDetailsDataType.Table).Select(b => b.DataId).ToList();
                        var tableNames = allTables.Where(c => tableIds.Contains(c.DiningTableId)).Select(d => d.TableName).ToList();
                        temp.TicketOut.RelatedTableName = string.Join("、", tableNames);
                    }
                    // Each config becomes its type description plus its count; for example,
                    // PrintCount 2 gives "description*2".
                    var ticketTypeNames = temp.TicketOut.TicketConfigs.Select(a => ((PrintTicketType)a.TicketType).GetDescription() + "*" + a.PrintCount.ToString()).ToList();
                    temp.TicketOut.RelatedTicketTypeName = string.Join("、", ticketTypeNames);
                    return temp;
                });
            return res.ToList();
        }
    }
}
