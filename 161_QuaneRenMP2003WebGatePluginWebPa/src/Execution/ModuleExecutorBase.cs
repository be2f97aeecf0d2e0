using System;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution
{
	/// <summary>
	/// Модуль плагина: имя, вид (POST или GET), параметры, коды ответов на ошибки параметров и
	/// сессия пользователя из хранилища сессий плагина.
	/// </summary>
	public abstract class ModuleExecutorBase
	{
		#region Fields

		/// <summary>
		/// Код ответа по умолчанию на отсутствие обязательного параметра.
		/// </summary>
		public const int MandatoryParameterAbsenceCode = 1;

		/// <summary>
		/// Код ответа по умолчанию на ошибку разбора параметра.
		/// </summary>
		public const int ParameterParsingErrorCode = 1;

		/// <summary>
		/// Имя модуля (метод в адресе запроса).
		/// </summary>
		protected readonly String name;

		private readonly Boolean isPostModule;

		private IUserSessionStorage userSessionStorage;

		private UserSession userSession;

		#endregion

		#region Constructors

		protected ModuleExecutorBase(String eName, Boolean eIsPostModule)
		{
			if (eName == null)
				throw new ArgumentNullException("eName");

			name = eName;
			isPostModule = eIsPostModule;
		}

		#endregion

		#region Properties

		public String Name
		{
			get { return name; }
		}

		/// <summary>
		/// Модуль, параметры которого приходят и в теле запроса.
		/// </summary>
		public Boolean IsPostModule
		{
			get { return isPostModule; }
		}

		/// <summary>
		/// Сессия пользователя или null.
		/// </summary>
		public UserSession UserSession
		{
			get { return userSession; }
		}

		/// <summary>
		/// Зарегистрирована ли сессия пользователя этого запроса.
		/// </summary>
		public Boolean IsSessionRegistered
		{
			get { return userSession != null && userSessionStorage != null && userSessionStorage.IsRegistered(userSession); }
		}

		/// <summary>
		/// Идентификатор пользователя сессии.
		/// </summary>
		/// <exception cref="InvalidOperationException">Сессии нет.</exception>
		public Int32 UserIdentifier
		{
			get
			{
				if (userSession == null)
					throw new InvalidOperationException(ExecutionStrings.SessionIsNotRegistered);
				return userSession.UserIdentifier;
			}
		}

		/// <summary>
		/// Идентификатор сессии (Guid.Empty без сессии).
		/// </summary>
		public Guid UserSessionGuid
		{
			get { return userSession == null ? Guid.Empty : userSession.SessionGuid; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Параметры модуля; по умолчанию - пустой набор.
		/// </summary>
		public virtual ParameterSet GetParameterSet()
		{
			return new ParameterSet();
		}

		/// <summary>
		/// Код ответа на отсутствие обязательного параметра.
		/// </summary>
		public virtual int HandleMandatoryParameterAbsence(RequestParameter parameter)
		{
			return MandatoryParameterAbsenceCode;
		}

		/// <summary>
		/// Код ответа на ошибку разбора параметра.
		/// </summary>
		public virtual int HandleParameterParsing(RequestParameter parameter)
		{
			return ParameterParsingErrorCode;
		}

		/// <summary>
		/// Связывает модуль с хранилищем сессий и сессией запроса (по идентификатору из cookie).
		/// </summary>
		internal void AttachSession(IUserSessionStorage storage, Guid sessionGuid)
		{
			userSessionStorage = storage;
			userSession = null;
			UserSession session;
			if (storage != null && sessionGuid != Guid.Empty && storage.TryGetSession(sessionGuid, out session))
			{
				userSession = session;
			}
		}

		/// <summary>
		/// Есть ли у пользователя сессия.
		/// </summary>
		protected Boolean CheckUserSession(Int32 userIdentifier)
		{
			return SessionStorage.CheckUserSessionByIdentifier(userIdentifier);
		}

		/// <summary>
		/// Делает текущей сессию пользователя, уже зарегистрированную.
		/// </summary>
		protected void SetCurrentSession(Int32 userIdentifier)
		{
			UserSession session;
			if (!SessionStorage.TryGetSession(userIdentifier, out session))
				throw new InvalidOperationException(ExecutionStrings.SessionIsNotRegistered);
			userSession = session;
		}

		/// <summary>
		/// Регистрирует новую сессию пользователя и делает её текущей.
		/// </summary>
		protected UserSession RegisterSession(Int32 userIdentifier)
		{
			userSession = SessionStorage.Register(userIdentifier);
			return userSession;
		}

		/// <summary>
		/// Снимает регистрацию всех сессий пользователя.
		/// </summary>
		protected void UregisterUserSession(Int32 userIdentifier)
		{
			SessionStorage.Unregister(userIdentifier);
			if (userSession != null && userSession.UserIdentifier == userIdentifier)
				userSession = null;
		}

		/// <summary>
		/// Снимает регистрацию текущей сессии.
		/// </summary>
		protected void UnregisterSesison()
		{
			if (userSession != null)
			{
				SessionStorage.Unregister(userSession);
				userSession = null;
			}
		}

		private IUserSessionStorage SessionStorage
		{
			get
			{
				if (userSessionStorage == null)
					throw new InvalidOperationException(ExecutionStrings.SessionStorageAbsence);
				return userSessionStorage;
			}
		}

		#endregion
	}
}
