using System;
using System.Collections.Generic;

namespace SafeFMEA.Infrastructure
{
	public static class Helper
	{
		/// <summary>
		/// Tolerance under which two doubles count as equal.
		/// </summary>
		public const double Epsilon = 1e-9;

		public static bool DoubleEqual(double a, double b) => Math.Abs(a - b) < Epsilon;

		/// <summary>
		/// True when the index is valid for the list; false for a null list.
		/// </summary>
		public static bool InRange<T>(this int index, IList<T> list) => list != null && index >= 0 && index < list.Count;

		/// <summary>
		/// The first element that matches, else the fallback value.
		/// </summary>
		public static T FirstOrValue<T>(this IEnumerable<T> source, Func<T, bool> predicate, T value)
		{
			foreach (var element in source)
			{
				if (predicate(element))
					return element;
			}
			return value;
		}
	}
}
