/*
 * Defines the exception for an entity that is incomplete or wrong. It derives from MPException and
 * offers the four standard exception constructors, including serialization.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.EntityBase
{
	/// <summary>
	/// Сущность заполнена не полностью или неверно.
	/// </summary>
	[Serializable]
	public class MPEntityException : MPException
	{
		public MPEntityException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) { }
		public MPEntityException() : base() { }
		public MPEntityException(string message) : base(message) { }
		public MPEntityException(string message, Exception innerException) : base(message, innerException) { }
	}
}
