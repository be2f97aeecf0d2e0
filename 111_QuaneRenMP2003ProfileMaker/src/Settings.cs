/*
 * Static accessors that map each connection parameter onto a FileSettings key from DBConst, so
 * values persist through that store rather than in this class.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProfileMaker
{
	public class Settings
	{

		public static DBType BaseType
		{
			// Stored as the enum name and parsed case-insensitively. Enum.Parse throws if the
			// stored text matches no DBType name.
			get {return (DBType)Enum.Parse(typeof(DBType), 
					FileSettings.GetString(DBConst.dbType), true);}
			set {FileSettings.SetParameter(DBConst.dbType, 
					value.ToString());}
		}
		public static string SrvLocation
		{
			get {return FileSettings.GetString(DBConst.srvLocation);}
			set {FileSettings.SetParameter(DBConst.srvLocation, value);}
		}
		public static string BaseName
		{
			get {return FileSettings.GetString(DBConst.dbName);}
			set {FileSettings.SetParameter(DBConst.dbName, value);}
		}
		public static string Login
		{
			get {return FileSettings.GetString(DBConst.login);}
			set {FileSettings.SetParameter(DBConst.login, value);}
		}
		public static string Psw
		{
			get {return FileSettings.GetString(DBConst.psw);}
			set {FileSettings.SetParameter(DBConst.psw, value, true);}
		}
	} 
}
