/*
 * Exception subclass with no fields or logic of its own; it exists so catch blocks can tell it
 * apart from other failures.
 */
using System;
using System.Runtime.Serialization;

namespace Mitator.OutlookClient.Common.Exceptions
{
	[Serializable]
	public class ParametersException : Exception
	{
		public ParametersException()
		{
		}

		public ParametersException(string message) : base(message)
		{
		}

		public ParametersException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Base-class deserialization hook paired with [Serializable].
		/// </summary>
		protected ParametersException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
