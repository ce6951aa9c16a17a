using DALLALIN.RMS.DTO.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 微信订单 扩展字段
    /// </summary>
    public class ConsumptionVireModelForFindOrder
    {
        /// <summary>
        /// 餐饮点餐表 ID 集合 多个用 ',' 隔开
        /// </summary>
        public string DiningOrderIds { get; set; }

        /// <summary>
        /// 桌卡号
        /// </summary>
        public string[] TableNamesArray { get; set; }
        /// <summary>
        /// 桌台编码数组
        /// </summary>
        public string[] TableSerialArray { get; set; }

        /// <summary>
        /// 台卡号
        /// </summary>
        public string TableCardNo { get; set; }

        /// <summary>
        /// 是否包涵指定台卡号
        /// </summary>
        /// <param name="tableCardNo">台卡号</param>
        /// <returns>true 包涵 false 不包涵</returns>
        public bool ContainsTableCardNo(string tableCardNo)
        {
            // An empty card list matches nothing.
            if (string.IsNullOrWhiteSpace(TableCardNo))
            {
                return false;
            }

            // TableCardNo holds several card numbers separated by commas.
            // This is an exact match, not a substring one. Searching for "1" does not match "12".
            return TableCardNo.Split(',').Contains(tableCardNo);
        }

        /// <summary>
        /// 快餐类型
        /// </summary>
        public int SnackType { get; set; }

        /// <summary>
        /// 是否历史
        /// </summary>
        public bool IsHistory{ get; set; }

        /// <summary>
        /// 消费表
        /// </summary>
        public DataModel.ConsumptionInfo Consumption { get; set; }

        /// <summary>
        /// 订单来源
        /// </summary>
        public int OrderSource { get; set; }

        /// <summary>
        /// 取餐号
        /// </summary>
        public string SnackTakeNumber { get; set; }

        /// <summary>
        /// 是否扫码取货
        /// </summary>
        public bool IsScanFetch { get; set; }

        /// <summary>
        /// 扫码取货时间
        /// </summary>
        public DateTime ScanFetchTime { get; set; }
		/// <summary>
		/// 是否已经发送了取餐提醒消息
		/// </summary>
		public bool IsSnackPickupReminded { get; set; }
		/// <summary>
		/// 外卖信息
		/// </summary>
		public DataModel.TakeoutDeliveryInfo TakeoutDelivery { get; set; }
	}

    /// <summary>
    /// Pairs a result object with the local print output produced for it.
    /// </summary>
    public class PrintGridDTO<T>
    {
        public PrintGridDTO(T t, List<LocalPrintReturnResult> list)
        {
            this.Data = t;
            this.ListPrtGridText = list;
        }
        /// <summary>
        /// 打印信息
        /// </summary>
        public List<LocalPrintReturnResult> ListPrtGridText { get; set; }

        /// <summary>
        /// 返回对象
        /// </summary>
        public T Data { get; set; }
    }
}
