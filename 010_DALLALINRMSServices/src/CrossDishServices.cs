/*
 * Holds the view and report shapes used for served-dish timing. CrossDishDetailViewModel carries
 * one ordered dish line with its table, order and serving state, and computes elapsed minutes when
 * read. CrossDishWarnLevel holds three thresholds with a fallback default, and
 * CrossDishReportModel is a flat row for a serving report. The models share no state and need no
 * call order, but both computed properties read the current time on every access, so their values
 * change between reads.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services
{
    #region 超时报表

    /// <summary>
    /// CrossDishDetailViewModel
    /// </summary>
    public class CrossDishDetailViewModel
    {
        public int TableId { get; set; }
        public string TableName { get; set; }
        public int PeopleNum { get; set; }

        public int DishId { get; set; }
        public string DishSerial { get; set; }
        public string DishName { get; set; }
        public string DishSpell { get; set; }
        public int DishTypeId { get; set; }
        public int UnitId { get; set; }
        public string UnitName { get; set; }
        public int DishRemark { get; set; }
        public int WaitCallStatus { get; set; }

        public long OrderDishId { get; set; }

        public decimal DishNum { get; set; }
        public decimal ReturnDishNum { get; set; }

        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Minutes between BeginTime and an end point, as a fractional value. The end point is the
        /// current time while CrossStatus is 0 and EndTime once it is non-zero. A BeginTime on the
        /// same calendar day as Consts.RMS_MinDate yields 0. Example: BeginTime 12:00, CrossStatus
        /// 1 and EndTime 12:25 give 25.0; with CrossStatus 0, reading at 12:10 gives 10.0.
        /// </summary>
        public double ElapsedTime
        {
            get
            {
                // Only the dates are compared, so any time of day on that date returns 0.
                if (this.BeginTime.Date == Consts.RMS_MinDate.Date)
                {
                    return 0;
                }

                DateTime endTime = CrossStatus == 0 ? RMSDateTime.Now : this.EndTime;
                return (endTime - this.BeginTime).TotalMinutes;
            }
        }

        public long CrossId { get; set; }
        public long OrderId { get; set; }
        public int OrderSource { get; set; }
        /// <summary>
        /// 零食类型
        /// </summary>
        public int SnackType { get; set; }
        
        public DateTime OrderBeginTime { get; set; }

        /// <summary>
        /// 零食取餐号
        /// </summary>
        public string SnackTakeNumber { get; set; }

        public bool IsWeighDish { get; set; }

        public OrderDishTeaType TeaType { get; set; }

        /// <summary>
        /// Holds nested lines of the same model type; nothing in this class fills or reads it.
        /// </summary>
        public List<CrossDishDetailViewModel> Details { get; set; }


        public List< OrderDishRequestMappingInfo> DishRequestList { get; set; }

        /// <summary>
        /// 当前场景
        /// </summary>
        public int CurrentScene { get; set; }
        /// <summary>
        /// 是否已买单
        /// </summary>
        public bool IsSettled { get; set; }

        /// <summary>
        /// Whole minutes since OrderBeginTime, truncated by the int cast, or -1 when OrderBeginTime
        /// is exactly DateTime.MinValue. For example, an order begun 90 seconds ago gives 1. Unlike
        /// ElapsedTime, this checks the exact value rather than just the date.
        /// </summary>
        public int Timespan
        {
            get
            {
                if (OrderBeginTime == DateTime.MinValue)
                    return -1;
                else
                    return (int)(RMSDateTime.Now - OrderBeginTime).TotalMinutes;
            }
        }

        public string SummaryFlag { get; set; }

        public bool IsTempDish { get; set; }
        /// <summary>
        /// 楼层编号
        /// </summary>
        public int FloorId { get; internal set; }

        /// <summary>
        /// 是否已播报上菜：0未播报、1已播报
        /// </summary>
        public int IsPayvoice { get; set; }

        /// <summary>
        /// 是否上菜如果0：未上菜 1：已上菜
        /// </summary>
        public int CrossStatus { get; set; }


        /// <summary>
        /// 订单备注
        /// </summary>
        public string OrderRemark { get; set; }

        public DateTime TakeoutSendTime { get; set; }
        public int IsTakeOut { get; set; }
    }

    public class CrossDishWarnLevel
    {
        public int WarnLevel1Time { get; set; }
        public int WarnLevel2Time { get; set; }
        public int WarnLevel3Time { get; set; }

        /// <summary>
        /// Builds a fresh instance on every access with all three thresholds set to 999999999, so
        /// changing the returned object never alters later defaults.
        /// </summary>
        public static CrossDishWarnLevel Default
        {
            get
            {
                return new CrossDishWarnLevel()
                {
                    WarnLevel1Time = 999999999,
                    WarnLevel2Time = 999999999,
                    WarnLevel3Time = 999999999
                };
            }
        }
    }



    /// <summary>
    /// Flat row for a serving-time report. Unlike the detail model, it stores ElapsedTime as a
    /// plain int rather than computing it, and holds CrossStatus as a bool instead of 0/1.
    /// </summary>
    public class CrossDishReportModel
    {
        public long CrossId { get; set; }
        public string TableName { get; set; }

        public int DishId { get; set; }
        public string DishName { get; set; }
        public decimal DishNum { get; set; }
        public decimal ReturnDishNum { get; set; }
        public string UnitName { get; set; }
        public string SerialNumber { get; set; }

        //上菜信息
        public DateTime OrderTime { get; set; }
        public DateTime CrossDishTime { get; set; }
        public string CrossDishPerson { get; set; }
        public string OrderDishPerson { get; set; }
        public int ElapsedTime { get; set; }

        //服务信息
        public string DishMark { get; set; }
        public string TimeoutType { get; set; }

        //状态信息
        public bool CrossStatus { get; set; }
        /// <summary>
        /// 消费状态
        /// </summary>
        public bool ConsumptionStatus { get; set; }
        public OrderPropertyType OrderProperty { get; set; }
        public bool IsHistory { get; set; }

        /// <summary>
        /// 零食取餐号
        /// </summary>
        public string SnackTakeNumber { get; set; }

        /// <summary>
        /// 当前场景
        /// </summary>
        public int CurrentScene { get; set; }
    }

    #endregion
}
