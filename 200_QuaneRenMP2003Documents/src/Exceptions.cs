/*
 * Defines two serializable MPException subtypes: one for a record that is not found and one for a
 * missing right, so callers can catch each case apart from other MPException errors. Each has the
 * usual four constructors. The protected one rebuilds the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003
{
	/// <summary>
	/// Искомая запись (пользователь, группа, документ …) не найдена.
	/// </summary>
	[Serializable]
	public class NotFoundException : MPException
	{
		public NotFoundException()
		{
		}

		public NotFoundException(string message) : base(message)
		{
		}

		public NotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected NotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	/// <summary>
	/// У пользователя нет права на действие.
	/// </summary>
	[Serializable]
	public class PermissionException : MPException
	{
		public PermissionException()
		{
		}

		public PermissionException(string message) : base(message)
		{
		}

		public PermissionException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected PermissionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
