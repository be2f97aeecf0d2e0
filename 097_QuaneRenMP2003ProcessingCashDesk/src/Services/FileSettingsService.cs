/*
 * Points the shared FileSettings store at an XML file named after the running application domain.
 * If that file does not yet exist, it fills the store with built-in defaults. Execute must run
 * before other code reads FileSettings so that the path is set. The defaults cover both the MSSQL
 * and FB key sets, plus generic connection keys copied from whichever database type is the
 * default.
 */
using System.IO;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.Services
{
	public static class FileSettingsService
	{
		public static void Execute()
		{
			// The path is built by plain concatenation, so SettingsPath must already end with a
			// separator. A domain named App.exe gives SettingsPath followed by App.exe.xml.
			string fileSettingPath = MP2003.Globals.EnvironmentFactory.Instance().SysEnvironmentFactory.SettingsPath +
					System.AppDomain.CurrentDomain.FriendlyName + ".xml";

			FileSettings.Init(fileSettingPath);

			// The existence check comes after Init, so defaults are written only when the file is
			// absent, and an existing file is left as it is.
			if (!File.Exists(fileSettingPath))
			{
				SetDefaultFileSettings();
			}
		}

		private static void SetDefaultFileSettings()
		{
			FileSettings.SetParameter(Const.FileSetting.Culture, Const.FileSettingDefault.Culture);
			FileSettings.SetParameter(Const.FileSetting.srvLocationMSSQL, Const.FileSettingDefault.srvLocationMSSQL);
			FileSettings.SetParameter(Const.FileSetting.dbNameMSSQL, Const.FileSettingDefault.dbNameMSSQL);
			FileSettings.SetParameter(Const.FileSetting.loginMSSQL, Const.FileSettingDefault.loginMSSQL);
			FileSettings.SetParameter(Const.FileSetting.pswMSSQL, Const.FileSettingDefault.pswMSSQL);

			FileSettings.SetParameter(Const.FileSetting.srvLocationFB, Const.FileSettingDefault.srvLocationFB);
			FileSettings.SetParameter(Const.FileSetting.dbNameFB, Const.FileSettingDefault.dbNameFB);
			FileSettings.SetParameter(Const.FileSetting.loginFB, Const.FileSettingDefault.loginFB);
			FileSettings.SetParameter(Const.FileSetting.pswFB, Const.FileSettingDefault.pswFB);
			FileSettings.SetParameter(Const.FileSetting.unicodeFB, Const.FileSettingDefault.unicodeFB);

			FileSettings.SetParameter(Const.FileSetting.dbTypeCashDesk, Const.FileSettingDefault.dbTypeCashDesk.ToString());

			// The database type is stored as text under two keys.
			FileSettings.SetParameter(DBConst.dbType, Const.FileSettingDefault.dbTypeCashDesk.ToString());
			FileSettings.SetParameter(DBConst.waitBeforeConnect, Const.FileSettingDefault.waitBeforeConnect);

			// Any default type other than MSSQL takes the FB values for the generic keys.
			if (Const.FileSettingDefault.dbTypeCashDesk == DBType.MSSQL)
			{
				FileSettings.SetParameter(DBConst.srvLocation, Const.FileSettingDefault.srvLocationMSSQL);
				FileSettings.SetParameter(DBConst.dbName, Const.FileSettingDefault.dbNameMSSQL);
				FileSettings.SetParameter(DBConst.login, Const.FileSettingDefault.loginMSSQL);
				FileSettings.SetParameter(DBConst.psw, Const.FileSettingDefault.pswMSSQL);
			}
			else
			{
				FileSettings.SetParameter(DBConst.srvLocation, Const.FileSettingDefault.srvLocationFB);
				FileSettings.SetParameter(DBConst.dbName, Const.FileSettingDefault.dbNameFB);
				FileSettings.SetParameter(DBConst.login, Const.FileSettingDefault.loginFB);
				FileSettings.SetParameter(DBConst.psw, Const.FileSettingDefault.pswFB);
			}
		}
	}
}
