/*
 * Reads a single value from the client info table by its key, for data that the synchronization
 * client writes there. The query runs through the base class Select with a named KEY parameter.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Строки CLIENTINFO, которые клиент синхронизации пишет по ответу сервера (срок лицензии и др.).
	/// </summary>
	public class DataSyncClntGateway : PCashDbGateway, IDataSyncClntGateway
	{
		public DataSyncClntGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public string Load(string key)
		{
			DataTable table = Select("select \"VALUE\" from " + SyncConst.ClientInfo.TableName + " where \"KEY\" = :KEY",
				Params(SyncConst.ClientInfo.TableName, "KEY", key));
			// A missing key and a stored NULL both give null, so callers cannot tell them apart.
			if (table.Rows.Count == 0 || table.Rows[0].IsNull(0))
			{
				return null;
			}
			return table.Rows[0][0].ToString();
		}
	}
}
