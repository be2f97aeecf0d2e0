using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// A DataTable already in memory read as a table read stream: each ReadRecords returns the next rows.
	/// </summary>
	public class TableStorage : ITableReadStream
	{
		private DataTable table;
		private int position;
		private bool isOpened;

		public TableStorage(DataTable table)
		{
			this.table = table;
		}

		/// <summary>
		/// Opens the read stream at the first row; returns this storage as the stream to read.
		/// </summary>
		public ITableReadStream OpenReadStream()
		{
			this.position = 0;
			this.isOpened = true;
			return this;
		}

		public void FinishReading()
		{
			this.isOpened = false;
		}

		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			// Zero reads nothing: the caller gets the table's columns only, and the stream stays where it was.
			DataTable result = this.table.Clone();
			int rowCount = this.table.Rows.Count;
			while (this.position < rowCount && result.Rows.Count < maxRecCount)
			{
				result.ImportRow(this.table.Rows[this.position]);
				this.position++;
			}
			isEof = maxRecCount > 0 && this.position >= rowCount;
			return result;
		}

		public bool IsReadStreamOpened()
		{
			return this.isOpened;
		}
	}
}
