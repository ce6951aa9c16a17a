// Replacement for FlexCell.ComboBox: the list a ComboList column's editor offers.
namespace FlexCell
{
    public class ComboBox
    {
        /// <summary>
        /// The items: an IList, a DataTable or a DataView.
        /// </summary>
        public object DataSource { get; set; }

        public string DisplayMember { get; set; }

        public string ValueMember { get; set; }

        /// <summary>
        /// A locked list takes only its own items, no typed text.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Typing picks the first item that starts with the typed text.
        /// </summary>
        public bool AutoComplete { get; set; }

        public SearchModeEnum SearchMode { get; set; }
    }
}
