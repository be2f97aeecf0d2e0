using System;

using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.MPSyncManager
{
	/// <summary>
	/// Клиент, которого менеджер оповещений вызывает на синхронизацию по расписанию: имя записи
	/// (для коммутируемого соединения - запись телефонной книги), тип канала и адрес службы клиента
	/// (хост:порт).
	/// </summary>
	[Serializable]
	public class RemoteClient
	{
		public string entryName;
		public ChannelType channelType;
		public string connParam;

		public RemoteClient(string entryName, ChannelType channelType, string connParam)
		{
			this.entryName = entryName;
			this.channelType = channelType;
			this.connParam = connParam;
		}
	}
}
