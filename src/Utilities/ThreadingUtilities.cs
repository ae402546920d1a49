using System;
using System.Threading;

namespace Utilities
{
	public static class ThreadingUtilities
	{
		/// <summary>
		/// Runs work on a pool thread, then onDone there, or onError with the exception thrown. Both
		/// callbacks run off the main thread, so they must not touch engine objects.
		/// </summary>
		public static void Run(Action work, Action onDone, Action<Exception> onError)
		{
			ThreadPool.QueueUserWorkItem(state =>
			{
				try
				{
					work();
					if (onDone != null)
						onDone();
				}
				catch (Exception ex)
				{
					if (onError != null)
						onError(ex);
				}
			});
		}
	}
}
