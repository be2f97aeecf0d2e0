/*
 * Applies bulk changes to client rows: it moves a list of clients into one group, or sets or
 * clears their lock flag. Each method first demands the Modify right on the client form, then runs
 * one UPDATE per id inside a single transaction. Only after the transaction returns does it report
 * the CLNT table as modified.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.UserPermission;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Клиенты (CLNT) рассылки: перевод в группу и блокировка списком.
	/// </summary>
	public class ClientGate
	{
		private const string Table = "CLNT";

		public void SetClientsGroup(List<int> clientIds, int groupId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Modify);
			SADataBase.InTransaction(delegate
			{
				// With an empty id list no UPDATE runs, but the table is still reported as
				// modified.
				foreach (int id in clientIds)
				{
					SADataBase.Execute("UPDATE CLNT SET CLNTGRPID = :CLNTGRPID WHERE CLNTID = :CLNTID",
						SADataBase.P(Table, "CLNTGRPID", groupId),
						SADataBase.P(Table, "CLNTID", id));
				}
			});
			ModificationManager.TableModified(Table);
		}

		public void BlockClients(List<int> clientIds, bool block)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Modify);
			SADataBase.InTransaction(delegate
			{
				foreach (int id in clientIds)
				{
					SADataBase.Execute("UPDATE CLNT SET ISLOCKED = :ISLOCKED WHERE CLNTID = :CLNTID",
						SADataBase.P(Table, "ISLOCKED", block ? 1 : 0),
						SADataBase.P(Table, "CLNTID", id));
				}
			});
			ModificationManager.TableModified(Table);
		}
	}
}
