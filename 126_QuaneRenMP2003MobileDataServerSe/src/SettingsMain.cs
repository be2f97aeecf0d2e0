/*
 * Keeps a keyed configuration table in memory. Load replaces its rows with those fetched through
 * the database accessor, the properties read or write single key rows, and Save writes the table
 * back. Changes persist only after Save, and getters called before Load return their defaults
 * because no rows exist yet.
 */
using System;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents
{
	internal class SettingsMain
	{
		private IMPDataBase baseAccessor;
		private SettingsDataSet settDataset;

		public SettingsMain( IMPDataBase baseAccessor )
		{
			this.baseAccessor = baseAccessor;
			settDataset = new SettingsDataSet();
		}

		public void Load()
		{
			// Clearing first keeps rows deleted in the database from lingering after a reload;
			// Merge with MissingSchemaAction.Ignore adds only tables and columns the typed dataset
			// already defines.
			settDataset.Clear();
			settDataset.Merge( baseAccessor.GetDir( SyncConst.MDSDocManagerCfg.TableName ), false, MissingSchemaAction.Ignore );
		}

		public void Save()
		{
			baseAccessor.UpdateDir( settDataset.MDSDOCMANAGERCFG );
		}

		public bool UseMDSPrefix
		{
			get
			{
				SettingsDataSet.MDSDOCMANAGERCFGRow row = settDataset.MDSDOCMANAGERCFG.FindByCFGKEY( SyncConst.MDSDocManagerCfg.UseMDSDocPrefix );
				if ( row == null || row.IsCFGVALUENull() )
					return false;
				string s = row.CFGVALUE.Trim();
				if ( s.Length == 0 )
					return false;
				// Any nonzero integer, such as "2", reads as true, while text that is not an
				// integer makes Convert.ToInt32 throw a FormatException.
				if ( Convert.ToInt32( s ) == 0 )
					return false;

				return true;

			}
			set
			{
				SettingsDataSet.MDSDOCMANAGERCFGRow row = settDataset.MDSDOCMANAGERCFG.FindByCFGKEY( SyncConst.MDSDocManagerCfg.UseMDSDocPrefix );
				// A missing key gets a new row, which is then overwritten below, so the setter
				// works before any Load.
				if ( row == null )
				{
					row = settDataset.MDSDOCMANAGERCFG.NewMDSDOCMANAGERCFGRow();
					row.CFGKEY = SyncConst.MDSDocManagerCfg.UseMDSDocPrefix;
					row.CFGVALUE = "0";
					settDataset.MDSDOCMANAGERCFG.Rows.Add( row );
				}
				if ( value )
					row.CFGVALUE = "1";
				else
					row.CFGVALUE = "0";

			}
		}


		public string MDSPrefix
		{
			get
			{
				SettingsDataSet.MDSDOCMANAGERCFGRow row = settDataset.MDSDOCMANAGERCFG.FindByCFGKEY( SyncConst.MDSDocManagerCfg.MDSDocPrefix );
				// An absent or null value reads as an empty string.
				if ( row == null || row.IsCFGVALUENull() )
					return "";

				return row.CFGVALUE;
			}
			set
			{
				SettingsDataSet.MDSDOCMANAGERCFGRow row = settDataset.MDSDOCMANAGERCFG.FindByCFGKEY( SyncConst.MDSDocManagerCfg.MDSDocPrefix );
				if ( row == null )
				{
					row = settDataset.MDSDOCMANAGERCFG.NewMDSDOCMANAGERCFGRow();
					row.CFGKEY = SyncConst.MDSDocManagerCfg.MDSDocPrefix;
					row.CFGVALUE = "";
					settDataset.MDSDOCMANAGERCFG.Rows.Add( row );
				}
				row.CFGVALUE = value;
			}
		}

		public string CurrencyName
		{
			get
			{
				SettingsDataSet.MDSDOCMANAGERCFGRow row = settDataset.MDSDOCMANAGERCFG.FindByCFGKEY( SyncConst.MDSDocManagerCfg.CurrencyName );
				// An absent or null value falls back to a built-in currency name.
				if ( row == null || row.IsCFGVALUENull() )
					return "грн";
				
				return row.CFGVALUE;
			}
			set
			{
				// Input is trimmed before it is checked and stored, so " x " is saved as "x";
				// blank input throws before any row is touched, and null fails at Trim.
				value = value.Trim();
				if ( value.Length == 0 )
				{
					throw new ArgumentOutOfRangeException( CultureStrings.CurrencyNameIsEmpty );
				}
				
				SettingsDataSet.MDSDOCMANAGERCFGRow row = settDataset.MDSDOCMANAGERCFG.FindByCFGKEY( SyncConst.MDSDocManagerCfg.CurrencyName );
				if ( row == null )
				{
					row = settDataset.MDSDOCMANAGERCFG.NewMDSDOCMANAGERCFGRow();
					row.CFGKEY = SyncConst.MDSDocManagerCfg.CurrencyName;
					row.CFGVALUE = "";
					settDataset.MDSDOCMANAGERCFG.Rows.Add( row );
				}
				row.CFGVALUE = value;
			}
		}

	}
}
