/*
 * Extension methods that decide whether a single value or a sequence counts as empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ImportExportCSV.Controls
{
    /// <summary>
    /// 拓展方法
    /// </summary>
    static class ObjectExtenstion
    {
        public static bool IsEmpty(this object source)
        {
            // Null, an empty string and DBNull.Value all count as empty, but a string of spaces
            // does not.
            return source == null || Equals(source, "") || Equals(source, DBNull.Value);
        }
        /// <summary>
        /// A value statically typed as string picks this overload. It starts enumerating and
        /// reports empty if there is no first element.
        /// </summary>
        public static bool IsEmpty(this System.Collections.IEnumerable source)
        {
            if (source == null)
            {
                return true;
            }
            return !source.GetEnumerator().MoveNext();
        }
    }
}
