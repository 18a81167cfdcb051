/*
 * Adds no members of its own; its constructors only forward the message and inner exception to
 * Exception, so it serves as a distinct type to catch.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mitator.OutlookClient.Common.Exceptions
{
	[Serializable]
	public class ConnectionException : Exception
	{
		public ConnectionException()
		{
		}

		public ConnectionException(string message) : base(message)
		{
		}

		public ConnectionException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Works with [Serializable] so an instance can be rebuilt from serialized data.
		/// </summary>
		protected ConnectionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
