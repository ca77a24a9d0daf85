using System.Collections.Generic;

namespace CommonLang
{
    /// <summary>
    /// A Dictionary whose Put adds or replaces.
    /// </summary>
    public class HashMap<K, V> : Dictionary<K, V>
    {
        public void Put(K key, V value)
        {
            this[key] = value;
        }

        public bool RemoveByKey(K key)
        {
            return Remove(key);
        }
    }
}
