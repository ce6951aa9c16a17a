/*
 * Serializable data holder that pairs an item and unit ID with integer item-type and
 * operation-type codes.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    [Serializable]
    public class RoleDishOperationViewModel
    {
        public uint ItemId { get; set; }

        public int ItemType { get; set; }

        public uint UnitId { get; set; }

        public int OperationType { get; set; }
    }
}
