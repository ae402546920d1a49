/*
 * Adds a ForEach extension that runs an action on each element, in enumeration order.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
	public static class LinqUtilities
	{
		public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
		{
			foreach (var member in collection)
				action(member);
		}
	}
}
