/*
 * Represents one stored scale: it reads a row by identifier, keeps its department, model, port,
 * status, error and activity fields in memory, and writes them back on Save. A Scale is made
 * either by the public constructor, which reads an existing row, or by CreateNew, which picks the
 * next identifier and takes defaults from the model's configuration. In both cases a ScaleParams
 * object holding the model's parameters is built alongside it. Save checks the port against the
 * model, then in one transaction writes the scale row, the parameters and the matching
 * scale-activity row. Every database call locks the shared IMPDataBase object, and changing
 * department, model or port through the properties resets ScaleStatus to MapClear or ScaleClear.
 */
using System;
using System.Data;

using QuaneRen.Devices;
using QuaneRen.Devices.Scales;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

using QuaneRen.MP2003.DataProviders;

using QuaneRen.MP2003.ScaleManager.Globals;

namespace QuaneRen.MP2003.ScaleManager.Domain
{
	public class DomainHelper
	{
		/// <summary>
		/// Marks a missing department, area or scale identifier; Save stores it as a database null
		/// and Load turns a null back into it.
		/// </summary>
		public static readonly int UndefinedID = -1;
	}

	public class Scale
	{
		#region Fields

		/// <summary>
		/// Parameters of this scale's model, rebuilt on every Load and by CreateNew, and saved
		/// together with the scale row.
		/// </summary>
		private ScaleParams scaleParams;

		/// <summary>
		/// Shared database; it is also the lock object for every query here and in ScaleParams.
		/// </summary>
		private IMPDataBase mpDatabase;

		public static readonly int DefaultScaleErrorID = 1;
		public static readonly int ScaleConnectErrorID = 2;

		private int scaleID = DomainHelper.UndefinedID;		
		private int sdeptID = DomainHelper.UndefinedID;
		private int sareaID = DomainHelper.UndefinedID;

		private string scaleName = "";
		private string scaleModelName = "";

		private int portNumber = 1;
		private string portAddress = "";
		private int errorNum;

		private PortType portType;

		private ScaleStatus scaleStatus;

		private string scaleError = "";

		private bool isActive;

		/// <summary>
		/// Zero ticks stands for an empty stored sync time: Load turns an empty or blank string
		/// into this value.
		/// </summary>
		private DateTime lastSyncTime = new DateTime(0);

		/// <summary>
		/// Built once by CreateQueries and reused; the identifier value is set on the query
		/// parameter before each run.
		/// </summary>
		private PrepQuery loadByScaleIDQuery;
		private PrepQuery loadSAreaIDQuery;

		private string scaleFriendlyName = "";

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Used by CreateNew, which fills the fields itself instead of loading a row.
		/// </summary>
		private Scale()
		{
		}
		/// <summary>
		/// Creates Scale instrance with specified identifier
		/// </summary>
		/// <param name="mpDatabase">Source database</param>
		/// <param name="scaleID">Scale identifier</param>
		public Scale(IMPDataBase mpDatabase, int scaleID)
		{
			this.mpDatabase = mpDatabase;
			this.scaleID = scaleID;

			CreateQueries();
			// The queries must exist before Load, which binds the identifier; Load throws
			// MPDbException when no row has this identifier.
			Load(scaleID);
		}

