// Stand-in for the outside NationalInstruments.Core library, which can't be had here: only what
// the dialog calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace NationalInstruments.Core
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IList<T> list, Action<T> action)
        {
            foreach (var item in list)
                action(item);
        }

        /// <summary>
        /// A shallow copy: a new list holding the same items.
        /// </summary>
        public static IList Clone(this IList list)
        {
            return new ArrayList(list);
        }
    }
}
