/*
 * Keeps one count per item ID. Adding sums into that count, and a check needs at least the amount
 * asked for.
 */
using System.Collections.Generic;

namespace Wish
{
    /// <summary>
    /// Item counts by item ID.
    /// </summary>
    public class Inventory
    {
        readonly Dictionary<int, int> _items = new Dictionary<int, int>();

        public bool HasEnough(int id, int amount)
        {
            return _items.TryGetValue(id, out int count) && count >= amount;
        }

        public void AddItem(int id, int amount = 1)
        {
            // An ID never added reads as 0, so the first add stores the amount.
            _items.TryGetValue(id, out int count);
            _items[id] = count + amount;
        }
    }
}
