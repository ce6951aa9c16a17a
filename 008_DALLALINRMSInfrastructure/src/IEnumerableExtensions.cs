/*
 * Small helpers for joining integers into text and bulk-adding to a HashSet.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Infrastructure
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// A null sequence gives an empty string; for example, [1,2,3] with "," gives "1,2,3".
        /// </summary>
        public static string JoinEx(this IEnumerable<int> _this, string separator)
        {
            if (_this == null)
                return string.Empty;

            List<string> list = new List<string>();
            foreach (var item in _this)
            {
                list.Add(item.ToString());
            }
            return string.Join(separator, list);
        }

        /// <summary>
        /// Adds every item even after a duplicate. It returns true only if all items were new; for
        /// example, adding [1,2] to {1} returns false.
        /// </summary>
        public static bool AddRange<T>(this HashSet<T> source, IEnumerable<T> items)
        {
            var result = true;
            foreach (var item in items) { result &= source.Add(item); }
            return result;
        }
    }
}
