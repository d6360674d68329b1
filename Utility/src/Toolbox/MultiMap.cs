/*
 * Groups values under string keys, keeping each key's values in a list, in the order they were
 * added; a key's list is created by its first Add.
 */
using System.Collections.Generic;

namespace Utility.Toolbox
{
    /// <summary>
    /// 一個Key對應多個Value, Add同一個Key時依序附加
    /// </summary>
    public class MultiMap<V>
    {
        private readonly Dictionary<string, List<V>> _dictionary = new Dictionary<string, List<V>>();

        public void Add(string key, V value)
        {
            if (!_dictionary.TryGetValue(key, out List<V> list))
            {
                list = new List<V>();
                _dictionary.Add(key, list);
            }
            list.Add(value);
        }

        public IEnumerable<string> Keys => _dictionary.Keys;

        /// <summary>
        /// A key that was never added throws KeyNotFoundException. The list returned is the stored
        /// one, so changing it changes the map.
        /// </summary>
        public List<V> this[string key] => _dictionary[key];
    }
}
