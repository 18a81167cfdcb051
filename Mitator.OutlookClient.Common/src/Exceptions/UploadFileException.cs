/*
 * Exception subclass that adds nothing but its type; the public constructors forward the message
 * and inner exception to Exception.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mitator.OutlookClient.Common.Exceptions
{
	[Serializable]
	public class UploadFileException : Exception
	{
		public UploadFileException()
		{
		}

		public UploadFileException(string message) : base(message)
		{
		}

		public UploadFileException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Serialization constructor matching [Serializable], handled entirely by Exception.
		/// </summary>
		protected UploadFileException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
