/*
 * Dumps tables as tab-separated text files under a timestamped folder, one file per table and
 * partition number. Path, name and date must be set through Init or the three-argument constructor
 * before Open. Open builds the file name and appends to an existing file, or writes a header of
 * column names to a new one; Write then adds rows. Open calls Close first, so one instance can
 * move from table to table.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DBManager.Updater
{
	public class FileArchive : IArchive
	{
		const string Delimiter = "\t";

		#region Members
		string arcPath = "";
		string arcName = "";
		string arcFile = "";
		StreamWriter fileStream;
		/// <summary>
		/// Keeps the construction time when the parameterless constructor is used and Init is never
		/// called.
		/// </summary>
		DateTime logDate = DateTime.Now;
		#endregion

		public FileArchive()
		{
		}

		public FileArchive(string path, string arcName, DateTime logDate)
		{
			Init(path, arcName, logDate);
		}

		public void Init(string path, string name, DateTime date)
		{
			if(path.Length==0 || name.Length==0)
				throw new ArgumentException(CultureStrings.ArcParametersInvalid);

			arcPath = path;
			arcName = name;
			logDate = date;
		}

		#region Properties
		public string		ArcPath
		{
			get{ return arcPath;}
		}

		public string		ArcName
		{
			get{ return arcName;}
		}

		public string		StorageName
		{
			get{return arcFile;}
		}

		/// <summary>
		/// Reads the length from disk each time. arcFile stays empty until the first Open.
		/// </summary>
		public long			StorageSize
		{
			get
			{
				FileInfo finfo = new FileInfo(arcFile);
				return Convert.ToInt64(finfo.Length); 
			}
		}

		public System.DateTime LogDate
		{
			get{ return logDate; }
		}
		#endregion

		#region IDumpService Members

		public void Open(DataTable tableSchema, int partitionNum)
		{
			bool firstDump = true;
			this.Close();

			if(arcPath.Length==0 || arcName.Length==0)
				throw new ArgumentException(CultureStrings.ArcServiceNotInitialized);

			// The separator is added to the field itself, so it is appended only once.
			if(arcPath[arcPath.Length-1] != Path.DirectorySeparatorChar)
				arcPath += Path.DirectorySeparatorChar;

			// The folder is path, then name, then the date as year_month_day__hour_minute_second.
			// For partition 7 of table T, the file inside it is T_007.txt.
			string sPath = arcPath + arcName + logDate.ToString("yyyy_MM_dd__HH_mm_ss");

			arcFile = string.Format("{0}{1}{2}_{3:000}.txt", sPath, Path.DirectorySeparatorChar, tableSchema.TableName, partitionNum);
	
			CreateDirIfNeed(sPath);

			// An existing file already has its header, so appending must not repeat it.
			if(File.Exists(arcFile))
			{
				firstDump = false;
			}

			// Opened for append with read sharing, encoded with code page 1251.
			fileStream = new StreamWriter( File.Open(arcFile, FileMode.Append, FileAccess.Write, FileShare.Read), System.Text.Encoding.GetEncoding(1251) );

			if(firstDump)
				MakeCaption(tableSchema);
		}

		public void Close()
		{
			if(fileStream != null)
				fileStream.Close();
		}

		/// <summary>
		/// A newline goes before each row, so the header needs no trailing newline and the file
		/// never ends with one. Convert.ToString turns DBNull into an empty string. Open must have
		/// been called.
		/// </summary>
		public void Write(DataTable table)
		{
			for(int r = 0; r<table.Rows.Count; r++)
			{
				DataRow dr = table.Rows[r];
				string str = "";
				fileStream.Write(System.Environment.NewLine);
				for(int c = 0; c<table.Columns.Count; c++)
				{
					str += Convert.ToString(dr[c]);
					if(c<table.Columns.Count-1)
						str+=Delimiter;
				}
				fileStream.Write(str);
			}
			fileStream.Flush();
		}
		#endregion

		#region Helpers
		private void CreateDirIfNeed(string path)
		{
			if(Directory.Exists( path ))
				return;

			Directory.CreateDirectory( path );
		}

		private void MakeCaption(DataTable tableSchema)
		{
			string str = "";
			for(int c = 0; c<tableSchema.Columns.Count; c++)
			{
				str += tableSchema.Columns[c].ColumnName;
				if(c<tableSchema.Columns.Count-1)
					str+=Delimiter;
			}
			fileStream.Write(str);
			fileStream.Flush();
		}
		#endregion
	}
}
