/*
 * Provides sync processors with a stop check and a shared way to flag local rows as read.
 * Subclasses implement Process and poll IsTerminated, which calls the handler given at
 * construction. MarkLocalAsRead runs one prepared query per row, keyed by the table's primary-key
 * columns.
 */
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SyncService {
/// <summary>
/// Base class for SAM sync services
/// </summary>
	internal abstract class IntegrationServiceBase
	{
		public delegate bool CheckTerminatedHandler();
		public IntegrationServiceBase(CheckTerminatedHandler checkTerminatedHandler)
		{
			this.checkTerminatedHandler = checkTerminatedHandler;
		}

		public bool IsTerminated
		{
			get {return this.checkTerminatedHandler();}
		}

		public abstract void Process();

		protected virtual void MarkLocalAsRead(IMPDbCommandExecuter dbCE, DataTable dir)
		{
			// The query is built once from the table and reused, and only its key parameters
			// change per row. A table with no primary key still runs the query once per row, with
			// no keys set.
			PrepQuery markAsRead = QueryBuilder.MarkAsReadQuery(dir);
			foreach (DataRow markRow in dir.Rows)
			{
				for (int i = 0; i < dir.PrimaryKey.Length; i++)
				{
					DataColumn col = dir.PrimaryKey[i];
					markAsRead.Parameters.SetValue(col.ColumnName, markRow[col]);
				}
				dbCE.ExecuteNonQuery(markAsRead);
			}
		}
		private CheckTerminatedHandler checkTerminatedHandler;
	}
}
