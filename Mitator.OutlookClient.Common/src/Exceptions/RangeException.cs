/*
 * Exception type with no members of its own; every constructor forwards to Exception, so only its
 * type tells it apart.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mitator.OutlookClient.Common.Exceptions
{
    [Serializable]
	public class RangeException : Exception
	{
		public RangeException()
		{
		}

		public RangeException(string message) : base(message)
		{
		}

		public RangeException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Deserialization constructor required alongside [Serializable].
		/// </summary>
		protected RangeException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
