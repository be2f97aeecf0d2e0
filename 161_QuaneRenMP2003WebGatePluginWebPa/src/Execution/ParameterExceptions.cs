using System;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution
{
	/// <summary>
	/// Значение параметра запроса не разобрано.
	/// </summary>
	public class ParameterParsingException : Exception
	{
		private RequestParameter requestParameter;

		public ParameterParsingException(RequestParameter eRequestParameter, Exception innerException)
			: base(String.Format(ExecutionStrings.ParameterParsingError, eRequestParameter.Name), innerException)
		{
			requestParameter = eRequestParameter;
		}

		/// <summary>
		/// Параметр, значение которого не разобрано.
		/// </summary>
		public RequestParameter RequestParameter
		{
			get { return requestParameter; }
		}
	}

	/// <summary>
	/// Обязательный параметр запроса не указан.
	/// </summary>
	public class ParameterAbsenceException : Exception
	{
		private RequestParameter requestParameter;

		public ParameterAbsenceException(RequestParameter eRequestParameter)
			: base(String.Format(ExecutionStrings.MandatoryParameterAbsence, eRequestParameter.Name))
		{
			requestParameter = eRequestParameter;
		}

		/// <summary>
		/// Отсутствующий параметр.
		/// </summary>
		public RequestParameter RequestParameter
		{
			get { return requestParameter; }
		}
	}
}
