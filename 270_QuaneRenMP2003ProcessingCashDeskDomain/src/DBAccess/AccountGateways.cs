/*
 * Gives the cash desk domain access to client accounts and account types. AccountGateway does not
 * read or write the database: it only builds a new, unsaved account for a client.
 * AccountTypeGateway reads the account type table and skips rows whose delete flag is set. Both
 * gateways get their connection and permission checks from the shared gateway base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Счета клиентов: сами счета ведёт процессинговый центр, касса лишь готовит новый счёт к открытию.
	/// </summary>
	public class AccountGateway : PCashDbGateway, IAccountGateway
	{
		public AccountGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		/// <summary>
		/// Returns an account with an empty Guid and zero numbers, marked IsNew; nothing is stored
		/// here.
		/// </summary>
		public Account CreateNew(int clientID, bool isLocal)
		{
			Account account = new Account(Guid.Empty, 0, clientID, 0, isLocal, null);
			account.IsNew = true;
			return account;
		}
	}

	/// <summary>
	/// Типы счетов из справочника кассы (ACCOUNTTYPE).
	/// </summary>
	public class AccountTypeGateway : PCashDbGateway, IAccountTypeGateway
	{
		public AccountTypeGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		/// <summary>
		/// Returns null when no undeleted row has this id, and otherwise maps the first row found.
		/// </summary>
		public AccountType LoadByID(int accountTypeID)
		{
			DataTable table = Select(String.Format("select * from {0} where {1}=:{1} and {2}=0",
				SyncConst.AccountType.TableName, SyncConst.AccountType.AccountTypeID, SyncConst.DelFlagField),
				Params(SyncConst.AccountType.TableName, SyncConst.AccountType.AccountTypeID, accountTypeID));
			return table.Rows.Count == 0 ? null : AccountTypeMapper.CreateFromRow(table.Rows[0]);
		}

		/// <summary>
		/// Ordered by id, so callers get the same order every time; with no undeleted types the
		/// result is an empty array.
		/// </summary>
		public AccountType[] LoadAll()
		{
			DataTable table = Select(String.Format("select * from {0} where {1}=0 order by {2}",
				SyncConst.AccountType.TableName, SyncConst.DelFlagField, SyncConst.AccountType.AccountTypeID), new QueryParamCollection());
			List<AccountType> result = new List<AccountType>();
			foreach (DataRow row in table.Rows)
			{
				result.Add(AccountTypeMapper.CreateFromRow(row));
			}
			return result.ToArray();
		}
	}
}
