/*
 * Adapts MPBaseMediator to IDataProvider. It opens and closes the connection, runs the transaction
 * calls and the queries, and forwards each call to the one mediator instance it owns. Every method
 * catches MPDbException and throws MPDataProviderException with the same message and the original
 * as the inner exception, so callers deal with one exception type. Other exceptions pass through
 * unchanged. Connection parameters come from the constructor or from the property, and are read
 * only when Connect is called.
 */
using System.Collections;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Соединение с базой через MPBaseMediator. Ошибки базы (MPDbException) выходят
	/// как MPDataProviderException.
	/// </summary>
	public class DbDataProvider : IDataProvider
	{
		/// <summary>
		/// One mediator per provider. Connection, transaction and queries all run on this single
		/// instance.
		/// </summary>
		private MPBaseMediator dataBase = new MPBaseMediator();
		/// <summary>
		/// May be null. Connect passes it on as is, and its summary says the program's settings
		/// file is used then.
		/// </summary>
		private Hashtable connectionParameters;

		/// <summary>
		/// Без параметров подключения: до Connect можно задать ConnectionParameters, иначе
		/// берутся параметры из файла настроек программы.
		/// </summary>
		public DbDataProvider()
		{
		}

		public DbDataProvider(Hashtable connectionParameters)
		{
			this.connectionParameters = connectionParameters;
		}

		public Hashtable ConnectionParameters
		{
			get
			{
				return connectionParameters;
			}
			set
			{
				connectionParameters = value;
			}
		}

		#region IConnectionManager

		public bool IsConnected
		{
			get
			{
				return dataBase.IsOpened();
			}
		}

		/// <summary>
		/// Открывает соединение из пула, без журнала sys_log; открытое соединение
		/// переоткрывается.
		/// </summary>
		public void Connect()
		{
			try
			{
				// Reads the current connectionParameters, so a change made through the property
				// takes effect at the next Connect.
				dataBase.Open(connectionParameters, true, false);
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
		}

		public void Disconnect()
		{
			try
			{
				dataBase.Close();
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
		}

		#endregion

		#region Transactions

		public bool InTransaction
		{
			get
			{
				// Checks IsOpened first, so a closed connection reports false without asking the
				// mediator about a transaction.
				return dataBase.IsOpened() && dataBase.InTransaction();
			}
		}

		public void BeginTransaction()
		{
			try
			{
				dataBase.BeginTransaction();
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Commit and Rollback both go through EndTransaction and differ only in the flag passed to
		/// the mediator.
		/// </summary>
		public void Commit()
		{
			EndTransaction(true);
		}

		public void Rollback()
		{
			EndTransaction(false);
		}

		private void EndTransaction(bool commit)
		{
			try
			{
				dataBase.EndTransaction(commit);
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
		}

		#endregion

		#region Queries

		public DataTable ExecSql(PrepQuery query)
		{
			try
			{
				// Cast to IMPDataBase selects the interface's GetDir(query, bool), which has no
				// row limit.
				return ((IMPDataBase)dataBase).GetDir(query, false);
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Не более topCount строк; 0 - все строки (выборка без ограничения).
		/// </summary>
		public DataTable ExecSql(PrepQuery query, int topCount)
		{
			// Example: topCount 0 calls the unlimited overload; topCount 5 goes to the
			// three-argument GetDir with the limit 5. No other value gets special handling here.
			if (topCount == 0)
			{
				return ExecSql(query);
			}
			try
			{
				return dataBase.GetDir(query, false, topCount);
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
		}

		public int ExecNonQuery(PrepQuery query)
		{
			try
			{
				return dataBase.ExecuteNonQuery(query);
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
		}

		public object GetScalar(PrepQuery query)
		{
			try
			{
				return dataBase.GetScalar(query);
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
		}

		public int UpdateDir(DataTable table)
		{
			try
			{
				return dataBase.UpdateDir(table);
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
		}

		#endregion
	}
}
