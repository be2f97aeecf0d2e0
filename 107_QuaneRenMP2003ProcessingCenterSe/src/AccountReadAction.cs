/*
 * Reads the accounts whose update numbers fall in the range given by the two bounds into a
 * DataTable, while holding the database object's lock. Result stays null until ProcessSyncAction
 * has run.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	#region Internal types
	internal sealed class AccountReadAction : SyncAction
	{
		private long updateNumFrom;
		private long updateNumTo;
		private System.Data.DataTable result = null;

		public AccountReadAction(long updateNumFrom, long updateNumTo)
		{
			this.updateNumFrom = updateNumFrom;
			this.updateNumTo = updateNumTo;
		}

		public System.Data.DataTable Result
		{
			get{ return result; }
		}

		protected override void ProcessSyncAction(IMPDataBase dataBase)
		{
			lock(dataBase)
			{
				PrepQuery query = AccountQueryBuilder.GetAccountsByUpdateNumQuery();
				query.Parameters["UpdateNumFromParam"].ParamValue = updateNumFrom;
				query.Parameters["UpdateNumToParam"].ParamValue = updateNumTo;

				result = dataBase.GetDir(query, false);
				// Binary remoting format makes the table serialize in binary form when it is
				// passed across a remoting boundary.
				result.RemotingFormat = System.Data.SerializationFormat.Binary;
			}
		}
	}
	#endregion
}
