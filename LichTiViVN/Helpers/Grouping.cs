using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LichTiViVN.Helpers
{
    /// <summary>
    /// One group of a grouped list; its header shows Key.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items) : base(items)
        {
            Key = key;
        }
    }
}
