/*
 * Base for database gateways. It holds a required context manager and an optional permission
 * checker for subclasses, and reserves primary keys through a context.
 */
using System;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;

namespace QuaneRen.MP2003.CommonUnits.GatewayManagement
{
	/// <summary>
	/// База шлюзов к базе данных: менеджер контекстов и проверка прав.
	/// </summary>
	public abstract class BaseDbGateway
	{
		private IDbContextManager contextManager;
		/// <summary>
		/// May be null; the constructor checks only contextManager.
		/// </summary>
		private IPermissionChecker permissionChecker;

		protected BaseDbGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
		{
			if (contextManager == null)
			{
				throw new ArgumentNullException("contextManager");
			}
			this.contextManager = contextManager;
			this.permissionChecker = permissionChecker;
		}

		protected IDbContextManager ContextManager
		{
			get
			{
				return contextManager;
			}
		}

		protected IPermissionChecker PermissionChecker
		{
			get
			{
				return permissionChecker;
			}
		}

		/// <summary>
		/// Резервирует следующий ключ поля fieldName таблицы tableName.
		/// </summary>
		protected int ReservePK(string tableName, string fieldName)
		{
			// Runs in its own context. With no outer context, the reservation gets its own
			// transaction, committed when the using block ends. Inside an outer context, it joins
			// that transaction and is committed or rolled back with it.
			using (IDbAccessContext context = contextManager.CreateContext())
			{
				return context.ReservePK(tableName, fieldName);
			}
		}
	}
}
