/*
 * Holds the parameter set of one scale. Load starts from the model's default parameters for the
 * port type and overwrites each value whose key appears in the scale's stored rows. Save replaces
 * all of the scale's stored rows with the current values. Save joins a transaction already open on
 * the database, which is how Scale.Save includes it, or else starts and ends its own. Every
 * database call locks the shared IMPDataBase object.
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
	internal class ScaleParams
	{
		#region Fields

		private PrepQuery loadByIDQuery;
		private PrepQuery deleteByIDQuery;

		private Parameter[] defaultParams;
		private Parameter[] curParams;

		private IMPDataBase mpDatabase;
		private int scaleID;

		#endregion
		#region Construction and destruction
		public ScaleParams(IMPDataBase mpDatabase, ILabelPrintScale scaleConfig, PortType portType, int scaleID)
		{
			this.mpDatabase = mpDatabase;
			this.scaleID = scaleID;

			// Defaults depend on the port type, so the same model on another port type can get a
			// different parameter list.
			defaultParams = scaleConfig.GetDefaultParameters(portType);

			CreateQueries();

			Load(scaleID);
		}
		#endregion
		#region Methods

		public void Save()
		{
			bool isTransInit = false;
			lock (mpDatabase)
			{
				try
				{
					if (!mpDatabase.InTransaction())
					{
						mpDatabase.BeginTransaction();
						isTransInit = true;
					}

					// Deleteing old params
					deleteByIDQuery.Parameters.SetValue(SyncConst.ScaleParam.ScaleID, scaleID);
					IMPDbCommandExecuter commandExecuter = (IMPDbCommandExecuter) mpDatabase;
					commandExecuter.ExecuteNonQuery(deleteByIDQuery);

					// Updating new params
					DataTable tbl = mpDatabase.GetDirSchema(SyncConst.ScaleParam.TableName);
					foreach(Parameter param in curParams)
					{
						DataRow row = tbl.NewRow();
						row[SyncConst.ScaleParam.ScaleID] = scaleID;
						row[SyncConst.ScaleParam.ParamKey] = param.Key;
						// The value is written in the parameter's string form; Load converts it
						// back according to the parameter's type.
						row[SyncConst.ScaleParam.ParamValue] = param.ToString();

						tbl.Rows.Add(row);
					}
					mpDatabase.UpdateDir(tbl);

					if (isTransInit)
					{
						mpDatabase.EndTransaction(true);
					}
				}
				catch(Exception)
				{
					// Only a transaction begun here is rolled back before the exception is
					// rethrown.
					if (isTransInit)
					{
						mpDatabase.EndTransaction(false);
					}
					throw;
				}
			}
		}

		private void Load(int scaleID)
		{
			DataTable tbl = null;
			loadByIDQuery.Parameters.SetValue(SyncConst.ScaleParam.ScaleID, scaleID);
			
			//copyes default params
			curParams = new Parameter[defaultParams.Length];
			defaultParams.CopyTo(curParams, 0);
            
			lock (mpDatabase)
			{
				tbl = mpDatabase.GetDir(loadByIDQuery, false);
			}

			//we set param values from result set to all params found in result.
			foreach(Parameter param in curParams)
			{
				// Every row with a matching key is applied in turn, so if a key appears twice the
				// later row wins; rows arrive sorted by key.
				foreach (DataRow row in tbl.Rows)
				{
					int key = Convert.ToInt32(row[SyncConst.ScaleParam.ParamKey]);
					if (param.Key == key)
					{
						switch (param.Type)
						{
							case Parameter.ParametrType.Integer:
							// Logical values are stored as integers.
							case Parameter.ParametrType.Logical:
								param.IntValue = Convert.ToInt32(row[SyncConst.ScaleParam.ParamValue]);
								break;
							case Parameter.ParametrType.String:
							case Parameter.ParametrType.Char:
								param.StringValue = Convert.ToString(row[SyncConst.ScaleParam.ParamValue]);
								break;
							default:
								// A type other than the four handled ones stops the load with
								// DeviceException.
								throw new DeviceException(CultureStrings.UnknownParamType);
						}
					}
				}
			}
		}

		private void CreateQueries()
		{
			QueryParamCollection paramsColl = new QueryParamCollection();
			string sqlSelect = string.Format("select * from {1} where {2}={0}{2} order by {3}", QueryParam.ParamsPref,
				SyncConst.ScaleParam.TableName,
				SyncConst.ScaleParam.ScaleID,
				SyncConst.ScaleParam.ParamKey);
			paramsColl.Add(new QueryParam(SyncConst.ScaleParam.TableName, SyncConst.ScaleParam.ScaleID,
				SyncConst.ScaleParam.ScaleID));
			loadByIDQuery = new PrepQuery(sqlSelect, paramsColl);

			paramsColl = new QueryParamCollection();
			string sqlDelete = string.Format("delete from {1} where {2}={0}{2}", QueryParam.ParamsPref,
				SyncConst.ScaleParam.TableName,
				SyncConst.ScaleParam.ScaleID);
			paramsColl.Add(new QueryParam(SyncConst.ScaleParam.TableName, SyncConst.ScaleParam.ScaleID,
				SyncConst.ScaleParam.ScaleID));
			deleteByIDQuery = new PrepQuery(sqlDelete, paramsColl);
		}

		public int ScaleID
		{
			get {return scaleID;}
		}

		public Parameter[] Parameters
		{
			get
			{
				return curParams;
			}
			set
			{
				// A new array is made, so replacing a slot in the caller's array afterwards does
				// not change curParams.
				curParams = new Parameter[value.Length];
				value.CopyTo(curParams, 0);
			}
		}
		#endregion
	}
}
