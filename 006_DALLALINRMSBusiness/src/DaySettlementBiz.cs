/*
 * Answers day-settlement questions: whether a business date was settled, whether its data was
 * logged with DataStatus 2, and which settled days fall in a range by business date or by creation
 * time. Each query builds a ConditionCollection and hands it to the repository. A settled day is a
 * row with StatusCode 1 and SettlementStatus Over.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Business.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class DaySettlementBiz: BaseBiz
    {
        private static readonly object obj = new object();
        private static DaySettlementBiz _instance;
        /// <summary>
        /// Lazy double-checked singleton, built the same way as the other business classes.
        /// </summary>
        public static DaySettlementBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                          _instance = new DaySettlementBiz();
              
                        }
                    }
                }
                return _instance;
            }
        }

        private DaySettlementBiz() { }

        /// <summary>
        /// Fixed origin date, read-only through OriginDate.
        /// </summary>
        private static DateTime _originDate = new DateTime(2013, 01, 01);

        public static DateTime OriginDate { get { return _originDate; } }

        public bool IsDaySettlement(DateTime date)
        {
            ConditionCollection conditions = new ConditionCollection();
            // The time of day is dropped, so any time on a day matches that day's business date.
            conditions.Add(new Condition("BusinessDate", date.Date));
            conditions.Add(new Condition("StatusCode", 1));
            conditions.Add(new Condition("SettlementStatus", (int)SettlementStatusType.Over));
            return GetRepository<DaySettlementInfo>().Count(conditions) > 0;
        }

        public bool IsDataDeleted(DateTime date)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("BusinessDate", date.Date));
            conditions.Add(new Condition("DataStatus", 2));
            return GetRepository<DataLogInfo>().ListModel(conditions).Count > 0;
        }

        public List<DaySettlementInfo> FindDaySettlementList(DateTime stratDate, DateTime endDate)
        {
            ConditionCollection conditions = new ConditionCollection();
            // The two conditions on one column get distinct parameter names, bdate and edate. Both
            // ends are inclusive, so the start and end days themselves are returned.
            conditions.Add(new Condition("BusinessDate", "bdate", stratDate.Date, OperationType.GreaterThanOrEqual));
            conditions.Add(new Condition("BusinessDate", "edate", endDate.Date, OperationType.LessThanOrEqual));
            conditions.Add(new Condition("StatusCode", 1));
            conditions.Add(new Condition("SettlementStatus", (int)SettlementStatusType.Over));
            return GetRepository<DaySettlementInfo>().ListModel(conditions);
        }

        public List<DaySettlementInfo> FindDaySettlementListByOperationTime(DateTime begin, DateTime end)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("CreatedOn", "bdate", begin.Date, OperationType.GreaterThanOrEqual));
            // The end moves to the next midnight and is compared with less-or-equal. So a begin at
            // 15:00 on day D and an end at 09:00 on day E cover D 00:00 through E+1 00:00,
            // including rows stamped exactly at that last midnight.
            conditions.Add(new Condition("CreatedOn", "edate", end.Date.AddDays(1), OperationType.LessThanOrEqual));
            conditions.Add(new Condition("StatusCode", 1));
            conditions.Add(new Condition("SettlementStatus", (int)SettlementStatusType.Over));
            return GetRepository<DaySettlementInfo>().ListModel(conditions);
        }
    }
}
