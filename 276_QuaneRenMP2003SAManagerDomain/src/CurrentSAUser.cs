using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Права пользователя по объектам (окнам, справочникам).
	/// </summary>
	public interface ICurrentSAUserPermissionsDomain
	{
		Permission GetPermissions(PermissionObject permissionObject);
	}

	/// <summary>
	/// Вошедший пользователь: имя, профиль и права.
	/// </summary>
	public interface ICurrentSAUserDomain
	{
		string GetUserName();
		string GetProfileName();
		int GetUserId();
		ICurrentSAUserPermissionsDomain Permissions { get; }
	}

	/// <summary>
	/// Пользователь менеджера, вошедший по паролю (SAUSER), и права его профиля (SAUSERPVG).
	/// Один на программу.
	/// </summary>
	internal class CurrentSAUser : ICurrentSAUserDomain, ICurrentSAUserPermissionsDomain
	{
		private static readonly CurrentSAUser instance = new CurrentSAUser();

		private readonly object sync = new object();
		private bool loggedIn;
		private int userId;
		private string userName;
		private string profileName;
		private Dictionary<int, Permission> permissions = new Dictionary<int, Permission>();

		public static CurrentSAUser Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Вход по паролю: действующий (не удалённый, не заблокированный) пользователь с этим
		/// паролем. Пустой пароль не подходит никому. При неудаче прежний пользователь остаётся.
		/// </summary>
		public bool Login(string password)
		{
			if (string.IsNullOrEmpty(password))
				return false;

			DataTable users = SADataBase.Select(
				"SELECT u.SAUSERID, u.SAUSERNAME, u.SAUSERPROFILEID, p.SAUSERPROFILENAME FROM SAUSER u " +
				"LEFT JOIN SAUSERPROFILE p ON p.SAUSERPROFILEID = u.SAUSERPROFILEID " +
				"WHERE u.SAUSERPASSWORD = :SAUSERPASSWORD AND u.DELFLAG = 0 AND u.SAUSERDISABLED = 0 ORDER BY u.SAUSERID",
				SADataBase.P("SAUSER", "SAUSERPASSWORD", password));
			if (users.Rows.Count == 0)
				return false;

			DataRow user = users.Rows[0];
			int? profileId = SADataBase.ToNullableInt(user["SAUSERPROFILEID"]);
			Dictionary<int, Permission> userPermissions = new Dictionary<int, Permission>();
			if (profileId.HasValue)
			{
				DataTable pvg = SADataBase.Select(
					"SELECT SAUSERPVGKEY, SAUSERPVGVALUE FROM SAUSERPVG WHERE SAUSERPROFILEID = :SAUSERPROFILEID AND DELFLAG = 0",
					SADataBase.P("SAUSERPVG", "SAUSERPROFILEID", profileId.Value));
				foreach (DataRow row in pvg.Rows)
					userPermissions[SADataBase.ToInt(row["SAUSERPVGKEY"])] = (Permission)SADataBase.ToInt(row["SAUSERPVGVALUE"]);
			}

			lock (sync)
			{
				userId = SADataBase.ToInt(user["SAUSERID"]);
				userName = SADataBase.ToStr(user["SAUSERNAME"]) ?? "";
				profileName = SADataBase.ToStr(user["SAUSERPROFILENAME"]) ?? "";
				permissions = userPermissions;
				loggedIn = true;
			}
			return true;
		}

		public bool IsLoggedIn
		{
			get { lock (sync) { return loggedIn; } }
		}

		public string GetUserName()
		{
			lock (sync) { return userName; }
		}

		public string GetProfileName()
		{
			lock (sync) { return profileName; }
		}

		public int GetUserId()
		{
			lock (sync) { return userId; }
		}

		public ICurrentSAUserPermissionsDomain Permissions
		{
			get { return this; }
		}

		/// <summary>Права на объект; без записи в профиле (или без входа) — никаких.</summary>
		public Permission GetPermissions(PermissionObject permissionObject)
		{
			lock (sync)
			{
				Permission permission;
				if (loggedIn && permissions.TryGetValue((int)permissionObject, out permission))
					return permission;
				return 0;
			}
		}

		/// <summary>Бросает ServerPolicyException, если у пользователя нет права на действие.</summary>
		public void Demand(PermissionObject permissionObject, Permission action)
		{
			if ((GetPermissions(permissionObject) & action) != action)
				throw new ServerPolicyException(string.Format("Нет прав на это действие ({0}, {1}).", permissionObject, action));
		}
	}
}
