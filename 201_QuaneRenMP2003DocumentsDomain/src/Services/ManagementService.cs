using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Gateways;

namespace QuaneRen.MP2003.Documents.Services
{
	/// <summary>
	/// Открытие сеансов работы пользователей с базой документов.
	/// </summary>
	public sealed class ManagementService
	{
		private static ManagementService instance;
		private static readonly object guard = new object();

		private ManagementService()
		{
		}

		public static ManagementService GetUniqueInstance()
		{
			lock (guard)
			{
				if (instance == null)
					instance = new ManagementService();
				return instance;
			}
		}

		/// <summary>
		/// Открывает сеанс пользователя, найденного по паролю (SAUSER.SAUSERPASSWORD), на базе из
		/// файла настроек программы. Нет такого пользователя - NotFoundException, пользователь
		/// заблокирован - PermissionException.
		/// </summary>
		/// <param name="usePool">Подключение из пула</param>
		public Session OpenSession(string password, bool usePool)
		{
			DataProvider dataProvider = Connect(usePool);
			try
			{
				CompanyDataSet.SAUSERDataTable table = new CompanyDataSet.SAUSERDataTable();
				new UserGateway(dataProvider).LoadUser(password ?? "", table);
				if (table.Count == 0)
					throw new NotFoundException(CultureStrings.UserNotFoundByPassword);
				return CreateSession(dataProvider, table[0]);
			}
			catch
			{
				dataProvider.Disconnect();
				throw;
			}
		}

		/// <summary>
		/// Открывает сеанс пользователя по его номеру (SAUSER.SAUSERID).
		/// </summary>
		public Session OpenSession(int userID, bool usePool)
		{
			DataProvider dataProvider = Connect(usePool);
			try
			{
				CompanyDataSet.SAUSERDataTable table = new CompanyDataSet.SAUSERDataTable();
				new UserGateway(dataProvider).LoadUser(userID, table);
				if (table.Count == 0)
					throw new NotFoundException(string.Format(CultureStrings.UserNotFound, userID));
				return CreateSession(dataProvider, table[0]);
			}
			catch
			{
				dataProvider.Disconnect();
				throw;
			}
		}

		/// <summary>
		/// Открывает гостевой сеанс (без пользователя и прав) на базе из файла настроек программы:
		/// службам, которые только читают справочники (прайс-чекеры, киоски).
		/// </summary>
		/// <param name="usePool">Подключение из пула</param>
		public Session OpenGuestSession(bool usePool)
		{
			return new Session(Connect(usePool), null);
		}

		private static DataProvider Connect(bool usePool)
		{
			DataProvider dataProvider = new DataProvider();
			dataProvider.Connect(usePool);
			return dataProvider;
		}

		private static Session CreateSession(DataProvider dataProvider, CompanyDataSet.SAUSERRow row)
		{
			User user = new User(row, null);
			if (user.Disabled)
				throw new PermissionException(string.Format(CultureStrings.UserDisabled, user.FullName));
			Session session = new Session(dataProvider, user);
			Log.Write(string.Format(CultureStrings.SessionOpened, user.FullName), Log.MessageType.Information);
			return session;
		}
	}
}
