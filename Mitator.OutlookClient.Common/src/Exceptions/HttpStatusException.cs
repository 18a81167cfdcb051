/*
 * Thin Exception subclass adding nothing beyond its type; message and inner exception go straight
 * to the base constructors.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mitator.OutlookClient.Common.Exceptions
{
	[Serializable]
	public class HttpStatusException : Exception
	{
		public HttpStatusException()
		{
		}

		public HttpStatusException(string message) : base(message)
		{
		}

		public HttpStatusException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Lets the serializer rebuild the exception, as [Serializable] requires.
		/// </summary>
		protected HttpStatusException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
