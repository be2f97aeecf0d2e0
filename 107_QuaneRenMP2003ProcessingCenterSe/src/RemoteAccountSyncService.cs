using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using Log= QuaneRen.Globals.Log;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.Globals;
using LogParams = QuaneRen.MP2003.Globals.LogEventCodes.ProcessingServer;

namespace QuaneRen.MP2003.ProcessingCenter.Service {
    /// <summary>
    /// RemoteAccountSyncService is a MashalByRefObject and provides remote access to account synchronization service.
    /// </summary>
    public sealed class RemoteAccountSyncService : MarshalByRefObject, IAccountSyncService {
        #region IAccountSyncService Members

        /// <summary>
        /// Регистрация клиента для синхронизации счетов
        /// </summary>
        /// <param name="clientInfo">Hashtable с информацией о клиенте</param>
        /// <returns>Признак регистрации</returns>
        /// <exception cref="ProcessingException">При неудаче регистрации</exception>
        public Guid RegisterClient(Hashtable clientInfo) {
            // Every member only forwards to the shared ServerAccountSyncService instance, so all
            // remote proxies act on one server state. Any checks on the token or arguments happen
            // there, not in this wrapper.
            return ServerAccountSyncService.Instance.RegisterClient(clientInfo);
        }

        /// <summary>
        /// Удаление регистрации клиента для синхронизации счетов
        /// </summary>
        /// <param name="regToken">Токен регистрации</param>
        /// <exception cref="ProcessingException">При неверном токене</exception>
        public void UnregisterClient(Guid regToken) {
            // The registration token given back by RegisterClient is the only client identity for
            // the calls below. After this call, the same token counts as invalid.
            ServerAccountSyncService.Instance.UnregisterClient(regToken);
        }

        /// <summary>
        /// Стартует цикл синхронизации.
        /// </summary>
        /// <param name="regToken">Токен регистрации</param>
        /// <exception cref="ProcessingException">При неверном токене</exception>
        public void StartCycle(Guid regToken) {
            // Cycle and session calls are keyed by the token alone. This class keeps no per-client
            // state, so several proxies with one token share a single session.
            ServerAccountSyncService.Instance.StartCycle(regToken);
        }

        /// <summary>
        /// Заканчивает сеанс синхронизации
        /// </summary>
        /// <param name="regToken">Токен регистрации</param>
        /// <exception cref="ProcessingException">При неверном токене</exception>
        public void EndCycle(Guid regToken) {
            ServerAccountSyncService.Instance.EndCycle(regToken);
        }

        /// <summary>
        /// Получает последний обновленный счет
        /// </summary>
        /// <param name="regToken">Токен регистрации</param>
        /// <returns>Последний обновленный счет</returns>
        /// <exception cref="ProcessingException">При неверном токене</exception>
        public long GetAccountUpdateNum(Guid regToken) {
            // The returned update number is the bound a client passes as updateNumFrom/updateNumTo
            // to ReadAccount. It lets the client fetch only accounts changed since its last sync.
            return ServerAccountSyncService.Instance.GetAccountUpdateNum(regToken);
        }

        /// <summary>
        /// Инициализирует сеанс синхронизации счетов
        /// </summary>
        /// <param name="regToken">Токен регистрации</param>
        /// <returns>Статус</returns>
        /// <exception cref="ProcessingException">При неверном токене</exception>
        public AccountSyncStatus StartSession(Guid regToken) {
            return ServerAccountSyncService.Instance.StartSession(regToken);
        }

        /// <summary>
        /// Запись списка счетов и документов
        /// </summary>
        /// <param name="regToken">Токен регистрации</param>
        /// <param name="dirAccount">Список счетов</param>
        /// <param name="accountDocList">Список документов</param>
        /// <exception cref="ProcessingException">При неверном токене</exception>
        public void WriteAccount(Guid regToken, DataTable dirAccount, List<KeyValuePair<AccountDocSync, AccountTransSync[]>> accountDocList) {
            // The DataTable and the list arrive serialized across the remoting channel. Changes
            // the server makes to them are never seen by the caller.
            ServerAccountSyncService.Instance.WriteAccount(regToken, dirAccount, accountDocList);
        }

        /// <summary>
        /// Чтение списка счетов, обновленных за указанный промежуток
        /// </summary>
        /// <param name="regToken">Токен регистрации</param>
        /// <param name="updateNumFrom">Промежуток от</param>
        /// <param name="updateNumTo">Промежуток до</param>
        /// <returns>Таблица счетов</returns>
        /// <exception cref="ProcessingException">При неверном токене</exception>
        public DataTable ReadAccount(Guid regToken, long updateNumFrom, long updateNumTo) {
            // The range is sent on unchanged. This wrapper does not check that updateNumFrom is at
            // most updateNumTo.
            return ServerAccountSyncService.Instance.ReadAccount(regToken, updateNumFrom, updateNumTo);
        }

        #endregion
    }

}
