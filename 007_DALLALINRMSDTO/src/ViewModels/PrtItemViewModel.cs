/*
 * Describes one print item on a bill: its name, bill type and area, data format, title, sort
 * order, length, affixes, font size and color, and display text.
 */
using DALLALIN.RMS.DTO.ViewModels;

namespace DALLALIN.RMS.DTO.ViewModels
{
    public class PrtItemViewModel
    {
        public string Name { get; set; }
        public PrtBillType BillType { get; set; }
        public int BillAreaNo { get; set; }
        public string BillAreaName { get; set; }
        public long ID { get; set; }
        public DataFormatType DataType { get; set; }
        public string Title { get; set; }
        public int Sort { get; set; }
        public int Length { get; set; }
        public string Suffix { get; set; }
        public string Prefix { get; set; }
        /// <summary>
        /// FontSize is a decimal, so fractional sizes such as 10.5 can be stored.
        /// </summary>
        public decimal FontSize { get; set; }
        public PrtFontColor FontColor { get; set; }
        public string Display { get; set; }
        public bool IsCustom { get; set; }
    }
}
