/*
 * Distinct exception type with no extra members; each public constructor hands its message and
 * inner exception to the Exception base unchanged.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mitator.OutlookClient.Common.Exceptions
{
	[Serializable]
	public class ElementTrashedException : Exception
	{
		public ElementTrashedException()
		{
		}

		public ElementTrashedException(string message) : base(message)
		{
		}

		public ElementTrashedException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Serialization constructor that goes with [Serializable] and defers entirely to
		/// Exception.
		/// </summary>
		protected ElementTrashedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
