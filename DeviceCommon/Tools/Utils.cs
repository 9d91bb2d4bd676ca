/*
 * Lets LINQ's Distinct remove duplicates by a selected key instead of by whole-object equality.
 * CommonEqualityComparer applies the key selector to each item and hands equality and hashing of
 * the keys to a key comparer. The DistinctExtensions overloads wrap that comparer in a call to
 * Enumerable.Distinct.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DeviceCommon.Tools
{
    /// <summary>
    /// 通用扩展方法接口类 相当重要 可以在现有基础上达到多条件去重的效果
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="V"></typeparam>
    public class CommonEqualityComparer<T, V> : IEqualityComparer<T>
    {
        private Func<T, V> keySelector;
        private IEqualityComparer<V> comparer;
        public CommonEqualityComparer(Func<T, V> keySelector, IEqualityComparer<V> comparer)
        {
            this.keySelector = keySelector;
            this.comparer = comparer;
        }
        /// <summary>
        /// Falls back to the key type's default equality.
        /// </summary>
        public CommonEqualityComparer(Func<T, V> keySelector)
            : this(keySelector, EqualityComparer<V>.Default)
        { }

        #region IEqualityComparer<T> 成员

        public bool Equals(T x, T y)
        {
            return comparer.Equals(keySelector(x), keySelector(y));
        }

        public int GetHashCode(T obj)
        {
            return comparer.GetHashCode(keySelector(obj));
        }

        #endregion
    }

    public static class DistinctExtensions
    {
        /// <summary>
        /// Keeps the first element for each key. For example, items (A,1), (B,1), (C,2) keyed on
        /// the number give (A,1), (C,2). A key made of several fields, such as an anonymous type,
        /// removes duplicates across all of those fields.
        /// </summary>
        public static IEnumerable<T> Distinct<T, V>(this IEnumerable<T> source, Func<T, V> keySelector)
        {
            return source.Distinct(new CommonEqualityComparer<T, V>(keySelector));
        }
        public static IEnumerable<T> Distinct<T, V>(this IEnumerable<T> source, Func<T, V> keySelector, IEqualityComparer<V> comparer)
        {
            return source.Distinct(new CommonEqualityComparer<T, V>(keySelector, comparer));
        }
    }
}
