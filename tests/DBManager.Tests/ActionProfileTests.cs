/*
 * Round-trips an action profile through a temporary XML file. A parameter table and two data
 * tables go into ActionProfile.Save, and ActionProfile.Load must return the profile description
 * and the row values it was given.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using QuaneRen.MP2003.DBManager.SyncProfile;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace DBManager.Tests
{
	public class ActionProfileTests
	{
		[Fact]
		public void SavedProfileLoadsBack()
		{
			Hashtable prm = new Hashtable();
			prm[SyncConst.SAMgrActionProf.ProfDescrKey] = "Профиль касс";
			// Both tables use ActionID 5, which ties the field row to the action row. The two
			// tables list DELFLAG and UPDATENUM in opposite column order, and Rows.Add fills
			// columns by position, so each row's values follow its own table's order.
			DataTable action = new DataTable();
			action.Columns.Add(SyncConst.SAMgrAction.ActionID, typeof(int));
			action.Columns.Add(SyncConst.SAMgrAction.ActionName, typeof(string));
			action.Columns.Add(SyncConst.SAMgrAction.IsActive, typeof(int));
			action.Columns.Add(SyncConst.UpdateNumField, typeof(int));
			action.Columns.Add(SyncConst.DelFlagField, typeof(int));
			action.Rows.Add(5, "Выгрузка", 1, 9, 0);
			DataTable fields = new DataTable();
			fields.Columns.Add(SyncConst.SAMgrActionFields.ActionID, typeof(int));
			fields.Columns.Add(SyncConst.SAMgrActionFields.DirName, typeof(string));
			fields.Columns.Add(SyncConst.SAMgrActionFields.FieldName, typeof(string));
			fields.Columns.Add(SyncConst.DelFlagField, typeof(int));
			fields.Columns.Add(SyncConst.UpdateNumField, typeof(int));
			fields.Rows.Add(5, "ART", "ARTNAME", 0, 9);

			// The GUID in the name gives every run a file of its own. The file is deleted right
			// after Load, before any assert can fail.
			string path = Path.Combine(Path.GetTempPath(), "dbmgr-prof-" + Guid.NewGuid().ToString("N") + ".xml");
			ActionProfile.Save(path, prm, action, fields);

			Hashtable prm2;
			DataTable action2, fields2;
			ActionProfile.Load(path, out prm2, out action2, out fields2);
			File.Delete(path);

			Assert.Equal("Профиль касс", prm2[SyncConst.SAMgrActionProf.ProfDescrKey]);
			// Numbers are compared through Convert.ToInt32, so the asserts hold whatever numeric
			// column type Load gives back.
			Assert.Equal(5, Convert.ToInt32(action2.Rows[0][SyncConst.SAMgrAction.ActionID]));
			Assert.Equal("Выгрузка", action2.Rows[0][SyncConst.SAMgrAction.ActionName]);
			Assert.Equal(9, Convert.ToInt32(action2.Rows[0][SyncConst.UpdateNumField]));
			Assert.Equal("ART", fields2.Rows[0][SyncConst.SAMgrActionFields.DirName]);
			Assert.Equal("ARTNAME", fields2.Rows[0][SyncConst.SAMgrActionFields.FieldName]);
		}
	}
}
