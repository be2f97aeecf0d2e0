using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Ошибка базы данных, пришедшая от провайдера (MPDbException) через DbDataProvider
	/// или DbPrimaryKeyHolder; исходная ошибка - InnerException.
	/// </summary>
	[Serializable]
	public class MPDataProviderException : MPDataAccessException
	{
		public MPDataProviderException()
		{
		}

		public MPDataProviderException(string message) : base(message)
		{
		}

		public MPDataProviderException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected MPDataProviderException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
