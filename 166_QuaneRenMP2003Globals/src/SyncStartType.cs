/*
 * Lists the sync start modes as an enum with explicit values. The values are not contiguous: 0–2,
 * then 10–17.
 */
using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Режим запуска синхронизации
	/// </summary>
	public enum SyncStartType
	{
		sstFull = 0,
		sstIncremental = 1,
		sstCrash = 2,
		Manual = 10,
		Auto = 11,
		Periodic = 12,
		AcceptConnectionsOnly = 13,
		SyncDataPumpOnly = 14,
		CompleteType = 15,
		DirsCleanedCheck = 16,
		FullCheck = 17,
	}
}
