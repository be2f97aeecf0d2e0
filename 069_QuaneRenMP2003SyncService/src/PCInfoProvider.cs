/*
 * Supplies the PC-specific progress messages and sync table names that request processing reads
 * through the RequestProcessorInfoBase contract.
 */
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService
{
    internal class PCInfoProvider : RequestProcessorInfoBase
    {
        /// <summary>
        /// Fixes the target system to SystemType.PC, which callers read back through
        /// TargetSystemType.
        /// </summary>
        public PCInfoProvider() : base(SystemType.PC) {}

        public override string LocalRequestProcessingStartedMsg
        {
            get { return CultureStrings.LocalRequestPCProcessingStarted; }
        }

        public override string LocalRequestProcessingFinishedMsg
        {
            get { return CultureStrings.LocalRequestPCProcessingFinished; }
        }

        public override string NotParsedRequestsProcessingStartedMsg
        {
            get { return CultureStrings.NotParsedRequestsPCProcessingStarted; }
        }

        public override string NotParsedRequestsProcessingFinishedMsg
        {
            get { return CultureStrings.NotParsedRequestsPCProcessingFinished; }
        }

        /// <summary>
        /// Both table-name overrides return the PC entries of the SyncConst request tables. The SAM
        /// provider returns the SAM entries of the same constants.
        /// </summary>
        public override string TargetRequestSyncTableName
        {
            get { return SyncConst.RequestSync.PCTableName; }
        }

        public override string TargetRequestItemsSyncTableName
        {
            get { return SyncConst.RequestItemsSync.PCTableName; }
        }
    }
}
