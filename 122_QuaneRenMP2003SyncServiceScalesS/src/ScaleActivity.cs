/*
 * Holds the polling state of one scale and turns it into, or back from, a one-row DataTable built
 * on a shared column schema. SetSchema must run before ToDataTable, because ToDataTable clones the
 * stored schema. ToEntity reads the first row of a given table into a new instance. Both
 * directions store booleans as 1 or 0 and store missing times as DBNull.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager
{
    /// <summary>
    /// Состояние опроса весов
    /// </summary>
    class ScaleActivity
    {
        /// <summary>
        /// Lock object for reading and setting tableSchema. The Guard property exposes it so
        /// outside code can lock on the same object.
        /// </summary>
        private static object guard = new object();
        /// <summary>
        /// Holds column structure only, with no rows. It stays null until the first SetSchema call.
        /// </summary>
        private static DataTable tableSchema;

        public string ScaleName = "";
        public string ScaleFriendlyName = "";
        public string ErrorMsg = "";

        public int SareaID;
        public int SystemID;
        public int ScaleID;
        public int ErrorNum;

        public bool IsActive = true;
        public DateTime? LastSyncTime;
        public DateTime? LastPingTime;
        public int UpdateNum;
        public bool IsDeleted;

        /// <summary>
        /// Only the first call stores a schema. Later calls are ignored, even if their columns
        /// differ. Clone copies the structure without any rows.
        /// </summary>
        public static void SetSchema(DataTable table)
        {
            lock (guard)
            {
                if (!IsInitialized)
                    tableSchema = table.Clone();
            }
        }

        public static bool IsInitialized
        {
            get { lock (guard) { return (tableSchema != null); } }
        }

        public static object Guard
        {
            get { return guard; }
        }

        /// <summary>
        /// Read without taking the lock, so it returns null until SetSchema has run.
        /// </summary>
        public static DataTable TableSchema
        {
            get { return tableSchema; }
        }

        /// <summary>
        /// Each call builds a new table from the stored schema that holds exactly one row. It
        /// throws if SetSchema has not run yet, because tableSchema is then null.
        /// </summary>
        public DataTable ToDataTable()
        {
            DataTable table = tableSchema.Clone();
            DataRow row = table.NewRow();

            row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ErrorMsg] = this.ErrorMsg;
            row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ErrorNum] = this.ErrorNum;
            // Stored as 1 or 0 so that ToEntity can read it back by comparing with 1.
            row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.IsActive] = (this.IsActive ? 1 : 0);
            // A null time is written as DBNull, and ToEntity turns DBNull back into null. A set
            // time is written as the string returned by ToLogDate.
            if (this.LastPingTime.HasValue)
                row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.LastPingTime] =
                    QuaneRen.Globals.DateTimeHelper.ToLogDate(this.LastPingTime.Value);
            else
                row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.LastPingTime] = DBNull.Value;

            if (this.LastSyncTime.HasValue)
                row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.LastSyncTime] =
                    QuaneRen.Globals.DateTimeHelper.ToLogDate(this.LastSyncTime.Value);
            else
                row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.LastSyncTime] = DBNull.Value;

            row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ScaleFriendlyName] = this.ScaleFriendlyName;
            row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ScaleID] = this.ScaleID;
            row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ScaleName] = this.ScaleName;
            row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.SystemID] = this.SystemID;
            row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.SareaID] = this.SareaID;
            row[QuaneRen.MP2003.Globals.SyncConst.UpdateNumField] = this.UpdateNum;
            // Written as 1 or 0 in the same way as IsActive.
            row[QuaneRen.MP2003.Globals.SyncConst.DelFlagField] = (this.IsDeleted ? 1 : 0);

            table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// Only Rows[0] is read, so any further rows are ignored. A null table or a table with no
        /// rows throws before any field is set.
        /// </summary>
        public static ScaleActivity ToEntity(DataTable table)
        {
            if (table == null)
                throw new ArgumentNullException();
            if (table.Rows.Count == 0)
                throw new ArgumentException("ScaleActivity-table parameter has zero rows count");

            DataRow row = table.Rows[0];

            ScaleActivity entity = new ScaleActivity();

            // Only ErrorMsg and the two times accept DBNull. The other string columns are cast
            // directly, so a DBNull in them throws InvalidCastException.
            if (row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ErrorMsg] is System.DBNull)
                entity.ErrorMsg = "";
            else
                entity.ErrorMsg = (string)row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ErrorMsg];
            entity.ErrorNum = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ErrorNum]);
            // Any value other than 1, for example 2, gives false.
            entity.IsActive = (Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.IsActive]) == 1 ? true : false);
            // A non-null value must be a string, because it is cast before LogToDate parses it.
            if (row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.LastPingTime] is System.DBNull)
                entity.LastPingTime = null;
            else
                entity.LastPingTime = QuaneRen.Globals.DateTimeHelper.LogToDate(
                    (string)row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.LastPingTime]);

            if (row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.LastSyncTime] is System.DBNull)
                entity.LastSyncTime = null;
            else
                entity.LastSyncTime = QuaneRen.Globals.DateTimeHelper.LogToDate(
                    (string)row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.LastSyncTime]);

            entity.ScaleFriendlyName = (string)row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ScaleFriendlyName];
            entity.ScaleID = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ScaleID]);
            entity.ScaleName = (string)row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.ScaleName];
            entity.SystemID = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.SystemID]);
            entity.SareaID = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.ScaleActivity.SareaID]);
            entity.UpdateNum = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.UpdateNumField]);
            // As with IsActive, only the value 1 marks the entity as deleted.
            entity.IsDeleted = (Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.DelFlagField]) == 1 ? true : false);

            return entity;
        }
    }
}
