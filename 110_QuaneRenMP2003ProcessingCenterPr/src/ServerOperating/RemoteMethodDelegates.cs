/*
 * Declares the delegate types that match operations on the processing service. These cover
 * database parameters and settings, server state, problem requests and back-account transfer
 * problem documents, system events and sync client information. The file holds declarations only
 * and no logic.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;
using QuaneRen.MP2003.ProcessingCenter.Service;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating
{
    internal static class RemoteMethodDelegates
    {
        #region Methods.

        public delegate void SimpleMethod();

        public delegate DBParam GetDbParameterDelegate();

        /// <summary>
        /// The service returns the resulting settings through the out parameter instead of a return
        /// value.
        /// </summary>
        public delegate void SetDbParametersDelegate(DBParam dbParameter, out SettingsContainer container);

        public delegate SettingsContainer LoadSettingsDelegate();

        public delegate void SaveSettingsDelegate(SettingsContainer settingsContainer);

        #endregion

        #region States and events.

        public delegate ServerState GetStateDelegate();

        #endregion

        #region Request processing.

        /// <summary>
        /// Takes no filter, so whatever the service returns is the whole result.
        /// </summary>
        public delegate IEnumerable<ProblemRequest> GetProblemRequestsDelegate();

        /// <summary>
        /// Delegate to load problem documents.
        /// </summary>
        /// <param name="loadedRecordsCount">Count of documents, that already loaded.</param>
        /// <param name="totalRecords">Total count of document on the server.</param>
        public delegate IEnumerable<ProblemBackAccountTransDoc> LoadProblemBackAccountTransDocsDelegate(out int loadedRecordsCount, out int totalRecords);

        #endregion

        #region Events.

        /// <summary>
        /// The caller's filter chooses which system events come back in the returned collection.
        /// </summary>
        public delegate ICollection<SystemEvent> GetEventsDelegate(SystemEventFilter filter);

        #endregion

        #region Clients info.

        /// <summary>
        /// Returns sync information for each client of the processing service.
        /// </summary>
        public delegate IEnumerable<ProcessingSyncInfo> GetProcessingSyncClientsDelegate();

        #endregion
    }
}
