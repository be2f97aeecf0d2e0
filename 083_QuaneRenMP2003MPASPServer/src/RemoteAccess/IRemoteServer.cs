/*
 * Remote control contract for a server: start, stop, query its state, and load or save its
 * settings and aliases.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;

namespace QuaneRen.MP2003.MPASPServer.RemoteAccess
{
    public interface IRemoteServer : QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase.IRemoteServiceBase
    {
        void Start();
        void Stop();
        ServerState GetState();
        Settings LoadSettings();
        void SaveSettings(Settings settings);

        /// <summary>
        /// Aliases load as one list but are saved and deleted singly.
        /// </summary>
        List<Alias> LoadAliases();
        void SaveAlias(Alias alias);
        void DeleteAlias(Alias alias);
    }
}
