/*
 * Typed DataSet with one table of saved connections, each row holding a name, server address,
 * port, last-used flag and system type under an auto-numbered Id key. The table overrides row
 * creation, so NewRow and NewConnectionsDataTableRow yield ConnectionsDataTableRow. That row's
 * properties read and write the columns by name.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.SettingsSupport
{
	/// <summary>
	/// Saved connections (the file Connections.xml beside the program).
	/// </summary>
	[Serializable]
	internal class ConnectionsDataSet : DataSet
	{
		private ConnectionsDataTableDataTable connectionsDataTable;

		public ConnectionsDataSet()
		{
			DataSetName = "ConnectionsDataSet";
			connectionsDataTable = new ConnectionsDataTableDataTable();
			Tables.Add(connectionsDataTable);
		}

		/// <summary>
		/// Table of connections
		/// </summary>
		public ConnectionsDataTableDataTable ConnectionsDataTable
		{
			get { return connectionsDataTable; }
		}

		/// <summary>
		/// Table of connections
		/// </summary>
		public class ConnectionsDataTableDataTable : DataTable
		{
			internal ConnectionsDataTableDataTable()
				: base("ConnectionsDataTable")
			{
				DataColumn id = new DataColumn("Id", typeof(int));
				// Ids start at 0 and rise by 1, so the first three rows added get 0, 1 and 2.
				id.AutoIncrement = true;
				id.AutoIncrementSeed = 0;
				id.AutoIncrementStep = 1;
				Columns.Add(id);
				Columns.Add(new DataColumn("ConnectionName", typeof(string)));
				Columns.Add(new DataColumn("ServerAddress", typeof(string)));
				Columns.Add(new DataColumn("Port", typeof(int)));
				Columns.Add(new DataColumn("IsLast", typeof(bool)));
				Columns.Add(new DataColumn("SystemType", typeof(int)));
				// Id is the primary key, so adding a row whose Id is already in the table throws
				// ConstraintException.
				PrimaryKey = new DataColumn[] { id };
			}

			public ConnectionsDataTableRow NewConnectionsDataTableRow()
			{
				return (ConnectionsDataTableRow)NewRow();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				// DataTable builds every row through this, which lets the cast in
				// NewConnectionsDataTableRow succeed.
				return new ConnectionsDataTableRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(ConnectionsDataTableRow);
			}

			protected override DataTable CreateInstance()
			{
				// Clone and Copy create their new table through this, so the result stays typed.
				return new ConnectionsDataTableDataTable();
			}
		}

		/// <summary>
		/// Connection
		/// </summary>
		public class ConnectionsDataTableRow : DataRow
		{
			internal ConnectionsDataTableRow(DataRowBuilder builder)
				: base(builder)
			{
			}

			public int Id
			{
				// The getters cast the stored value directly, so a column left as DBNull makes
				// them throw InvalidCastException.
				get { return (int)this["Id"]; }
				set { this["Id"] = value; }
			}

			public string ConnectionName
			{
				get { return (string)this["ConnectionName"]; }
				set { this["ConnectionName"] = value; }
			}

			public string ServerAddress
			{
				get { return (string)this["ServerAddress"]; }
				set { this["ServerAddress"] = value; }
			}

			public int Port
			{
				get { return (int)this["Port"]; }
				set { this["Port"] = value; }
			}

			public bool IsLast
			{
				get { return (bool)this["IsLast"]; }
				set { this["IsLast"] = value; }
			}

			public int SystemType
			{
				get { return (int)this["SystemType"]; }
				set { this["SystemType"] = value; }
			}
		}
	}
}