		/// <summary>
		/// Builds an unsaved scale for the given model; nothing is written to the scale table until
		/// Save.
		/// </summary>
		public static Scale CreateNew(IMPDataBase mpDatabase, string scaleModelName)
		{
			// The lock covers reading the maximum identifier, so callers sharing this database
			// object cannot read the same maximum at the same time; the new row itself is only
			// written by a later Save.
			lock (mpDatabase)
			{
				// Count scale identifier
				IMPDbCommandExecuter commandExecuter = (IMPDbCommandExecuter) mpDatabase;
				string sqlSelect = string.Format("select max({1}) from {0}", SyncConst.Scale.TableName, SyncConst.Scale.ScaleID);
				int scaleID = 0;
				object count = commandExecuter.GetScalar(sqlSelect);
				// An empty table gives DBNull, so the value stays 0 and the first scale gets 1;
				// with a stored maximum of 7 the new scale gets 8.
				if (!(count is DBNull) && count != null)
				{
					scaleID = Convert.ToInt32(count);
				}
				scaleID ++;

				Scale scale = new Scale();
				scale.mpDatabase = mpDatabase;
				scale.scaleID = scaleID;
				scale.CreateQueries();
				scale.scaleModelName = scaleModelName;
				// Set before Port so that the Port setter's status rule, which leaves MapClear
				// alone, keeps this status.
				scale.scaleStatus = ScaleStatus.MapClear;

				ILabelPrintScale scaleConf = ScalesLoader.GetScale(scaleModelName);
				// Goes through the PortType, PortNumber and PortAddress setters.
				scale.Port = scaleConf.DefaultPort;
                scale.scaleFriendlyName = scaleConf.DeviceFriendlyName;

				// Parameters are loaded for the new identifier, so any rows already stored under
				// it override the model defaults.
				scale.scaleParams = new ScaleParams(mpDatabase, scaleConf, scale.Port.Type, scale.ScaleID);

				return scale;
			}
		}

		/// <summary>
		/// Creates queries
		/// </summary>
		private void CreateQueries()
		{
			QueryParamCollection paramsColl = new QueryParamCollection();
			// The placeholder is the parameter prefix followed by the column name, and the value
			// is bound under that column name when Load runs.
			string sqlSelect = string.Format("select * from {1} where {2}={0}{2}", QueryParam.ParamsPref,
				SyncConst.Scale.TableName,
				SyncConst.Scale.ScaleID);
			paramsColl.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.ScaleID, SyncConst.Scale.ScaleID));
			loadByScaleIDQuery = new PrepQuery(sqlSelect, paramsColl);

