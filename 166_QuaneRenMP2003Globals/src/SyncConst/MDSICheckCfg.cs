/*
 * Holds the MDSICHECKCFG table name and its column names as string constants in the partial
 * SyncConst class. After TableName the names run alphabetically, so the KEY and VALUE columns sit
 * among the others. The names fall into prefix groups: ANDROIDSCAN, MSEPLUGINPROFILE, NEWLAND and
 * SCOPLUGINPROFILE. A group for one device repeats the same field suffixes, so adding a device
 * means adding its own full set of constants.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица MDSICHECKCFG: имя таблицы и имена её полей.
		/// </summary>
		public static class MDSICheckCfg
		{
			public const string TableName = "MDSICHECKCFG";
			/// <summary>
			/// The ANDROIDSCAN group: a cash profile id, a check-digit flag and a server port.
			/// </summary>
			public const string AndroidScanCashProfileID = "ANDROIDSCANCASHPROFILEID";
			public const string AndroidScanIsCheckDigit = "ANDROIDSCANISCHECKDIGIT";
			public const string AndroidScanServerPort = "ANDROIDSCANSERVERPORT";
			public const string Key = "KEY";
			/// <summary>
			/// The MSEPLUGINPROFILE group: cashier, profile, sales-area and system ids plus a
			/// server address and port number.
			/// </summary>
			public const string MsePluginProfileCashierId = "MSEPLUGINPROFILECASHIERID";
			public const string MsePluginProfileId = "MSEPLUGINPROFILEID";
			public const string MsePluginProfileSareaId = "MSEPLUGINPROFILESAREAID";
			public const string MsePluginProfileServerAddress = "MSEPLUGINPROFILESERVERADDRESS";
			public const string MsePluginProfileServerPortNumber = "MSEPLUGINPROFILESERVERPORTNUMBER";
			public const string MsePluginProfileSystemId = "MSEPLUGINPROFILESYSTEMID";
			/// <summary>
			/// NEWLAND has only this check-digit column, matching the one in the ANDROIDSCAN group.
			/// </summary>
			public const string NewLandIsCheckDigit = "NEWLANDISCHECKDIGIT";
			/// <summary>
			/// From here each SCOPLUGINPROFILE device has five columns: NAME, PORTIP, PORTNUMBER,
			/// PORTTYPE and SETTINGS.
			/// </summary>
			public const string ScoPluginProfileBankTerminalName = "SCOPLUGINPROFILEBANKTERMINALNAME";
			public const string ScoPluginProfileBankTerminalPortIp = "SCOPLUGINPROFILEBANKTERMINALPORTIP";
			public const string ScoPluginProfileBankTerminalPortNumber = "SCOPLUGINPROFILEBANKTERMINALPORTNUMBER";
			public const string ScoPluginProfileBankTerminalPortType = "SCOPLUGINPROFILEBANKTERMINALPORTTYPE";
			public const string ScoPluginProfileBankTerminalSettings = "SCOPLUGINPROFILEBANKTERMINALSETTINGS";
			/// <summary>
			/// The bonus terminal has the same five suffixes as the bank terminal.
			/// </summary>
			public const string ScoPluginProfileBonusTerminalName = "SCOPLUGINPROFILEBONUSTERMINALNAME";
			public const string ScoPluginProfileBonusTerminalPortIp = "SCOPLUGINPROFILEBONUSTERMINALPORTIP";
			public const string ScoPluginProfileBonusTerminalPortNumber = "SCOPLUGINPROFILEBONUSTERMINALPORTNUMBER";
			public const string ScoPluginProfileBonusTerminalPortType = "SCOPLUGINPROFILEBONUSTERMINALPORTTYPE";
			public const string ScoPluginProfileBonusTerminalSettings = "SCOPLUGINPROFILEBONUSTERMINALSETTINGS";
			/// <summary>
			/// The cash QR terminal has the same five-column set.
			/// </summary>
			public const string ScoPluginProfileCashQrTerminalName = "SCOPLUGINPROFILECASHQRTERMINALNAME";
			public const string ScoPluginProfileCashQrTerminalPortIp = "SCOPLUGINPROFILECASHQRTERMINALPORTIP";
			public const string ScoPluginProfileCashQrTerminalPortNumber = "SCOPLUGINPROFILECASHQRTERMINALPORTNUMBER";
			public const string ScoPluginProfileCashQrTerminalPortType = "SCOPLUGINPROFILECASHQRTERMINALPORTTYPE";
			public const string ScoPluginProfileCashQrTerminalSettings = "SCOPLUGINPROFILECASHQRTERMINALSETTINGS";
			/// <summary>
			/// The certificate terminal has the same five-column set.
			/// </summary>
			public const string ScoPluginProfileCertificateTerminalName = "SCOPLUGINPROFILECERTIFICATETERMINALNAME";
			public const string ScoPluginProfileCertificateTerminalPortIp = "SCOPLUGINPROFILECERTIFICATETERMINALPORTIP";
			public const string ScoPluginProfileCertificateTerminalPortNumber = "SCOPLUGINPROFILECERTIFICATETERMINALPORTNUMBER";
			public const string ScoPluginProfileCertificateTerminalPortType = "SCOPLUGINPROFILECERTIFICATETERMINALPORTTYPE";
			public const string ScoPluginProfileCertificateTerminalSettings = "SCOPLUGINPROFILECERTIFICATETERMINALSETTINGS";
			/// <summary>
			/// These SCOPLUGINPROFILE columns are not tied to any device.
			/// </summary>
			public const string ScoPluginProfileDirectoryPostend = "SCOPLUGINPROFILEDIRECTORYPOSTEND";
			public const string ScoPluginProfileId = "SCOPLUGINPROFILEID";
			public const string ScoPluginProfileIsLoging = "SCOPLUGINPROFILEISLOGING";
			/// <summary>
			/// The phone QR terminal has the same five-column set.
			/// </summary>
			public const string ScoPluginProfilePhoneQrTerminalName = "SCOPLUGINPROFILEPHONEQRTERMINALNAME";
			public const string ScoPluginProfilePhoneQrTerminalPortIp = "SCOPLUGINPROFILEPHONEQRTERMINALPORTIP";
			public const string ScoPluginProfilePhoneQrTerminalPortNumber = "SCOPLUGINPROFILEPHONEQRTERMINALPORTNUMBER";
			public const string ScoPluginProfilePhoneQrTerminalPortType = "SCOPLUGINPROFILEPHONEQRTERMINALPORTTYPE";
			public const string ScoPluginProfilePhoneQrTerminalSettings = "SCOPLUGINPROFILEPHONEQRTERMINALSETTINGS";
			/// <summary>
			/// The printer has the five device columns plus an extra REPORTNAME column.
			/// </summary>
			public const string ScoPluginProfilePrinterName = "SCOPLUGINPROFILEPRINTERNAME";
			public const string ScoPluginProfilePrinterPortIp = "SCOPLUGINPROFILEPRINTERPORTIP";
			public const string ScoPluginProfilePrinterPortNumber = "SCOPLUGINPROFILEPRINTERPORTNUMBER";
			public const string ScoPluginProfilePrinterPortType = "SCOPLUGINPROFILEPRINTERPORTTYPE";
			public const string ScoPluginProfilePrinterReportName = "SCOPLUGINPROFILEPRINTERREPORTNAME";
			public const string ScoPluginProfilePrinterSettings = "SCOPLUGINPROFILEPRINTERSETTINGS";
			/// <summary>
			/// The profile-level sales-area, server-port and system columns, alongside
			/// SCOPLUGINPROFILEID.
			/// </summary>
			public const string ScoPluginProfileSareaId = "SCOPLUGINPROFILESAREAID";
			public const string ScoPluginProfileServerPortNumber = "SCOPLUGINPROFILESERVERPORTNUMBER";
			public const string ScoPluginProfileSystemId = "SCOPLUGINPROFILESYSTEMID";
			public const string Value = "VALUE";
		}
	}
}
