using System;

namespace Vasparittya.Extensions
{
	public static class ComparableExtensions
	{
		/// <summary>
		/// Returns min below the range, max above it, otherwise the value itself.
		/// </summary>
		public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
		{
			if (value.CompareTo(min) < 0)
				return min;
			return value.CompareTo(max) > 0 ? max : value;
		}
	}
}
