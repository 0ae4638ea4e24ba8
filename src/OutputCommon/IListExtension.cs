/*
 * Adds a sequence to any IList<T>, using List<T>.AddRange when the list really is a List<T> and
 * adding items one at a time otherwise.
 */
using System;
using System.Collections.Generic;

namespace OutputCommon
{
    public static class IListExtension
    {
        public static void AddRange<T>(this IList<T> thisList, IEnumerable<T> items)
        {
            // Read-only lists are rejected before anything is added, so a failure leaves the list
            // unchanged.
            if (thisList.IsReadOnly)
            {
                throw new NotSupportedException("You cannot add items to a read-only collection.");
            }

            if (thisList is List<T> castToConcreteType)
            {
                castToConcreteType.AddRange(items);
            }
            else
            {
                foreach (T item in items)
                {
                    thisList.Add(item);
                }
            }
        }
    }
}
