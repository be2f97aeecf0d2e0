using System;
using System.Collections.Generic;
using System.Net;

namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Настройки ядра УСВ, которые хост регистрирует в контейнере сервисов как IWGSettingParams.
	/// </summary>
	public class ServiceSettings : IWGSettingParams
	{
		/// <summary>
		/// Идентификатор HTTP провайдера по умолчанию (провайдер на сокетах).
		/// </summary>
		public const string DefaultHttpProviderID = "27B1B6B6-172E-40a6-A27D-E2D536FA3C98";

		private int serverPort = 8080;
		private int codepage;
		private PoolMode mode = PoolMode.BlockingAll;
		private int poolSize = 300;
		private int queueSize = 300000;
		private IPAddress[] ipFilter;
		private string[] pluginIDList = new string[0];
		private KeyValuePair<string, int>[] pluginTypeList = new KeyValuePair<string, int>[0];
		private string httpProviderID = DefaultHttpProviderID;

		/// <summary>
		/// Порт, на котором слушает HTTP провайдер.
		/// </summary>
		public int ServerPort
		{
			get { return serverPort; }
			set { serverPort = value; }
		}

		/// <summary>
		/// Кодовая страница текста (0 - по умолчанию).
		/// </summary>
		public int Codepage
		{
			get { return codepage; }
			set { codepage = value; }
		}

		/// <summary>
		/// Режим пула обработчиков.
		/// </summary>
		public PoolMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		/// <summary>
		/// Число обработчиков запросов.
		/// </summary>
		public int PoolSize
		{
			get { return poolSize; }
			set { poolSize = value; }
		}

		/// <summary>
		/// Длина очереди запросов в режиме BlockingQueue.
		/// </summary>
		public int QueueSize
		{
			get { return queueSize; }
			set { queueSize = value; }
		}

		/// <summary>
		/// Адреса, с которых принимаются запросы; пустой или null - с любых.
		/// </summary>
		public IPAddress[] IPFilter
		{
			get { return ipFilter; }
			set { ipFilter = value; }
		}

		/// <summary>
		/// Идентификаторы активных плагинов.
		/// </summary>
		public string[] PluginIDList
		{
			get { return pluginIDList; }
			set { pluginIDList = value ?? new string[0]; }
		}

		/// <summary>
		/// Активные плагины и размеры их пулов.
		/// </summary>
		public KeyValuePair<string, int>[] PluginTypeList
		{
			get { return pluginTypeList; }
			set { pluginTypeList = value ?? new KeyValuePair<string, int>[0]; }
		}

		/// <summary>
		/// Идентификатор HTTP провайдера.
		/// </summary>
		public string HttpProviderID
		{
			get { return httpProviderID; }
			set { httpProviderID = value; }
		}
	}
}
