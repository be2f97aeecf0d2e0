/*
 * Declares the log event codes for the mobile device server services and plugins as a nested enum
 * of the shared LogEventCodes partial class.
 */
using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Службы сервера мобильных устройств (PDT, плагины). Диапазон 145501-145999.
		/// </summary>
		public enum PDTService
		{
			Detail = 145501,
			DeviceIsAbsent = 145502,
			Error = 145503,
			ErrorServiceLifeCycle = 145504,
			Exception = 145505,
			GeneralError = 145506,
			Information = 145507,
			/// <summary>
			/// Informational is an alias holding Information's value, 145507. No member has 145508,
			/// and the two names cannot be told apart once a code is logged.
			/// </summary>
			Informational = Information,
			InitPluginError = 145509,
			ObjectNotFound = 145510,
			PDT_DEVISENOTREGISTER = 145511,
			PDT_ERROR_SERVICEWORK = 145512,
			PDT_SERVERSTARTED = 145513,
			PluginError = 145514,
			PluginInitFailed = 145515,
			ServerStarted = 145516,
			ServerStartedException = 145517,
			ServerStartedInfo = 145518,
			ServiceLifeCycle = 145519,
			ServiceProc = 145520,
			ServiceState = 145521,
			StageOfStartingServiceReady = 145522,
			TCPServer = 145523,
			UnexpectedError = 145524,
			ipSERVER01 = 145525,
			opSERVER01 = 145526,
		}
	}
}
