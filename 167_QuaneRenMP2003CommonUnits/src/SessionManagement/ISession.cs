using QuaneRen.MP2003.CommonUnits.Permissions;

namespace QuaneRen.MP2003.CommonUnits.SessionManagement
{
	/// <summary>
	/// Сессия пользователя: шлюзы к данным, проверка прав, пользователь.
	/// </summary>
	public interface ISession
	{
		/// <summary>
		/// Шлюз, зарегистрированный для интерфейса T; исключение, если его нет.
		/// </summary>
		T GetGateway<T>() where T : class;

		IPermissionChecker PermissionChecker { get; }

		IUser User { get; }

		int SessID { get; }

		bool IsClosed { get; }

		void Close();
	}

	/// <summary>
	/// Пользователь сессии.
	/// </summary>
	public interface IUser
	{
		int Id { get; }

		string Name { get; }
	}
}
