/*
 * Defines the per-system settings used in request processing: four progress messages, two target
 * sync table names, and a system type. Subclasses supply the messages and names. The type is fixed
 * by each subclass constructor and exposed read-only.
 */
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.SyncService {
/// <summary>
/// Provides remote request processor behavior for different systems (PC/SAM/POS)
/// </summary>
	internal abstract class RequestProcessorInfoBase
	{
		public RequestProcessorInfoBase(SystemType targetSystemType)
		{
			this.targetSystemType = targetSystemType;
		}

		public abstract string LocalRequestProcessingStartedMsg {get;}

		public abstract string LocalRequestProcessingFinishedMsg {get;}

		public abstract string NotParsedRequestsProcessingStartedMsg {get;}

		public abstract string NotParsedRequestsProcessingFinishedMsg {get;}

		public abstract string TargetRequestItemsSyncTableName {get;}

		public abstract string TargetRequestSyncTableName {get;}

		public SystemType TargetSystemType {
			get {
				return this.targetSystemType;
			}
		}

		private SystemType targetSystemType;}
}
