// Stand-in for the PanCardView.Extensions helpers: counting and indexing a plain IEnumerable.
using System.Collections;

namespace PanCardView.Extensions
{
    static class CollectionExtensions
    {
        public static int Count(this IEnumerable items)
        {
            if (items == null)
                return 0;
            if (items is ICollection collection)
                return collection.Count;
            var count = 0;
            foreach (var item in items)
                count++;
            return count;
        }

        public static object ElementAt(this IEnumerable items, int index)
        {
            if (items is IList list)
                return list[index];
            foreach (var item in items)
                if (index-- == 0)
                    return item;
            return null;
        }
    }
}
