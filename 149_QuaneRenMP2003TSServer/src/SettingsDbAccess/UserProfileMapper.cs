/*
 * Converts a UserProfile to and from a key/value DataTable whose rows hold a key, a profile id and
 * a value stored as a string. The static constructor builds an empty template with those three
 * columns once. GetSettingsTable copies the template's schema and writes seven rows from the root
 * profile. GetProfile looks up the same seven keys in a given table and applies each value it
 * finds through the profile's validating setters. Where a key is missing, the UserProfile
 * constructor default stays in place.
 */
using System;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.SettingsDbAccess
{
	internal class UserProfileMapper
	{
		/// <summary>
		/// Runs once before the first use of the class. The template it builds never receives rows
		/// and serves only as a schema to clone.
		/// </summary>
		static UserProfileMapper()
		{
			rootProfileId = 0;
			profileSettingsTable = new DataTable( SyncConst.DataPumpConfig.TableName );

			DataColumn keyColumn = new DataColumn( SyncConst.DataPumpConfig.Key, typeof( String ) );
			DataColumn profileIdColumn = new DataColumn( SyncConst.DataPumpConfig.ProfileID, typeof( int ) );
			DataColumn valueColumn = new DataColumn( SyncConst.DataPumpConfig.Value, typeof( String ) );

			profileSettingsTable.Columns.Add( keyColumn );
			profileSettingsTable.Columns.Add( profileIdColumn );
			profileSettingsTable.Columns.Add( valueColumn );
		}

		public UserProfileMapper()
		{
		}

		public UserProfile GetProfile( int profileId, string profileName, DataTable table )
		{
			if( profileName == null )
				throw new ArgumentNullException( "profileName" );
			if( table == null )
				throw new ArgumentNullException( "table" );

			// The root flag comes only from comparing the id with rootProfileId, which is 0. Id 0
			// becomes the root profile and id 5 does not.
			UserProfile profile = new UserProfile( profileId, profileName, profileId == rootProfileId );

			// DataQuant
			DataRow row = GetSettingsRow( table, SyncConst.DataPumpConfig.DataQuant );
			// When a key is missing, the constructor default stays, so a table with no DataQuant
			// row leaves RecordLimit at 1000. A stored value below a setter's minimum, such as a
			// PingTime of "0", throws ArgumentOutOfRangeException.
			if( row != null )
				profile.RecordLimit = GetIntegerValue( row );
			// PingTime
			row = GetSettingsRow( table, SyncConst.DataPumpConfig.PingTime );
			if( row != null )
				profile.PingTime = GetIntegerValue( row );
			// ReplyTimeout
			row = GetSettingsRow( table, SyncConst.DataPumpConfig.ReplyTimeout );
			if( row != null )
				profile.ReplyTimeout = GetIntegerValue( row );
			// ErrorBlockingTime
			row = GetSettingsRow( table, SyncConst.DataPumpConfig.ErrorBlockingTime );
			if( row != null )
				profile.ErrorBlockingTime = GetIntegerValue( row );
			// NumReconnect
			row = GetSettingsRow( table, SyncConst.DataPumpConfig.NumReconnect );
			if( row != null )
				profile.ReconnectLimit = GetIntegerValue( row );
			// PacketsInterval
			row = GetSettingsRow( table, SyncConst.DataPumpConfig.PacketsInterval );
			if( row != null )
				profile.PacketsInterval = GetIntegerValue( row );
			// DirMaxPackets
			row = GetSettingsRow( table, SyncConst.DataPumpConfig.DirMaxPackets );
			if( row != null )
				profile.DirPacketsLimit = GetIntegerValue( row );

			return profile;
		}

		public DataTable GetSettingsTable( UserProfile profile )
		{
			if( profile == null )
				throw new ArgumentNullException( "profile" );
			// Non-root profiles are refused with InvalidOperationException before any table is
			// built.
			if( !profile.RootFlag )
				throw new InvalidOperationException( CultureStrings.OnlyRootProfileCanBeSaved );

			// DataTable.Clone copies the columns but no rows, so each call starts from an empty
			// table.
			DataTable table = profileSettingsTable.Clone();

			int profileId = profile.ProfileId;
			AddRow( table, profileId, SyncConst.DataPumpConfig.DataQuant, profile.RecordLimit );
			AddRow( table, profileId, SyncConst.DataPumpConfig.PingTime, profile.PingTime );
			AddRow( table, profileId, SyncConst.DataPumpConfig.ReplyTimeout, profile.ReplyTimeout );
			AddRow( table, profileId, SyncConst.DataPumpConfig.ErrorBlockingTime, profile.ErrorBlockingTime );
			AddRow( table, profileId, SyncConst.DataPumpConfig.NumReconnect, profile.ReconnectLimit );
			AddRow( table, profileId, SyncConst.DataPumpConfig.PacketsInterval, profile.PacketsInterval );
			AddRow( table, profileId, SyncConst.DataPumpConfig.DirMaxPackets, profile.DirPacketsLimit );

			return table;
		}

		private void AddRow( DataTable table, int profileId, string keyValue, int value )
		{
			DataRow row = table.NewRow();
			row[ SyncConst.DataPumpConfig.Key ] = keyValue;
			row[ SyncConst.DataPumpConfig.ProfileID ] = profileId;
			// Values are stored as strings, and GetIntegerValue converts them back when the table
			// is read.
			row[ SyncConst.DataPumpConfig.Value ] = value.ToString();

			table.Rows.Add( row );
		}

		private int GetIntegerValue( DataRow row )
		{
			try
			{
				// Convert.ToInt32 throws for text that is not a number, such as "abc", or for
				// DBNull. That exception is passed as the inner exception of
				// MappingConvertException, together with the row's key read as an integer.
				return Convert.ToInt32( row[ SyncConst.DataPumpConfig.Value ] );
			}
			catch( Exception e )
			{
				int key = Convert.ToInt32( row[ SyncConst.TSServerCfg.Key ] );
				throw new MappingConvertException( key, e );
			}
		}

		private DataRow GetSettingsRow( DataTable table, string keyValue )
		{
			if( table == null )
				throw new ArgumentNullException( "table" );

			// Builds a filter that matches rows whose key column equals the quoted keyValue.
			DataRow[] rows = table.Select(
				string.Format( "{0} = '{1}'", SyncConst.DataPumpConfig.Key, keyValue )
				);

			// If the key appears more than once, only the first matching row is used. If it is
			// absent, null is returned and the caller keeps the default.
			if( rows.Length > 0 )
				return rows[ 0 ];

			return null;
		}

		/// <summary>
		/// A static readonly field never assigned outside the static constructor, so it stays 0.
		/// </summary>
		static private readonly int rootProfileId;
		static private readonly DataTable profileSettingsTable;
	}
}
