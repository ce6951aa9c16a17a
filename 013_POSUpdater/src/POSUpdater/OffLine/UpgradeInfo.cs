/*
 * Holds one update's file directory, its source and destination path strings, and an integer
 * index.
 */
namespace POSUpdater.OffLine
{
    public class UpgradeInfo
    {
        public string UpdateFileDir { get; set; }
        public string Source { get; set; }
        public string Destination { get; set; }
        public int UpdateIndex { get; set; }
    }
}
