/*
 * Exception with no added state whose constructors pass the message and inner exception straight
 * to Exception, letting callers catch it by type.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mitator.OutlookClient.Common.Exceptions
{
    [Serializable]
	public class DecryptTextException : Exception
	{
		public DecryptTextException()
		{
		}

		public DecryptTextException(string message) : base(message)
		{
		}

		public DecryptTextException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Restores a serialized instance through the base Exception constructor.
		/// </summary>
		protected DecryptTextException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
