using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Gateways;

namespace QuaneRen.MP2003.Documents.Services
{
	/// <summary>
	/// Сеанс пользователя: подключение к базе, текущий пользователь, его права (SAUSERPVG профиля
	/// пользователя: набор флагов Permission на каждый PermissionObject).
	/// </summary>
	public sealed class Session : IDisposable
	{
		private DataProvider dataProvider;
		private readonly User curUser;
		private readonly EnviromentSettings enviromentSettings = new EnviromentSettings();
		private readonly Dictionary<int, Permission> permissions = new Dictionary<int, Permission>();

		internal Session(DataProvider dataProvider, User curUser)
		{
			this.dataProvider = dataProvider;
			this.curUser = curUser;
			// гостевой сеанс (без пользователя) читает справочники и прав не имеет
			if (curUser != null)
			{
				curUser.Session = this;
				LoadPermissions();
			}
		}

		/// <summary>Пользователь сеанса; у гостевого сеанса - null.</summary>
		public User CurUser
		{
			get { return curUser; }
		}

		public EnviromentSettings EnviromentSettings
		{
			get { return enviromentSettings; }
		}

		/// <summary>Подключение сеанса к базе.</summary>
		public DataProvider DataProvider
		{
			get
			{
				if (dataProvider == null)
					throw new ObjectDisposedException(GetType().Name);
				return dataProvider;
			}
		}

		public void BeginTransaction()
		{
			DataProvider.BeginTransaction();
		}

		public void Commit()
		{
			DataProvider.Commit();
		}

		public void Rollback()
		{
			DataProvider.Rollback();
		}

		public bool InTransaction
		{
			get { return DataProvider.InTransaction; }
		}

		/// <summary>
		/// Ключ прав (SAUSERPVGKEY) на документы данного вида: DocumentPermissionKeyBase + вид документа
		/// (у задания - вид документа, для которого оно дано).
		/// </summary>
		public const int DocumentPermissionKeyBase = 1000;

		/// <summary>
		/// Есть ли у пользователя право на действие над объектом.
		/// </summary>
		public bool CheckPermission(PermissionObject permissionObject, Permission permission)
		{
			return CheckPermission((int)permissionObject, permission);
		}

		/// <summary>
		/// Есть ли у пользователя право на действие над документом (права - на вид документа).
		/// </summary>
		public bool CheckPermission(Document document, Permission permission)
		{
			return CheckPermission(GetPermissionKey(document.DocType), permission);
		}

		/// <summary>
		/// Требует право: его нет - PermissionException.
		/// </summary>
		public void DemandPermission(PermissionObject permissionObject, Permission permission)
		{
			if (!CheckPermission(permissionObject, permission))
				throw new PermissionException(string.Format(CultureStrings.PermissionDenied,
					curUser.FullName, permission, permissionObject));
		}

		public void DemandPermission(Document document, Permission permission)
		{
			if (!CheckPermission(document, permission))
				throw new PermissionException(string.Format(CultureStrings.PermissionDenied,
					curUser.FullName, permission, document.DocType));
		}

		/// <summary>
		/// Право на действие над документами данного вида (создание нового документа).
		/// </summary>
		public bool CheckPermission(DocumentType docType, Permission permission)
		{
			return CheckPermission(GetPermissionKey(docType), permission);
		}

		public void DemandPermission(DocumentType docType, Permission permission)
		{
			if (!CheckPermission(docType, permission))
				throw new PermissionException(string.Format(CultureStrings.PermissionDenied,
					curUser.FullName, permission, docType));
		}

		/// <summary>
		/// Ключ прав на документы данного вида.
		/// </summary>
		public static int GetPermissionKey(DocumentType docType)
		{
			return DocumentPermissionKeyBase + (int)Document.GetBaseDocumentType(docType);
		}

		private bool CheckPermission(int permissionKey, Permission permission)
		{
			Permission granted;
			if (!permissions.TryGetValue(permissionKey, out granted))
				return false;
			return (granted & permission) == permission;
		}

		/// <summary>
		/// Закрывает подключение сеанса.
		/// </summary>
		public void Close()
		{
			if (dataProvider != null)
			{
				dataProvider.Disconnect();
				dataProvider = null;
			}
		}

		public void Dispose()
		{
			Close();
		}

		private void LoadPermissions()
		{
			permissions.Clear();
			CompanyDataSet.SAUSERPVGDataTable table = new CompanyDataSet.SAUSERPVGDataTable();
			new UserGateway(DataProvider).LoadAllUserPvg(curUser.UserID, table);
			foreach (CompanyDataSet.SAUSERPVGRow row in table)
				permissions[row.SAUSERPVGKEY] = (Permission)row.SAUSERPVGVALUE;
		}
	}
}
