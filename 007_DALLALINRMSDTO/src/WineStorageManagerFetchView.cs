/*
 * Describes one fetch line by its serial number, dish and unit names, decimal quantity and
 * creation time.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    public class WineStorageManagerFetchView
    {
        public string FetchSerialNum { get; set; }

        public string DishName { get; set; }

        public string UnitName { get; set; }

        public decimal FetchNum { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
