using System.Collections.Generic;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;

namespace QuaneRen.MP2003.MPASPServer.ServerInteract
{
	/// <summary>
	/// Сигнатуры удаленных методов веб-сервера для их асинхронного вызова с ожиданием.
	/// </summary>
	static class RemoteMethodDelegates
	{
		//спецификация делегатов
		public delegate void SimpleMethod();
		public delegate ServerState GetStateDelegate();
		public delegate Settings LoadSettingsDelegate();
		public delegate void SaveSettingsDelegate(Settings settings);
		public delegate List<Alias> LoadAliasesDelegate();
		public delegate void ManageAliasDelegate(Alias alias);
	}
}
