/*
 * Marker exception whose constructors pass the message and inner exception to Exception unchanged,
 * giving handlers one more type to catch by.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mitator.OutlookClient.Common.Exceptions
{
    [Serializable]
	public class UnauthorizedStatusException : Exception
	{
		public UnauthorizedStatusException()
		{
		}

		public UnauthorizedStatusException(string message) : base(message)
		{
		}

		public UnauthorizedStatusException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Restores the exception from serialized data through the base constructor, as
		/// [Serializable] needs.
		/// </summary>
		protected UnauthorizedStatusException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
