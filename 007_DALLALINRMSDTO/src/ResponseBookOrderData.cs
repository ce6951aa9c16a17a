/*
 * Bundles a booked online order with its dish views, booking record, booked tables and deposit
 * records.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    [Serializable]
    public class ResponseBookOrderData
    {
        public OlOnlineOrderInfo Order { get; set; }
        /// <summary>
        /// None of these lists is created here, so each stays null until assigned.
        /// </summary>
        public List<OrderDishView> Dishes { get; set; }
        public OlBookInfo Book { get; set; }
        public List<OlBookTableInfo> BookTables { get; set; }
        public List<OlBookDepositInfo> BookDeposites { get; set; }

    }
}