			paramsColl = new QueryParamCollection();
			// Looks up a department's area in the ScaleSDept table; SAreaID runs this query.
			sqlSelect = string.Format("select {2} from {1} where {3}={0}{3}", QueryParam.ParamsPref,
							 SyncConst.ScaleSDept.TableName,
							 SyncConst.ScaleSDept.SAreaID,
							 SyncConst.ScaleSDept.SDeptID);
			paramsColl.Add(new QueryParam(SyncConst.ScaleSDept.TableName, SyncConst.ScaleSDept.SDeptID, SyncConst.ScaleSDept.SDeptID));
			loadSAreaIDQuery = new PrepQuery(sqlSelect, paramsColl);
		}

		#endregion
		#region Methods

		/// <summary>
		/// Writes the scale row, its parameters and its activity row as one unit. If no transaction
		/// is open, one is started here and committed or rolled back here; otherwise the caller's
		/// transaction is used and left to the caller to end.
		/// </summary>
		public void Save()
		{
            // Runs before any database work, so an unsupported port throws DeviceException and
            // nothing is written.
            CheckPortSupported();

			bool isTransInit = false;
			lock (mpDatabase)
			{
				// An empty table with the scale table's schema; the one new row is passed to
				// UpdateDir.
				DataTable tbl = mpDatabase.GetDirSchema(SyncConst.Scale.TableName);
			
				DataRow row = tbl.NewRow();
				row[SyncConst.Scale.ScaleID] = scaleID;
				// An unassigned department is stored as a database null.
				if (sdeptID == DomainHelper.UndefinedID)
				{
					row[SyncConst.Scale.SDeptID] = DBNull.Value;
				}
				else
				{
					row[SyncConst.Scale.SDeptID] = sdeptID;
				}

				row[SyncConst.Scale.ScaleName] = scaleName;
				row[SyncConst.Scale.ScaleModel] = scaleModelName;

				row[SyncConst.Scale.PortType] = (int) portType;
				row[SyncConst.Scale.PortNumber] = portNumber;
				row[SyncConst.Scale.PortAddress] = portAddress;

				row[SyncConst.Scale.ScaleStatus] = (int) scaleStatus;
				row[SyncConst.Scale.ErrorNum] = errorNum;
				row[SyncConst.Scale.ScaleError] = scaleError;
				
				// Stored as 1 or 0; Load reads it back with Convert.ToBoolean.
				row[SyncConst.Scale.IsActive] = Convert.ToInt32(isActive);

				// Paired with DateTimeHelper.LogToDate in Load.
				row[SyncConst.Scale.LastSyncTime] = DateTimeHelper.ToLogDate(lastSyncTime);

				tbl.Rows.Add(row);

				try
				{
					if (!mpDatabase.InTransaction())
					{
						mpDatabase.BeginTransaction();
						isTransInit = true;
					}
					mpDatabase.UpdateDir(tbl);

					// ScaleParams.Save finds the open transaction and neither starts nor ends one,
					// so its delete and inserts belong to this transaction.
					scaleParams.Save();

					// Its lock on mpDatabase is taken again by the same thread, which a C# lock
					// allows.
					UpdateScaleActivityData();
						
					if (isTransInit)
					{
						mpDatabase.EndTransaction(true);
					}
				}
				catch (Exception)
				{
					// Only a transaction begun here is rolled back; the exception is rethrown in
					// every case.
					if (isTransInit)
					{
						mpDatabase.EndTransaction(false);
					}
					throw;
				}
			}
		}

		/// <summary>
		/// Reloads scale from specified database
		/// </summary>
		/// <param name="mpDatabase">Source database</param>
		public void Reload(IMPDataBase mpDatabase)
		{
			if (mpDatabase == null)
			{
				throw new ArgumentNullException();
			}
			this.mpDatabase = mpDatabase;
			// Rereads every field and rebuilds ScaleParams from the given database, overwriting
			// any unsaved changes.
			Load(scaleID);
		}

		/// <summary>
		/// Deletes scale with specified id
		/// </summary>
		public static void Delete(IMPDataBase mpDatabase, int scaleID)
		{
			// Removing scale
			QueryParamCollection paramsColl = new QueryParamCollection();
			// Removes the scale row, then marks its activity row with the delete flag 1 and update
			// number 0; both statements run under one lock, and no transaction is started here.
			string sqlDelScale = string.Format("delete from {1} where {2}={0}{2}", QueryParam.ParamsPref,
				SyncConst.Scale.TableName,
				SyncConst.Scale.ScaleID);
			paramsColl.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.ScaleID,
				SyncConst.Scale.ScaleID, scaleID));
			PrepQuery delQuery = new PrepQuery(sqlDelScale, paramsColl);

			// Updating scale activity
			paramsColl = new QueryParamCollection();
			string sqlUpdateScaleActivity = string.Format("update {1} set {3}=1, {4}=0 where {2}={0}{2}", 
				new object[]{QueryParam.ParamsPref,
								SyncConst.ScaleActivity.TableName,
								SyncConst.ScaleActivity.ScaleID,
								SyncConst.DelFlagField,
								SyncConst.UpdateNumField});
			paramsColl.Add(new QueryParam(SyncConst.ScaleActivity.TableName,
				SyncConst.ScaleActivity.ScaleID,
				SyncConst.ScaleActivity.ScaleID, scaleID));
			PrepQuery updateScaleActivityQuery = new PrepQuery(sqlUpdateScaleActivity, paramsColl);

			IMPDbCommandExecuter commandExecuter = (IMPDbCommandExecuter) mpDatabase;
			lock (mpDatabase)
			{
				commandExecuter.ExecuteNonQuery(delQuery);
				commandExecuter.ExecuteNonQuery(updateScaleActivityQuery);
			}
		}

		/// <summary>
		/// Counts rows with the identifier; any count above zero means the scale exists.
		/// </summary>
		public static bool Exists(IMPDataBase mpDatabase, int scaleID)
		{
			QueryParamCollection paramsColl = new QueryParamCollection();
			string sqlSelectScale = string.Format("select count(*) from {1} where {2}={0}{2}", QueryParam.ParamsPref,
				SyncConst.Scale.TableName,
				SyncConst.Scale.ScaleID);
			paramsColl.Add(new QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.ScaleID, SyncConst.Scale.ScaleID, scaleID));
			PrepQuery selectScale = new PrepQuery(sqlSelectScale, paramsColl);

			IMPDbCommandExecuter commandExecuter = (IMPDbCommandExecuter) mpDatabase;
			lock (mpDatabase)
			{
				return Convert.ToInt32(commandExecuter.GetScalar(selectScale)) > 0;
			}
		}

		/// <summary>
		/// Load all scales from database
		/// </summary>
		/// <param name="mpDatabase">IMPDatabase object</param>
		/// <returns>Array of scales from database</returns>
		public static Scale[] LoadAll(IMPDataBase mpDatabase)
		{
			// Each row becomes a full Scale through the public constructor, which reads its row
			// again by identifier and loads its parameters; those loads re-enter the lock held
			// here. An empty table gives an empty array.
			lock (mpDatabase)
			{
				DataTable tbl = mpDatabase.GetDir(SyncConst.Scale.TableName);
				Scale[] scales = new Scale[tbl.Rows.Count];
				for (int i = 0; i < scales.Length; i++)
				{
					int scaleID = Convert.ToInt32(tbl.Rows[i][SyncConst.Scale.ScaleID]);
					scales[i] = new Scale(mpDatabase, scaleID);
				}
				return scales;
			}
		}
		
		/// <summary>
		/// Asks the model's configuration whether the current port type is supported.
		/// </summary>
		private void CheckPortSupported()
		{
			ILabelPrintScale scale = ScalesLoader.GetScale(scaleModelName);
			if (!((IDevice) scale).IsPortSupported(portType))
			{
				throw new DeviceException(string.Format(CultureStrings.PortNotSupported, portType.ToString()));
			}
		}
		
		/// <summary>
		/// Copies name, friendly name, error number and message and the activity flag into the
		/// activity row for this scale's identifier and resets its update number to 0; Save calls
		/// it inside its transaction.
		/// </summary>
		private void UpdateScaleActivityData()
		{
			// The activity table holds the flag as 1 or 0.
			int iAct = (IsActive) ? 1 : 0;

			QueryParamCollection paramsColl = new QueryParamCollection();
			string sqlUpdate = string.Format("update {1} set {3}={0}{3}, {4}={0}{4},{5}={0}{5},{6}={0}{6},{7}=0, {8}={0}{8} where {2}={0}{2}", 
				new object[]{QueryParam.ParamsPref,
							SyncConst.ScaleActivity.TableName,
							SyncConst.ScaleActivity.ScaleID,
							SyncConst.ScaleActivity.ScaleName,
							SyncConst.ScaleActivity.ScaleFriendlyName,
							SyncConst.ScaleActivity.ErrorNum,
							SyncConst.ScaleActivity.ErrorMsg,
							SyncConst.UpdateNumField,
							SyncConst.ScaleActivity.IsActive});
			paramsColl.Add(new QueryParam(SyncConst.ScaleActivity.TableName,
								SyncConst.ScaleActivity.ScaleID,
								SyncConst.ScaleActivity.ScaleID, scaleID));
			paramsColl.Add(new QueryParam(SyncConst.ScaleActivity.TableName,
				SyncConst.ScaleActivity.IsActive,
				SyncConst.ScaleActivity.IsActive, iAct));
			paramsColl.Add(new QueryParam(SyncConst.ScaleActivity.TableName,
				SyncConst.ScaleActivity.ScaleName,
				SyncConst.ScaleActivity.ScaleName, ScaleName));
			paramsColl.Add(new QueryParam(SyncConst.ScaleActivity.TableName, 
				SyncConst.ScaleActivity.ScaleFriendlyName,
				SyncConst.ScaleActivity.ScaleFriendlyName, ScaleFriendlyName));
			paramsColl.Add(new QueryParam(SyncConst.ScaleActivity.TableName,
				SyncConst.ScaleActivity.ErrorNum,
				SyncConst.ScaleActivity.ErrorNum, this.ErrorNum));
			paramsColl.Add(new QueryParam(SyncConst.ScaleActivity.TableName,
				SyncConst.ScaleActivity.ErrorMsg,
				SyncConst.ScaleActivity.ErrorMsg, this.scaleError));

			PrepQuery updateQuery = new PrepQuery(sqlUpdate, paramsColl);

			IMPDbCommandExecuter commandExecuter = (IMPDbCommandExecuter) mpDatabase;
			lock (mpDatabase)
			{
				commandExecuter.ExecuteNonQuery(updateQuery);
			}
		}

		private void Load(int scaleID)
		{
			lock (mpDatabase)
			{
				// Bound inside the lock, so the value and the query run together.
				loadByScaleIDQuery.Parameters.SetValue(SyncConst.Scale.ScaleID, scaleID);
				
				DataTable tbl = mpDatabase.GetDir(loadByScaleIDQuery, false);
				if (tbl.Rows.Count == 0)
				{
					throw new MPDbException(CultureStrings.ScalesNotFoundInDB);
				}
			
				DataRow row = tbl.Rows[0];

				// A null department means the scale is unassigned and becomes UndefinedID.
				object id = row[SyncConst.Scale.SDeptID];
				if (id is DBNull || id == null)
				{
					sdeptID = DomainHelper.UndefinedID;
				}
				else
				{
					sdeptID = Convert.ToInt32(id);
				}

				scaleName = Convert.ToString(row[SyncConst.Scale.ScaleName]);
				scaleModelName = Convert.ToString(row[SyncConst.Scale.ScaleModel]);

				portType = (PortType) Convert.ToInt32(row[SyncConst.Scale.PortType]);
				portNumber = Convert.ToInt32(row[SyncConst.Scale.PortNumber]);
				id = row[SyncConst.Scale.PortAddress];
				if (id is DBNull || id == null)
				{
					portAddress = "";
				}
				else
				{
					portAddress = Convert.ToString(id);
				}

				scaleStatus = (ScaleStatus) Convert.ToInt32(row[SyncConst.Scale.ScaleStatus]);
				errorNum = Convert.ToInt32(row[SyncConst.Scale.ErrorNum]);

				id = row[SyncConst.Scale.ScaleError];
				if (id is DBNull || id == null)
				{
					scaleError = "";
				}
				else
				{
					scaleError = Convert.ToString(row[SyncConst.Scale.ScaleError]);
				}

				isActive = Convert.ToBoolean(row[SyncConst.Scale.IsActive]);

				// An empty or blank stored time becomes DateTime(0), the same value a new scale
				// starts with.
				string tmp = Convert.ToString(row[SyncConst.Scale.LastSyncTime]).Trim();
				if (tmp.Length == 0)
				{
					lastSyncTime = new DateTime(0);
				}
				else
				{
					lastSyncTime = DateTimeHelper.LogToDate(tmp);
				}

				// Load params
				ILabelPrintScale scaleConfig = ScalesLoader.GetScale(scaleModelName);
				// Parameters follow the stored model and port type, so they are rebuilt from that
				// model's defaults on every load.
				scaleParams = new ScaleParams(mpDatabase, scaleConfig, portType, scaleID);
                // The friendly name is not read from the scale row; it comes from the model
                // configuration.
                scaleFriendlyName = scaleConfig.DeviceFriendlyName;
			}
		}

		public int ScaleID 
		{
			get {return scaleID;}
		}
		public int SDeptID
		{
			get {return sdeptID;}
			// Setting the same value changes nothing; a new department resets the status to
			// MapClear.
			set
			{
				if (sdeptID == value) return;
				sdeptID = value;

				scaleStatus = ScaleStatus.MapClear;
			}
		}

		/// <summary>
		/// Computed on every read: UndefinedID when no department is set or the department has no
		/// ScaleSDept row, otherwise the area of the first row.
		/// </summary>
		public int SAreaID
		{
			get 
			{
				if (sdeptID == DomainHelper.UndefinedID)
				{
					return DomainHelper.UndefinedID;
				}
				loadSAreaIDQuery.Parameters.SetValue(SyncConst.ScaleSDept.SDeptID, sdeptID);
				DataTable tbl = null;
				lock (mpDatabase)
				{
					tbl = mpDatabase.GetDir(loadSAreaIDQuery, false);
				}
				if (tbl.Rows.Count == 0)
				{
					return DomainHelper.UndefinedID;
				}
				return Convert.ToInt32(tbl.Rows[0][SyncConst.ScaleSDept.SAreaID]);
			}
		}

		public string ScaleName
		{
			get {return scaleName;}
            set {scaleName = value;}
		}

		public string ScaleModelName
		{
			get {return scaleModelName;}
			// A new model changes any status except MapClear to ScaleClear; MapClear, which a
			// department change sets, is kept.
			set 
			{
				if (scaleModelName == value) return;
				scaleModelName = value;

				if (scaleStatus != ScaleStatus.MapClear)
				{
					scaleStatus = ScaleStatus.ScaleClear;
				}
			}
		}

        public string ScaleFriendlyName
        {
            get {return scaleFriendlyName;}
        }

		public PortType PortType
		{
			get {return portType;}
			// Same status rule as ScaleModelName.
			set 
			{
				if (portType == value) return;
				portType = value;	
			
				if (scaleStatus != ScaleStatus.MapClear)
				{
					scaleStatus = ScaleStatus.ScaleClear;
				}
			}
		}
		public int PortNumber
		{
			get {return portNumber;}
			set 
			{
				if (portNumber == value) return;
				portNumber = value;

				if (scaleStatus != ScaleStatus.MapClear)
				{
					scaleStatus = ScaleStatus.ScaleClear;
				}
			}
		}
		public string PortAddress
		{
			get {return portAddress;}
			set 
			{
				if (portAddress == value) return;
				portAddress = value;

				if (scaleStatus != ScaleStatus.MapClear)
				{
					scaleStatus = ScaleStatus.ScaleClear;
				}
			}
		}
		/// <summary>
		/// Each read builds a new Port; an assignment sets type, number and address through their
		/// setters, so each change follows the status rule.
		/// </summary>
		public Port Port
		{
			get {return new Port(portType, portNumber, portAddress);}
			set
			{
				this.PortType = value.Type;
				this.PortNumber = value.Number;
				this.PortAddress = value.IPAddress;
			}
		}

		public ScaleStatus ScaleStatus
		{
			get {return scaleStatus;}
			set {scaleStatus = value;}
		}

		public string ScaleError
		{
			get {return scaleError;}
			set {scaleError = value;}
		}

		public bool IsActive
		{
			get {return isActive;}
			set {isActive = value;}
		}

		public int ErrorNum
		{
			get {return errorNum;}
			set {errorNum = value;}
		}

		public DateTime LastSyncTime
		{
			get {return lastSyncTime;}
			set {lastSyncTime = value;}
		}

		/// <summary>
		/// Passes through to ScaleParams; the values reach the database only on Save.
		/// </summary>
		public Parameter[] Parameters
		{
			get { return scaleParams.Parameters; }
			set { scaleParams.Parameters = value; }
		}

		#endregion
	}
}
