namespace DRData
{
    using System.Collections.Generic;

    /// <summary>
    /// A custom dictionary class that adds a lookup returning the default value
    /// when a query fails.
    /// </summary>
    public class DRDataDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public DRDataDictionary() : base()
        {
        }

        /// <summary>
        /// A custom getter that returns the default value when no value is found at the specified key.
        /// </summary>
        public TValue DRGetValue(TKey key, bool logWarning = true)
        {
            // TryGetValue leaves value as default on a miss, so reference types yield null and
            // numbers yield 0.
            TValue value = default(TValue);
            this.TryGetValue(key, out value);

            return value;
        }
    }
}
