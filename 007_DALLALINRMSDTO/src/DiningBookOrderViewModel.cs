using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 预订单查询
    /// </summary>
    [Serializable]
    public class DiningBookOrderViewModel
    {
        /// <summary>
        /// 预订单id
        /// </summary>
        public int DiningBookOrderId { get; set; }

        /// <summary>
        ///预订的餐台
        /// </summary>
        public int DiningTableId { get; set; }

        /// <summary>
        /// 预订单号
        /// </summary>
        public string BookSerialNum { get; set; }

        /// <summary>
        /// 账单编号 is null 未点单
        /// </summary>
        public long DiningOrderId { get; set; }

        /// <summary>
        /// 预订账户
        /// </summary>
        public string BookUsername { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string BookTel { get; set; }

        /// <summary>
        /// 预订餐台数量
        /// </summary>
        public int TableNum { get; set; }

        /// <summary>
        /// 就餐人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 预计用餐时间
        /// </summary>    
        public DateTime BookBeginDate { get; set; }

        /// <summary>
        /// 取消预订时间
        /// </summary>    
        public DateTime BookCancelDate { get; set; }

        /// <summary>
        /// rm_created_on
        /// </summary>    
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// rm_modified_on
        /// </summary>    
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 餐台编号
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 餐位类型
        /// </summary>
        public string TableTypeName { get; set; }

        /// <summary>
        /// 0未点单 ，1已点单，2已取消
        /// </summary>
        public BookStatusType BookStatus { get; set; }

        /// <summary>
        /// 未提交点单的菜品数量
        /// </summary>
        public int OrderDishCount { get; set; }

        /// <summary>
        /// 账单总金额
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 餐位费
        /// </summary>
        public decimal TableTypeFee { get; set; }

        /// <summary>
        /// 餐位费计算方式(1.按数量计算	2.按人头数计算 3.按就餐时长计算)
        /// </summary>
        public TableTypeFeeCalculateType TypeFeeCalculateType { get; set; }

        /// <summary>
        /// 是否折前
        /// </summary>
        public bool IsTypeFeeDiscountBefore { get; set; }

        /// <summary>
        /// 餐位费字符串
        /// </summary>
        public string TypeFeeStr
        {
            get
            {
                // Unlisted fee types give an empty string.
                string str = string.Empty;

                switch (this.TypeFeeCalculateType)
                {
                    case TableTypeFeeCalculateType.Const:
                        // Per-table and per-person fees round to 2 places. Example: 12.345 shows
                        // as "12.35元" with MidpointRounding.ToEven in Math.Round, 12.345 gives
                        // 12.34.
                        str = Math.Round(TableTypeFee, 2) + "元";
                        break;
                    case TableTypeFeeCalculateType.PerPerson:
                        str = Math.Round(TableTypeFee, 2) + "元/人";
                        break;
                    case TableTypeFeeCalculateType.Rate:
                        // Time-based fees are shown as a whole percentage. Example: 9.6 shows as
                        // "10 %".
                        str = Math.Round(TableTypeFee, 0) + " %";
                        if (IsTypeFeeDiscountBefore)
                        {
                            // Prefix marks whether the percentage applies before or after
                            // discount, as in "折前,10 %".
                            str = "折前," + str;
                        }
                        else
                        {
                            str = "折后," + str;
                        }
                        break;
                }

                return str;
            }
        }

        /// <summary>
        /// 线上预订
        /// </summary>
        public bool IsOnlineOrder { get; set; }

        /// <summary>
        /// 客户需求
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 支付状态
        /// </summary>
        public string PaymentMethod { get; set; }

        /// <summary>
        /// 定金金额
        /// </summary>
        public decimal BookMoney { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        public DateTime DateStartTime { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        public DateTime DateEndTime { get; set; }

        /// <summary>
        /// 取消预订类型
        /// </summary>
        public string TxtBookCancelType { get; set; }

        /// <summary>
        /// 预订时段
        /// </summary>
        public int BusinessTimespanId { get; set; }

        /// <summary>
        /// 预订时段
        /// </summary>
        public string BusinessTimespanName { get; set; }

    }
}
