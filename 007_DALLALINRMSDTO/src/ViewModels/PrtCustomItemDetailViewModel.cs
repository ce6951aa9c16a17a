/*
 * Describes one detail entry of a custom print item: its position, text affixes, replacement text
 * and flag, data format, and display and custom text.
 */
using DALLALIN.RMS.DTO.ViewModels;

namespace DALLALIN.RMS.DTO.ViewModels
{
    public class PrtCustomItemDetailViewModel
    {
        public string Name { get; set; }
        public long ID { get; set; }
        public long ItemID { get; set; }
        public int Sort { get; set; }
        /// <summary>
        /// A char holds exactly one character, so only single-character operator symbols fit here.
        /// </summary>
        public char Operators { get; set; }
        public string Suffix { get; set; }
        public string Prefix { get; set; }
        public string ReplaceText { get; set; }
        public bool CanReplace { get; set; }
        public DataFormatType DataType { get; set; }
        public string Display { get; set; }
        public string CustomText { get; set; }
        public string Title { get; set; }
    }
}
