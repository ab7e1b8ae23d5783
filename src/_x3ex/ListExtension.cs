using System.Collections.Generic;

namespace _x3ex
{
    /// <summary>
    /// Implementation of a list pop function: remove and return the element at the specified index in a list
    /// </summary>
    static class ListExtension
    {
        /// <summary>
        /// The index must be in range, or the list indexer throws before anything is removed.
        /// </summary>
        public static T PopAt<T>(this List<T> list, int index)
        {
            T r = list[index];
            list.RemoveAt(index);
            return r;
        }
    }
}
