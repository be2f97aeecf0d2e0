using System.Collections;
using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// A connection that the plug-in's queries read through (023's DataProvider of the documents' gateways does the
	/// same for its own database): opened on the parameters of a settings connection, directories and prepared
	/// queries read as tables. Calls on one provider run one at a time.
	/// </summary>
	public sealed class DataProvider
	{
		private readonly IMPDataBase dataBase = new MPBaseMediator();

		/// <summary>Opens the database of dbParam (DBConst keys).</summary>
		public void Connect(Hashtable dbParam, bool usePool, bool useSysLog)
		{
			lock (dataBase)
			{
				dataBase.Open(dbParam, usePool, useSysLog);
			}
		}

		public void Disconnect()
		{
			lock (dataBase)
			{
				dataBase.Close();
			}
		}

		public bool IsConnected
		{
			get
			{
				lock (dataBase)
				{
					return dataBase.IsOpened();
				}
			}
		}

		/// <summary>The rows of directory (table) dirName.</summary>
		public DataTable GetDir(string dirName)
		{
			lock (dataBase)
			{
				return dataBase.GetDir(dirName);
			}
		}

		public DataTable GetDir(PrepQuery query)
		{
			lock (dataBase)
			{
				return dataBase.GetDir(query, false);
			}
		}
	}
}
