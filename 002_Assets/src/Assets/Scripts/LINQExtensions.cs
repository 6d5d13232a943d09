/*
 * Thin extension wrappers that adapt Predicate<T> and a nested Func delegate to the System.Linq
 * methods FirstOrDefault, ToArray, OrderByDescending and Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LinqExtensions
{
	public static class LINQExtensions
	{
		/// <summary>
		/// This nested Func shadows System.Func inside the class, so LinqOrderByDescending's getter
		/// must be this delegate type.
		/// </summary>
		public delegate TResult Func<T, TResult>(T t);

		public static TSource LinqFirstOrDefault<TSource> (this IEnumerable<TSource> source, Predicate<TSource> predicate)
		{
			return source.FirstOrDefault (s => predicate (s));
		}

		public static TSource[] LinqToArray<TSource> (this IEnumerable<TSource> source)
		{
			return source.ToArray ();
		}

		public static IEnumerable<TSource> LinqOrderByDescending<TSource, TKey> (this IEnumerable<TSource> source, LINQExtensions.Func<TSource, TKey> getter)
			where TKey : IComparable<TKey>
		{
			return source.OrderByDescending (ts => getter (ts));
		}

		public static int LinqCount<TSource> (this IEnumerable<TSource> source, Predicate<TSource> predicate)
		{
			return source.Count (s => predicate (s));
		}
	}
}
