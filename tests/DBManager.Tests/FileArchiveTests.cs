/*
 * Checks the text file FileArchive writes for a table: tab-separated, a header of column names
 * first, rows after, in code page 1251. UNIT is filled with one row and read, and the connection
 * is closed before the archive is touched, so FileArchive works from the DataTable alone.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager.Updater;
using Xunit;

namespace DBManager.Tests
{
	[Collection("db")]
	public class FileArchiveTests
	{
		[Fact]
		public void WritesATableAsTabSeparatedCp1251Text()
		{
			MPBaseMediator db = DBManagerDatabase.Open();
			DataTable unit;
			try
			{
				db.ClearDir("UNIT", true);
				db.ExecuteNonQuery("insert into UNIT (UNITID, UNITNAME, UNITFULLNAME) values (1, 'кг', 'килограмм')");
				unit = db.GetDir("UNIT");
			}
			finally
			{
				db.Close();
			}

			string dir = Path.Combine(Path.GetTempPath(), "dbmgr-arc-" + Guid.NewGuid().ToString("N"));
			FileArchive arc = new FileArchive(dir, "arc", new DateTime(2024, 3, 5, 14, 7, 9));
			arc.Open(unit, 7);
			arc.Write(unit);
			// a second open of the same part appends rows without another header
			arc.Open(unit, 7);
			arc.Write(unit);
			arc.Close();

			// The file sits in a subfolder named by the prefix plus the constructor's timestamp as
			// year_month_day__hour_minute_second. The file name is the table name plus the part
			// number padded to three digits, so 7 gives _007.
			string file = Path.Combine(Path.Combine(dir, "arc2024_03_05__14_07_09"), "UNIT_007.txt");
			Assert.Equal(file, arc.StorageName);
			byte[] bytes = File.ReadAllBytes(file);
			Directory.Delete(dir, true);
			string row = "1\tкг\tкилограмм\t0\t0";
			// The trailing 0 and 0 are the table's DELFLAG and UPDATENUM defaults. The expected
			// text has one header and two identical rows, with no line break after the last row.
			string expected = "UNITID\tUNITNAME\tUNITFULLNAME\tDELFLAG\tUPDATENUM" + Environment.NewLine + row + Environment.NewLine + row;
			Assert.Equal(Encoding.GetEncoding(1251).GetBytes(expected), bytes);
		}
	}
}
