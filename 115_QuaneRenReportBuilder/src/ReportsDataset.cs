using System;
using System.Data;

namespace QuaneRen.ReportBuilder
{
	/// <summary>
	/// Дерево отчётов (Reports/ReportBuilder.xml): папки (Group) с вложенными папками и отчёты (Report)
	/// в папках.
	/// </summary>
	[Serializable]
	public class ReportsDataset : DataSet
	{
		private GroupDataTable tableGroup;
		private ReportDataTable tableReport;

		public ReportsDataset()
		{
			DataSetName = "ReportsDataset";
			tableGroup = new GroupDataTable();
			tableReport = new ReportDataTable();
			Tables.Add(tableGroup);
			Tables.Add(tableReport);
			Relations.Add(new DataRelation("Group_Group", tableGroup.GroupIdColumn, tableGroup.ParentGroupIdColumn));
			Relations.Add(new DataRelation("Group_Report", tableGroup.GroupIdColumn, tableReport.GroupIdColumn));
		}

		public GroupDataTable Group
		{
			get { return tableGroup; }
		}

		public ReportDataTable Report
		{
			get { return tableReport; }
		}

		[Serializable]
		public class GroupDataTable : DataTable
		{
			public GroupDataTable() : base("Group")
			{
				DataColumn id = Columns.Add("GroupId", typeof(int));
				id.AutoIncrement = true;
				id.AutoIncrementSeed = 1;
				id.AllowDBNull = false;
				Columns.Add("GroupName", typeof(string));
				Columns.Add("ParentGroupId", typeof(int));
				PrimaryKey = new DataColumn[] { id };
			}

			public DataColumn GroupIdColumn
			{
				get { return Columns["GroupId"]; }
			}

			public DataColumn ParentGroupIdColumn
			{
				get { return Columns["ParentGroupId"]; }
			}

			public GroupRow NewGroupRow()
			{
				return (GroupRow)NewRow();
			}

			public void AddGroupRow(GroupRow row)
			{
				Rows.Add(row);
			}

			protected override Type GetRowType()
			{
				return typeof(GroupRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new GroupRow(builder);
			}
		}

		public class GroupRow : DataRow
		{
			internal GroupRow(DataRowBuilder builder) : base(builder)
			{
			}

			public int GroupId
			{
				get { return (int)this["GroupId"]; }
				set { this["GroupId"] = value; }
			}

			public string GroupName
			{
				get { return this["GroupName"] is DBNull ? "" : (string)this["GroupName"]; }
				set { this["GroupName"] = value; }
			}

			/// <summary>Папка, в которую вложена эта; null у корневой.</summary>
			public GroupRow GroupRowParent
			{
				get { return (GroupRow)GetParentRow(Table.DataSet.Relations["Group_Group"]); }
				set { SetParentRow(value, Table.DataSet.Relations["Group_Group"]); }
			}

			public GroupRow[] GetGroupRows()
			{
				return (GroupRow[])GetChildRows(Table.DataSet.Relations["Group_Group"]);
			}

			public ReportRow[] GetReportRows()
			{
				return (ReportRow[])GetChildRows(Table.DataSet.Relations["Group_Report"]);
			}
		}

		[Serializable]
		public class ReportDataTable : DataTable
		{
			public ReportDataTable() : base("Report")
			{
				Columns.Add("ReportName", typeof(string));
				Columns.Add("FileName", typeof(string));
				Columns.Add("GroupId", typeof(int));
			}

			public DataColumn GroupIdColumn
			{
				get { return Columns["GroupId"]; }
			}

			public ReportRow NewReportRow()
			{
				return (ReportRow)NewRow();
			}

			public void AddReportRow(ReportRow row)
			{
				Rows.Add(row);
			}

			protected override Type GetRowType()
			{
				return typeof(ReportRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ReportRow(builder);
			}
		}

		public class ReportRow : DataRow
		{
			internal ReportRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string ReportName
			{
				get { return this["ReportName"] is DBNull ? "" : (string)this["ReportName"]; }
				set { this["ReportName"] = value; }
			}

			public string FileName
			{
				get { return this["FileName"] is DBNull ? "" : (string)this["FileName"]; }
				set { this["FileName"] = value; }
			}

			/// <summary>Папка отчёта.</summary>
			public GroupRow GroupRow
			{
				get { return (GroupRow)GetParentRow(Table.DataSet.Relations["Group_Report"]); }
				set { SetParentRow(value, Table.DataSet.Relations["Group_Report"]); }
			}
		}
	}
}
