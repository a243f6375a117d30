using System;
using System.Collections.Generic;
using System.Linq;

namespace Wish
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A copy of each item, so that changing the copies leaves the list as it was.
        /// </summary>
        public static IEnumerable<T> Clone<T>(this IEnumerable<T> items) where T : ICloneable
        {
            return items.Select(item => (T)item.Clone());
        }
    }
}
