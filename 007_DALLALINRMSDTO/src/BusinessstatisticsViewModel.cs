/*
 * Carries one set of business statistics figures: order counts, people counts and amounts, split
 * into overall, settled, open and per-channel groups, plus an int DiningType. Every figure, counts
 * included, is a Decimal. The class holds no logic, so all totals come from whoever fills it.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    public class BusinessstatisticsViewModel
    {
        public Decimal TotalOrderCou { get; set; }

        public Decimal TotalPeopleNum { get; set; }

        public Decimal TotalAmount { get; set; }

        public Decimal SettleAccountsCou { get; set; }

        public Decimal SettleAmount { get; set; }

        public Decimal PeopleNum { get; set; }

        public Decimal OpenAccountsCou { get; set; }

        public Decimal OpenAmount { get; set; }

        public Decimal UnPeopleNum { get; set; }

        /// <summary>
        /// 0、堂食，1、快餐，2、外卖，3、打包'1、堂食，2、自提，3、送餐，4、外送
        /// </summary>
        public int DiningType { get; set; }

        public Decimal SendOutCou { get; set; }

        public Decimal SendOutAmount { get; set; }

        public Decimal RoomCou { get; set; }

        public Decimal RoomAmount { get; set; }

        public Decimal CustomerTakeCou { get; set; }

        public Decimal CustomerTakeAmount { get; set; }
    }
}
