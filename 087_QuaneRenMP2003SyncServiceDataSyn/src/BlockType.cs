using System;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Блокировка клиента: Client - клиент заблокирован, Server - обмен с сервером запрещен,
	/// ToRedirected - клиент перенаправлен на другой сервер
	/// </summary>
	[Flags]
	[Serializable]
	public enum BlockType
	{
		NotBlocked = 0,
		Client = 1,
		Server = 2,
		ToRedirected = 4,
	}

	/// <summary>
	/// Клиент из списка блокировки
	/// </summary>
	[Serializable]
	public struct ClientBlockType
	{
		public ClientKey clientKey;
		public BlockType blockType;
	}
}
