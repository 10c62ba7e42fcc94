/*
 * Adds a check for whether a list of types contains one whose simple Name equals a given string.
 * SecureEventRecord uses it to avoid caching a type twice.
 */
using System;
using System.Collections.Generic;

namespace Torritix.TrustedDevice.Sel.Interfaces
{
    public static class ListExtensions
    {
        /// <summary>
        /// Compares only Name, not namespace, with case-sensitive invariant comparison. A null name
        /// never matches.
        /// </summary>
        public static bool Contains(this List<Type> list, string name)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            bool found = false;
            foreach (Type t in list)
            {
                if (t.Name.Equals(name, StringComparison.InvariantCulture))
                {
                    found = true;
                    break;
                }
            }

            return found;
        }
    }
}
