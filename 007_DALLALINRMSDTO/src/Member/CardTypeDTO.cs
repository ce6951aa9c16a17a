/*
 * Flat card-type record of int ids and flags plus one decimal amount, with no Serializable
 * attribute, unlike the models in Card.cs.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO.Member
{
    public class CardTypeDTO
    {
        public int CardTypeId { get; set; }

        public string SerialNumber { get; set; }

        public string CardTypeName { get; set; }

        public int ExpiredDays { get; set; }

        public int IsStoredValue { get; set; }

        public decimal NotAvailableAmount { get; set; }

        public int MemberGradeId { get; set; }
    }
}
