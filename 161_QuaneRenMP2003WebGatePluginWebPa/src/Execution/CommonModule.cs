using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution
{
	/// <summary>
	/// Обработчик одного запроса к модулю: набор параметров модуля заполняется из строки запроса
	/// и тела пакета, затем наследник выполняет модуль (StartExecution) и возвращает текст ответа.
	/// </summary>
	public abstract class CommonModule
	{
		#region Fields

		/// <summary>
		/// Модуль с исполняемым кодом.
		/// </summary>
		protected readonly ModuleExecutorBase baseModuleExecutor;

		protected readonly ServicesFactory servicesFactory;

		/// <summary>
		/// Параметры модуля; наследники добавляют свои (кодировка, набор, порядок).
		/// </summary>
		protected readonly ParameterSet parameterSet;

		/// <summary>
		/// Имя модуля.
		/// </summary>
		protected readonly String name;

		/// <summary>
		/// Кодировка тела запроса.
		/// </summary>
		protected readonly Encoding bodyParameterEncoder;

		/// <summary>
		/// Выполняемый запрос; задается в Execute.
		/// </summary>
		protected IHttpRequestPacket requestPacket;

		#endregion

		#region Constructors

		public CommonModule(ModuleExecutorBase eModuleExecutor, Guid eUserSessionGuid, ServicesFactory servicesFactory, Encoding bodyParameterEncoder)
		{
			if (eModuleExecutor == null)
				throw new ArgumentNullException("eModuleExecutor");
			if (servicesFactory == null)
				throw new ArgumentNullException("servicesFactory");

			this.baseModuleExecutor = eModuleExecutor;
			this.servicesFactory = servicesFactory;
			this.bodyParameterEncoder = bodyParameterEncoder ?? Encoding.UTF8;
			this.name = eModuleExecutor.Name;
			this.parameterSet = eModuleExecutor.GetParameterSet() ?? new ParameterSet();
			// сессия пользователя по идентификатору из cookie
			eModuleExecutor.AttachSession(servicesFactory.GetUserSessionStorage(), eUserSessionGuid);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Параметр кодировки ответа; если обработчик его не добавил - неуказанный параметр.
		/// </summary>
		public EncodingParameter EncodingParameter
		{
			get
			{
				EncodingParameter parameter = parameterSet[EncodingParameter.ParameterName] as EncodingParameter;
				return parameter ?? new EncodingParameter(true);
			}
		}

		/// <summary>
		/// Идентификатор сессии пользователя после выполнения (Guid.Empty без сессии).
		/// </summary>
		public Guid UserSessionGuid
		{
			get { return baseModuleExecutor.UserSessionGuid; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Выполняет запрос и возвращает текст ответа.
		/// </summary>
		public String Execute(IHttpRequestPacket packet)
		{
			if (packet == null)
				throw new ArgumentNullException("packet");

			requestPacket = packet;
			return StartExecution();
		}

		protected abstract String StartExecution();

		/// <summary>
		/// Заполняет параметры строки запроса.
		/// </summary>
		/// <exception cref="ParameterParsingException"/>
		/// <exception cref="ParameterAbsenceException"/>
		protected void ParseUrlParameters()
		{
			FillParameters(true, requestPacket.UrlParameters);
		}

		/// <summary>
		/// Заполняет параметры тела запроса (name=value&amp;... в кодировке тела).
		/// </summary>
		/// <exception cref="ParameterParsingException"/>
		/// <exception cref="ParameterAbsenceException"/>
		protected void ParseBodyParameters()
		{
			NameValueCollection values = new NameValueCollection();
			byte[] body = requestPacket.EntityBody;
			if (body != null && body.Length > 0)
			{
				values.Add(HttpUtility.ParseQueryString(bodyParameterEncoder.GetString(body), bodyParameterEncoder));
			}
			// провайдер переносит параметры тела формы в параметры запроса
			if (requestPacket.UrlParameters != null)
			{
				foreach (String key in requestPacket.UrlParameters.AllKeys)
				{
					if (key != null && values[key] == null)
						values.Add(key, requestPacket.UrlParameters[key]);
				}
			}
			FillParameters(false, values);
		}

		private void FillParameters(Boolean urlParameters, NameValueCollection values)
		{
			foreach (RequestParameter parameter in parameterSet)
			{
				if (parameter.IsUrlParameter != urlParameters)
					continue;

				String[] parameterValues = values == null ? null : values.GetValues(parameter.Name);
				if (parameterValues == null || parameterValues.Length == 0)
				{
					if (parameter.IsMandatory)
						throw new ParameterAbsenceException(parameter);
					continue;
				}
				try
				{
					parameter.Value = parameterValues[0];
				}
				catch (Exception ex)
				{
					throw new ParameterParsingException(parameter, ex);
				}
			}
		}

		#endregion
	}
}
