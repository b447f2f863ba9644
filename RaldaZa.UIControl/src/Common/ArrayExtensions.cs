/*
 * Wraps Array.FindIndex as an extension method so any array can be searched with a predicate.
 */
using System;

namespace RaldaZa.UIControl.Common
{
    internal static class ArrayExtensions
    {
        /// <summary>
        /// 返回第一个满足条件的元素的索引，没有时返回 -1。
        /// </summary>
        internal static int FindIndex<T>(this T[] items, Predicate<T> match)
        {
            return Array.FindIndex(items, match);
        }
    }
}
