/*
 * Loads one plugin's report list and database connection string from a settings DataSet, lets
 * callers edit them, and writes them back through the same settings controller. The constructor
 * prepares a report engine and then calls Iniialize, which loads the DataSet once and rebuilds
 * ReportInfo objects with their parameters from two tables. It also reads the connection string
 * from the config row whose key is 1. SaveSettings reuses that loaded DataSet, replacing its rows
 * from Reports and the current connection string. Methods that touch the database open it when
 * needed and close it in a finally block.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

using ADODB;
using MSDASC;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.WebGate.Settings;
using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport;
using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport.Entities;

using Connection = ADODB.Connection;
using FastReport;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewer.Settings
{
	class SettingsManager
	{
		/// <summary>
		/// Stays empty until Iniialize finds a config row with key 1 or SetDBConnection sets it,
		/// and is persisted only by SaveSettings.
		/// </summary>
		private string dbConnectionString = string.Empty;

		/// <summary>
		/// Callers edit this list directly through Reports; SaveSettings writes whatever it holds
		/// at that moment.
		/// </summary>
		private List<ReportInfo> reports = new List<ReportInfo>();

		private string pluginID;

		private IMPDataBase dataBase;

		/// <summary>
		/// Both set by Iniialize; SaveSettings silently does nothing when either is null.
		/// </summary>
		private DbDataSetSettingsController controller;
		private DataSet dataSet;
		private TfrxReportClass reportClass;

		public SettingsManager(string pluginID)
		{
			this.pluginID = pluginID;

			this.reportClass = new TfrxReportClass();
			this.reportClass.EngineOptions.SilentMode = frxSilentMode.simReThrow;
			// The resource path is the application startup folder plus a fixed file name.
			string rusFileName = Application.StartupPath + @"\Russian.frc";
			this.reportClass.Resources.LoadLanguageResourcesFromFile(rusFileName);

			// Construction opens the database and can throw if loading the settings fails.
			this.Iniialize();
		}

		public string PluginID
		{
			get { return pluginID; }
		}

		public string DBConnectionString
		{
			get { return this.dbConnectionString; }
		}

		public List<ReportInfo> Reports
		{
			get { return this.reports; }
		}

		/// <summary>
		/// Matching lowercases both sides, so "Sales" finds an alias stored as "SALES"; the first
		/// match wins and null means no report has that alias.
		/// </summary>
		public string GetReportFileName(string alias)
		{
			if (string.IsNullOrEmpty(alias))
			{
				throw new ArgumentNullException("alias");
			}
			
			foreach (ReportInfo report in this.Reports)
			{
				if (report.Alias.ToLower() == alias.ToLower())
				{
					return report.FileName;
				}
			}
			return null;
		}

		public void SaveSettings()
		{
			if (this.controller == null)
			{ 
				return;
			}

			if (this.dataSet == null)
			{
				return;
			}

			try
			{
				// All three tables must exist; the exception is raised inside the try, so the
				// finally block still closes an open database.
				if (!this.dataSet.Tables.Contains(ReportInfoTable.TableName))
				{
					throw new WebGatePluginException(CultureStrings.IncorrectSettingsSchema, this.PluginID);
				}

				if (!this.dataSet.Tables.Contains(ReportParamTable.TableName))
				{
					throw new WebGatePluginException(CultureStrings.IncorrectSettingsSchema, this.PluginID);
				}

				if (!this.dataSet.Tables.Contains(ConfigTable.TableName))
				{
					throw new WebGatePluginException(CultureStrings.IncorrectSettingsSchema, this.PluginID);
				}

				// фиксируем изменения в сохраненном DataSet
				this.dataSet.Tables[ReportInfoTable.TableName].Rows.Clear();
				this.dataSet.Tables[ReportParamTable.TableName].Rows.Clear();
				
				// Both tables were emptied first, so the saved state fully replaces the old one
				// and reports removed from the list disappear from storage.
				foreach (ReportInfo ri in this.Reports)
				{
					DataRow row = this.dataSet.Tables[ReportInfoTable.TableName].NewRow();
					// The Guid is stored as text; Iniialize parses it back with new Guid.
					row[ReportInfoTable.ReportID] = ri.ReportID.ToString();
					row[ReportInfoTable.Alias] = ri.Alias;
					row[ReportInfoTable.FileName] = ri.FileName;
					row[ReportInfoTable.Description] = ri.Description;

					this.dataSet.Tables[ReportInfoTable.TableName].Rows.Add(row);
					
					foreach (ReportParam rp in ri.ReportParams)
					{
						DataRow prow = this.dataSet.Tables[ReportParamTable.TableName].NewRow();
						// Parameter rows carry their report's ID string, which is how Iniialize
						// links them back to the report.
						prow[ReportParamTable.ReportID] = ri.ReportID.ToString();
						prow[ReportParamTable.Name] = rp.Name;
						prow[ReportParamTable.Description] = rp.Description;
						this.dataSet.Tables[ReportParamTable.TableName].Rows.Add(prow);
					}
				}

				// Exactly one config row, with key 1, is written, matching the row Iniialize looks
				// for.
				this.dataSet.Tables[ConfigTable.TableName].Rows.Clear();
				DataRow crow = this.dataSet.Tables[ConfigTable.TableName].NewRow();
				crow[ConfigTable.ConfigKey] = 1;
				crow[ConfigTable.ConfigValue] = this.dbConnectionString;
				this.dataSet.Tables[ConfigTable.TableName].Rows.Add(crow);

				if (!this.dataBase.IsOpened())
				{
					this.dataBase.Open(null, false, false);
				}
				this.controller.SaveSettings(this.dataSet);
			}
			finally
			{
				if (this.dataBase.IsOpened())
				{
					this.dataBase.Close();
				}
			}
		}

		/// <summary>
		/// Вызывается библиотека выбора параметров подключения к БД.
		/// </summary>
		public void SetDBConnection()
		{
			try
			{
				// The ADO connection is preloaded with the current string so the data link dialog
				// edits it in place; the edited string is read back from the same object. Errors
				// are logged and rethrown.
				Connection connection = new ConnectionClass();
				connection.ConnectionString = this.dbConnectionString;

				object oConnection = (object)connection;
				DataLinks pDialog = new DataLinksClass();
				pDialog.PromptEdit(ref oConnection);

				this.dbConnectionString = connection.ConnectionString;
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				throw;
			}
		}

		/// <summary>
		/// Получает пароль пользователя из БД системы сбора показаний.
		/// </summary>
		/// <param name="userName">Логин пользователя.</param>
		public string GetUserPassword(string userName)
		{
			if (string.IsNullOrEmpty(userName))
			{
				return null;
			}

			// The user-name column fills {3} twice: once inside lower() and once after the
			// parameter prefix as the parameter name. Only rows with the disabled flag and the
			// delete flag both 0 match. The name is lowercased on both sides, so the match ignores
			// case.
			string query = string.Format("select {2} from {1} where lower({3}) = {0}{3} and {4} = 0 and {5} = 0 ",
				QueryParam.ParamsPref, SyncConst.SAUser.TableName, SyncConst.SAUser.SAUserPassword,
				SyncConst.SAUser.SAUserName, SyncConst.SAUser.SAUserDisabled, SyncConst.DelFlagField);
			QueryParamCollection queryParam = new QueryParamCollection();
			queryParam.Add(new QueryParam(SyncConst.SAUser.TableName, SyncConst.SAUser.SAUserName, SyncConst.SAUser.SAUserName, userName.ToLower()));

			PrepQuery prepQuery = new PrepQuery(query, queryParam);
			try
			{
				if (!this.dataBase.IsOpened())
				{
					this.dataBase.Open(null, false, false);
				}
				DataTable passwords = dataBase.GetDir(prepQuery, false);
				// Only the first matching row is used; null is returned when none match.
				if (passwords.Rows.Count > 0)
				{
					return passwords.Rows[0][SyncConst.SAUser.SAUserPassword].ToString();
				}
			}
			finally
			{
				if (this.dataBase.IsOpened())
				{
					this.dataBase.Close();
				}
			}

			return null;
		}

		public void ShowDesigner(string reportFile)
		{
			// Nothing here throws: an empty path is ignored, a missing file gives a warning, and
			// load or designer errors are logged and shown.
			if (string.IsNullOrEmpty(reportFile))
			{
				return;
			}

			if (!File.Exists(reportFile))
			{
				MPMessage.ShowWarning(string.Format(CultureStrings.ReportFileNotFound, reportFile));
				return;
			}

			try
			{
				this.reportClass.LoadReportFromFile(reportFile);
				this.reportClass.DesignReport();
			}
			catch(Exception ex)
			{
				Log.Write(ex);
				MPMessage.ShowError(ex.Message);
			}
		}

		private void Iniialize()
		{
			try
			{
				this.dataBase = new MPBaseMediator();
				// The database is opened unconditionally here, unlike the other methods.
				this.dataBase.Open(null, false, false);

				SettingsConsumer consumer = new SettingsConsumer(this.pluginID);
				this.controller = new DbDataSetSettingsController(consumer, this.dataBase);
				this.dataSet = this.controller.LoadSettings();

				// A missing table is skipped, leaving Reports empty or the connection string
				// unchanged.
				if (this.dataSet.Tables.Contains(ReportInfoTable.TableName))
				{
					foreach (DataRow row in this.dataSet.Tables[ReportInfoTable.TableName].Rows)
					{
						string repID = row[ReportInfoTable.ReportID].ToString();
						ReportInfo ri =
							new ReportInfo(new Guid(repID));
						ri.Alias = row[ReportInfoTable.Alias].ToString();
						if (!Convert.IsDBNull(row[ReportInfoTable.FileName]))
						{
							ri.FileName = row[ReportInfoTable.FileName].ToString();
						}
						if (!Convert.IsDBNull(row[ReportInfoTable.Description]))
						{
							ri.Description = row[ReportInfoTable.Description].ToString();
						}

						if (this.dataSet.Tables.Contains(ReportParamTable.TableName))
						{
							// The filter reads like ReportID='<guid text>'; every matching
							// parameter is given this report's Guid.
							string filter = string.Format("{0}='{1}'", ReportParamTable.ReportID, repID);
							DataRow[] parameters = this.dataSet.Tables[ReportParamTable.TableName].Select(filter);
							foreach (DataRow prow in parameters)
							{
								ReportParam rp = new ReportParam(new Guid(repID));
								rp.Name = prow[ReportParamTable.Name].ToString();
								if (!Convert.IsDBNull(prow[ReportParamTable.Description]))
								{
									rp.Description = prow[ReportParamTable.Description].ToString();
								}

								ri.ReportParams.Add(rp);
							}
						}

						this.reports.Add(ri);

					}
				}

				if (this.dataSet.Tables.Contains(ConfigTable.TableName))
				{
					foreach (DataRow row in this.dataSet.Tables[ConfigTable.TableName].Rows)
					{
						// Only rows with key 1 and a non-null value count; if several qualify, the
						// last one wins.
						if (!Convert.IsDBNull(row[ConfigTable.ConfigValue]) && 
							Convert.ToInt32(row[ConfigTable.ConfigKey]) == 1)
						{
							this.dbConnectionString = row[ConfigTable.ConfigValue].ToString();
						}
					}
				}
			}
			finally
			{
				// The null check covers a failure in constructing MPBaseMediator, which would
				// leave dataBase unassigned.
				if (this.dataBase != null)
				{
					if (this.dataBase.IsOpened())
					{
						this.dataBase.Close();
					}
				}
			}
		}
	}
}
