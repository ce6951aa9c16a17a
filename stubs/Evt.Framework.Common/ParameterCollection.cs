// Replacement for the maker's Evt.Framework.Common (named SQL parameters).
using System.Collections;
using System.Collections.Generic;

namespace Evt.Framework.Common
{
    /// <summary>
    /// SQL参数集合，名称可带或不带 @ / ? 前缀
    /// </summary>
    public class ParameterCollection : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _items = new List<KeyValuePair<string, object>>();

        public void Add(string name, object value)
        {
            _items.Add(new KeyValuePair<string, object>(name, value));
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
