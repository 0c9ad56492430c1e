/*
 * Appends each item of src to list in enumeration order, keeping whatever list already holds.
 */
using System.Collections.Generic;

namespace System.Collections
{
    public static class IListExtension
    {
        public static void CopyTo(this IList src, IList list)
        {
            foreach (var item in src) list.Add(item);
        }
    }
}
