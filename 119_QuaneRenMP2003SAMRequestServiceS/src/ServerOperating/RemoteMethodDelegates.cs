namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating
{   
    using System.Collections.Generic;

    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.SAMRequestService.RequestEntities;
    using QuaneRen.MP2003.SAMRequestService.Settings;

    /// <summary>
    ///     Содержит делгаты методов соединения с удаленным сервером.
    /// </summary>
    internal static class RemoteMethodDelegates
    {
        /// <summary>
        ///     Делегат метода GetClientProblemRequests.
        /// </summary>
        /// <returns> Заявки на обслуживание техники клиента. </returns>
        public delegate IEnumerable<SAMClientFormProblemRequest> GetClientProblemRequestsDelegate();

        /// <summary>
        ///     Делегат метода GetDbParameters.
        /// </summary>
        /// <returns> Параметр доступа к БД. </returns>
        public delegate DBParam GetDbParameterDelegate();

        /// <summary>
        ///     Делегат метода GetEvents.
        /// </summary>
        /// <param name="filter">
        ///     Фильтр.
        /// </param>
        /// <returns>
        ///     Список событий в соответствии с фильтром.
        /// </returns>
        public delegate ICollection<SystemEvent> GetEventsDelegate(SystemEventFilter filter);

        /// <summary>
        ///     Делегат метода GetProblemRequests.
        /// </summary>
        /// <returns> Заявки сервиса. </returns>
        public delegate IEnumerable<SAMProblemRequest> GetProblemRequestsDelegate();

        /// <summary>
        ///     Делегат метода GetState.
        /// </summary>
        /// <returns> Состояние сервера. </returns>
        public delegate ServerState GetStateDelegate();

        /// <summary>
        ///     Делегат метода LoadSettings.
        /// </summary>
        /// <returns> Контейнер настроек. </returns>
        public delegate SettingsContainer LoadSettingsDelegate();
        
        /// <summary>
        ///     Делегат метода SaveSettings.
        /// </summary>
        /// <param name="settingsContainer">
        ///     Контейнер настроек.
        /// </param>
        public delegate void SaveSettingsDelegate(SettingsContainer settingsContainer);

        /// <summary>
        ///     Делегат метода SetDbParameters.
        /// </summary>
        /// <param name="dbParameter">
        ///     Параметр доступа к БД.
        /// </param>
        public delegate void SetDbParametersDelegate(DBParam dbParameter, out SettingsContainer container);

        /// <summary>
        ///     Делегат метода не принимающего параметров и не возвращающего значений.
        /// </summary>
        public delegate void SimpleMethod();
    }
}
