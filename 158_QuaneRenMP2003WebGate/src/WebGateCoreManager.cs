/*
 * Runs an HTTP gateway as a producer and consumer pipeline. Start loads the provider, gives each
 * loaded plugin its own semaphore and starts the worker threads, and only then starts the
 * provider. The provider's handler puts each request into a bounded queue and blocks while the
 * queue is full. Workers take requests, run them through Execute and pass the response to the
 * request's callback. Stop tears this down, and startStopGuard keeps Start and Stop from
 * overlapping.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.WebGate.HttpProvider;
using QuaneRen.MP2003.WebGate.Plugin;

namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Ядро УСВ: запускает HTTP провайдер, инициализирует активные плагины и раздаёт запросы
	/// обработчикам пула. Плагин выбирается по первому сегменту адреса (/PluginID/метод), ответ
	/// уходит через QueryCallback провайдера.
	/// </summary>
	public class WebGateCoreManager
	{
		private readonly object startStopGuard = new object();
		/// <summary>
		/// Guards the queue and the isRunning flag seen by workers and provider threads. Both kinds
		/// of thread wait on this one monitor, which is why every change calls PulseAll.
		/// </summary>
		private readonly object queueLock = new object();

		private IHttpProvider provider;
		private ServiceSettings settings;
		private Encoding encoding = Encoding.UTF8;
		private bool isRunning;

		/// <summary>
		/// Активные плагины: идентификатор (без учёта регистра) - ограничитель числа одновременных
		/// запросов к плагину.
		/// </summary>
		private Dictionary<string, Semaphore> activePlugins;
		private Queue<HttpQueryEventArgs> queue;
		private int queueCapacity;
		private List<Thread> workers;

		/// <summary>
		/// Запущено ли ядро.
		/// </summary>
		public bool IsRunning
		{
			get { return isRunning; }
		}

		/// <summary>
		/// Запускает ядро с настройками settings; контейнер сервисов передаётся плагинам в Init.
		/// </summary>
		public void Start(ServiceSettings settings, IServiceContainer serviceContainer)
		{
			lock (startStopGuard)
			{
				if (isRunning)
					throw new WebGateException("Ядро УСВ уже запущено.");
				if (settings == null)
					throw new ArgumentNullException("settings");

				this.settings = settings;
				// Codepage 0 means UTF-8. Any other number must be a code page that
				// Encoding.GetEncoding knows, or Start throws before anything is started.
				this.encoding = settings.Codepage == 0 ? Encoding.UTF8 : Encoding.GetEncoding(settings.Codepage);

				string providerID = string.IsNullOrEmpty(settings.HttpProviderID)
					? ServiceSettings.DefaultHttpProviderID : settings.HttpProviderID;
				IHttpProvider httpProvider = HttpProviderFactory.LoadProvider(providerID);
				httpProvider.CodePage = settings.Codepage;

				// размеры пулов плагинов
				Dictionary<string, int> poolSizes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
				foreach (KeyValuePair<string, int> pair in settings.PluginTypeList)
				{
					poolSizes[pair.Key] = pair.Value;
				}

				activePlugins = new Dictionary<string, Semaphore>(StringComparer.OrdinalIgnoreCase);
				foreach (string pluginID in settings.PluginIDList)
				{
					try
					{
						IWebGatePlugin plugin = PluginFactory.LoadCachedPlugin(pluginID);
						if (!plugin.IsInitialized)
						{
							plugin.Init(serviceContainer);
						}
						int poolSize;
						// Example: with PluginTypeList {"Sql": 2} and PoolSize 0, plugin "SQL"
						// gets 2 slots because keys ignore case, and a plugin that is not listed
						// gets Math.Max(1, 0) = 1.
						if (!poolSizes.TryGetValue(pluginID, out poolSize) || poolSize <= 0)
						{
							poolSize = Math.Max(1, settings.PoolSize);
						}
						// The initial count equals the maximum, so all slots start free.
						activePlugins[pluginID] = new Semaphore(poolSize, poolSize);
					}
					catch (Exception ex)
					{
						// плагин, который не загрузился, не обслуживается; остальные работают
						Log.Write(new WebGateException(string.Format("Плагин {0} не запущен.", pluginID), ex),
							Log.MessageType.Error, this);
					}
				}

				// Example: PoolSize 4 in BlockingQueue mode with QueueSize 10 gives 4 workers and
				// a queue of 10; in any other mode the queue holds 4.
				int poolCount = Math.Max(1, settings.PoolSize);
				queue = new Queue<HttpQueryEventArgs>();
				// BlockingAll: запрос ждёт свободного обработчика; BlockingQueue: очередь QueueSize
				queueCapacity = settings.Mode == PoolMode.BlockingQueue ? Math.Max(1, settings.QueueSize) : poolCount;
				// Set before the workers start; otherwise their wait loop would see the flag false
				// and exit at once.
				isRunning = true;
				workers = new List<Thread>(poolCount);
				for (int i = 0; i < poolCount; i++)
				{
					Thread worker = new Thread(WorkerProc);
					worker.IsBackground = true;
					worker.Name = "WebGateWorker" + i;
					workers.Add(worker);
					worker.Start();
				}

				try
				{
					httpProvider.HttpQuery += new EventHandler<HttpQueryEventArgs>(OnHttpQuery);
					httpProvider.Start(settings.ServerPort, settings.IPFilter);
				}
				catch
				{
					// On failure the handler is detached, the workers are stopped and the plugin
					// cache is disposed, so a later Start loads everything again.
					httpProvider.HttpQuery -= new EventHandler<HttpQueryEventArgs>(OnHttpQuery);
					StopWorkers();
					PluginFactory.DisposeCache();
					throw;
				}
				this.provider = httpProvider;
				Log.Write(string.Format("Ядро УСВ запущено: порт {0}, провайдер {1}, плагинов {2}.",
					settings.ServerPort, httpProvider.DriverFriendlyName, activePlugins.Count),
					Log.MessageType.Information, this);
			}
		}

		/// <summary>
		/// Останавливает провайдер и обработчики, уничтожает плагины.
		/// </summary>
		public void Stop()
		{
			lock (startStopGuard)
			{
				if (!isRunning)
					return;
				try
				{
					if (provider != null)
					{
						provider.HttpQuery -= new EventHandler<HttpQueryEventArgs>(OnHttpQuery);
						provider.Stop();
					}
				}
				finally
				{
					provider = null;
					StopWorkers();
					PluginFactory.DisposeCache();
					Log.Write("Ядро УСВ остановлено.", Log.MessageType.Information, this);
				}
			}
		}

		private void StopWorkers()
		{
			lock (queueLock)
			{
				isRunning = false;
				queue.Clear();
				// Wakes both idle workers and provider threads blocked on a full queue; both loops
				// then see isRunning false and return. Requests still queued are dropped without a
				// callback.
				Monitor.PulseAll(queueLock);
			}
			foreach (Thread worker in workers)
			{
				// Each worker gets up to 5 seconds to finish the request it is running.
				worker.Join(5000);
			}
			workers.Clear();
			foreach (Semaphore pool in activePlugins.Values)
			{
				pool.Close();
			}
			activePlugins.Clear();
		}

		/// <summary>
		/// Запрос от провайдера ставится в очередь; при полной очереди поток провайдера ждёт.
		/// </summary>
		private void OnHttpQuery(object sender, HttpQueryEventArgs args)
		{
			lock (queueLock)
			{
				while (isRunning && queue.Count >= queueCapacity)
				{
					Monitor.Wait(queueLock);
				}
				if (!isRunning)
					return;
				queue.Enqueue(args);
				// Wakes the waiting workers; any provider threads woken with them re-check the
				// queue and wait again.
				Monitor.PulseAll(queueLock);
			}
		}

		private void WorkerProc()
		{
			while (true)
			{
				HttpQueryEventArgs args;
				lock (queueLock)
				{
					while (isRunning && queue.Count == 0)
					{
						Monitor.Wait(queueLock);
					}
					if (!isRunning)
						return;
					args = queue.Dequeue();
					// Frees a place in the queue and wakes any provider thread blocked in
					// OnHttpQuery.
					Monitor.PulseAll(queueLock);
				}
				try
				{
					// The plugin runs and the callback is made outside queueLock, so a slow
					// request holds up neither the queue nor the other workers. An exception here
					// is logged and the worker continues.
					args.QueryCallback(args.Packet, Execute(args.Packet));
				}
				catch (Exception ex)
				{
					Log.Write(ex, Log.MessageType.Error, this);
				}
			}
		}

		/// <summary>
		/// Выполняет запрос плагином, имя которого - первый сегмент адреса. Ошибки запроса
		/// отвечаются кодом 400, недоступность плагина - 503, прочие - 500, с текстом ошибки.
		/// </summary>
		private IHttpResponsePacket Execute(IHttpRequestPacket packet)
		{
			try
			{
				string pluginID = HttpHelper.GetServiceName(packet.Url);
				Semaphore pool;
				if (pluginID.Length == 0 || !activePlugins.TryGetValue(pluginID, out pool))
				{
					throw new WebGateBadRequestException(string.Format(CultureStrings.PluginNotFound, pluginID));
				}
				IWebGatePlugin plugin = null;
				// The plugin object is found in the factory cache with the same case-insensitive
				// match used for activePlugins.
				foreach (IWebGatePlugin cached in PluginFactory.LoadAllCachedPlugins())
				{
					if (string.Equals(cached.PluginID, pluginID, StringComparison.OrdinalIgnoreCase))
					{
						plugin = cached;
						break;
					}
				}
				if (plugin == null)
				{
					throw new WebGateBadRequestException(string.Format(CultureStrings.PluginNotFound, pluginID));
				}
				// Blocks until the plugin has a free slot. Example: with 2 slots, a third
				// simultaneous request to the same plugin waits here until one finishes. The slot
				// is released in finally even if the plugin throws.
				pool.WaitOne();
				try
				{
					return plugin.Execute(packet);
				}
				finally
				{
					pool.Release();
				}
			}
			catch (WebGateBadRequestException ex)
			{
				Log.Write(ex, Log.MessageType.Warning, this);
				return ErrorResponse(400, ex);
			}
			catch (WebGateServiceUnavailableException ex)
			{
				Log.Write(ex, Log.MessageType.Warning, this);
				return ErrorResponse(503, ex);
			}
			catch (Exception ex)
			{
				Log.Write(ex, Log.MessageType.Error, this);
				return ErrorResponse(500, ex);
			}
		}

		private IHttpResponsePacket ErrorResponse(int statusCode, Exception ex)
		{
			HttpResponsePacketBase response = new HttpResponsePacketBase(statusCode, encoding.GetBytes(ex.Message ?? string.Empty));
			// The charset names the same encoding as the body, so with codepage 0 the header reads
			// "text/plain; charset=utf-8".
			response.Headers.Add(HttpConst.ContentType, "text/plain; charset=" + encoding.WebName);
			return response;
		}
	}
}
