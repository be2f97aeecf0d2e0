using System;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.MobileDataServer.Services;

namespace QuaneRen.MP2003.MobileDataServer.Settings
{
	/// <summary>
	/// Represents the base configurable data
	/// </summary>
	public abstract class BaseSettings
	{
		/// <summary>
		/// Check cfg table for the right structure
		/// </summary>
		/// <param name="cfgTable">cfg table</param>
		internal static void CheckCFGInfo(DataTable cfgTable)
		{
			if (cfgTable == null)
				throw new ArgumentNullException("cfgTable");

			// Exactly two columns, CFGKEY and CFGVALUE, make a valid cfg table.
			if (cfgTable.Columns.Count != 2)
				throw new MDSException(CultureStrings.ConfigTableMalformed);

			if (!cfgTable.Columns.Contains("CFGKEY") || !cfgTable.Columns.Contains("CFGVALUE"))
				throw new MDSException(CultureStrings.ConfigTableMalformed);
		}

		/// <summary>
		/// Save the parameter in the internal table and store it
		/// </summary>
		/// <param name="dt">cfg table</param>
		/// <param name="group">group id</param>
		/// <param name="key">parameter key in the group</param>
		/// <param name="value">parameter value</param>
		protected void SetValue(DataTable dt, int group, int key, string value)
		{
			if (dt == null)
				throw new ArgumentNullException("dba");

			if (value == null)
				throw new ArgumentNullException("value");

			// Group may be -1; with key -1..9 the stored id is group*10+key, so group 3 key 4
			// gives 34.
			if (-1 > group)
				throw new ArgumentOutOfRangeException("group");

			if (-1 > key || key > 9)
				throw new ArgumentOutOfRangeException("key");

			CheckCFGInfo(dt);

			DataRow row = dt.NewRow();

			// Keys go up to 9 so each group keeps its own block of ten ids; a key of -1 falls into
			// the block below.
			row["CFGKEY"] = group * 10 + key;
			row["CFGVALUE"] = value;

			// Adds a new row and does not replace one, so writing the same id twice into a table
			// with a primary key fails.
			dt.Rows.Add(row);
		}

		/// <summary>
		/// Get the parameter
		/// </summary>
		/// <param name="dt">cfg table</param>
		/// <param name="group">group id</param>
		/// <param name="key">parameter key in the group</param>
		/// <returns>Parameter value</returns>
		protected string GetValue(DataTable dt, int group, int key)
		{
			if (dt == null)
				throw new ArgumentNullException("dba");

			if (-1 > group)
				throw new ArgumentOutOfRangeException("group");

			if (-1 > key || key > 9)
				throw new ArgumentOutOfRangeException("key");


			CheckCFGInfo(dt);

			// Rows.Find needs a primary key on the table, and it looks up by the same group*10+key
			// id SetValue writes.
			DataRow row = dt.Rows.Find(group * 10 + key);

			// A missing parameter reads as an empty string, not null.
			if (row == null)
				return String.Empty;
			else
				return row["CFGVALUE"].ToString();
		}

		#region Abstract methods
		/// <summary>
		/// Save all the internal parameters to the cfg table
		/// </summary>
		/// <param name="dt">cfg table</param>
		/// <param name="group">settings group</param>
		internal abstract void SaveSettings(DataTable dt, SettingsGroup group);

		/// <summary>
		/// Read the internal information from the cfg table
		/// </summary>
		/// <param name="dt">cfg table</param>
		/// <param name="group">settings group</param>
		internal abstract void LoadSettings(DataTable dt, SettingsGroup group);
		#endregion //Abstract methods 
	}// public abstract class BaseSettings
}// namespace QuaneRen.MP2003.MobileDataServer.Settings
