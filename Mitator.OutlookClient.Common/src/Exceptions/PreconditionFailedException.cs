/*
 * Catchable exception type carrying only what Exception carries; its constructors forward the
 * message and inner exception and add no checks or data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mitator.OutlookClient.Common.Exceptions
{
    [Serializable]
	public class PreconditionFailedException : Exception
	{
		public PreconditionFailedException()
		{
		}

		public PreconditionFailedException(string message) : base(message)
		{
		}

		public PreconditionFailedException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Rebuilds a serialized instance by delegating to Exception, matching the [Serializable]
		/// attribute.
		/// </summary>
		protected PreconditionFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
