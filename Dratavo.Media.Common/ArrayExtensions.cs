using System;

namespace Dratavo.Media.Common
{
	public static class ArrayExtensions
	{
		/// <summary>
		/// Fills every element with a new value from the factory and returns the same array.
		/// </summary>
		public static T[] Init<T>(T[] array, Func<T> factory)
		{
			for (int i = 0; i < array.Length; i++)
				array[i] = factory();
			return array;
		}
	}
}
