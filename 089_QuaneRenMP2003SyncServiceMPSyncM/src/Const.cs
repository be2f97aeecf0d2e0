/*
 * Builds the full path of DataServer.config in the application's base directory once, when the
 * class is first used, and exposes it as a read-only static string.
 */
using System.IO;
using System;

namespace QuaneRen.MP2003.SyncService.MPSyncManager
{

	internal class Const
	{

		////////////////////////////////////////////////////////////////////////////
		#region Основное

		public static readonly string RemotingFileName = AppDomain.CurrentDomain.BaseDirectory;

		static Const()
		{
			// Adds a separator only when the base directory lacks one, so the path never gets a
			// doubled separator.
			if (!RemotingFileName.EndsWith(Path.DirectorySeparatorChar.ToString()))
				RemotingFileName += Path.DirectorySeparatorChar;
			RemotingFileName += "DataServer.config";
		}
	
		#endregion		// Основное

	}		// class Const

}		// namespace QuaneRen.MP2003.SyncService.MPSyncManager
