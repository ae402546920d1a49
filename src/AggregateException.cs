/*
 * Bundles several exceptions into one. The input is copied into an array at construction, and
 * every read returns a fresh copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AggregateException : Exception
{
	#region Private fields

	private Exception[] _exceptions;

	#endregion


	#region Construction

	public AggregateException(IEnumerable<Exception> exceptions) :
		this("Multiple exceptions occured", exceptions)
	{
	}

	public AggregateException(string message, IEnumerable<Exception> exceptions) :
		base(message)
	{
		// ToArray enumerates the source once, so later changes to a lazy or mutable sequence leave
		// the stored list as it was.
		_exceptions = exceptions.ToArray();
	}

	#endregion

	#region Public properties

	/// <summary>
	/// Clone returns a new array, so callers cannot replace the stored elements.
	/// </summary>
	public Exception[] InnerExceptions { get { return _exceptions.Clone() as Exception[]; } }

	#endregion
}
