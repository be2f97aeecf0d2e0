/*
 * Supplies the SAM-specific progress messages and sync table names through the
 * RequestProcessorInfoBase contract.
 */
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService
{
	internal class SAMRequestInfoProvider : RequestProcessorInfoBase
	{
		/// <summary>
		/// Fixes the target system to SystemType.SAM for TargetSystemType.
		/// </summary>
		public SAMRequestInfoProvider() : base(SystemType.SAM) {}

		public override string LocalRequestProcessingStartedMsg
		{
			get {return CultureStrings.LocalRequestSAMProcessingStarted;}
		}

		public override string LocalRequestProcessingFinishedMsg
		{
			get {return CultureStrings.LocalRequestSAMProcessingFinished;}
		}

		public override string NotParsedRequestsProcessingStartedMsg
		{
			get {return CultureStrings.NotParsedRequestsSAMProcessingStarted;}
		}

		public override string NotParsedRequestsProcessingFinishedMsg
		{
			get {return CultureStrings.NotParsedRequestsSAMProcessingFinished;}
		}

		/// <summary>
		/// Returns the SAM entries of the same SyncConst request tables whose PC entries the PC
		/// provider uses.
		/// </summary>
		public override string TargetRequestSyncTableName
		{
			get {return SyncConst.RequestSync.SAMTableName;}
		}

		public override string TargetRequestItemsSyncTableName
		{
			get {return SyncConst.RequestItemsSync.SAMTableName;}
		}
	}
}
