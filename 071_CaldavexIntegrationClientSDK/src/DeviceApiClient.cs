/*
 * Lets COM callers send XML requests and receive responses, with an offline fallback. One of the
 * three Configure methods must run first: it builds the shared config, logger, serializer and
 * request sender, and only then can SendRequest32 be used. Every public call runs inside
 * InvokeInConfigurationContext or InvokeInRequestContext, which register the calling thread with
 * ThreadKeeper for the duration of the call and log any failure before rethrowing. SendRequest32
 * either forwards the request through RequestSender or asks OfflineManager for a substitute
 * response. A WebException switches OfflineManager to offline when the config allows it, so later
 * default-policy requests take the substitute path.
 */
using Caldavex.Integration.ClientSDK.Configuration;
using Caldavex.Integration.ClientSDK.Helpers;
using Caldavex.Integration.ClientSDK.Infrastructure;
using Caldavex.Integration.ClientSDK.Logger;
using Caldavex.Integration.ClientSDK.OfflineMode;
using Caldavex.Integration.ClientSDK.Request;
using Caldavex.Integration.ClientSDK.Response;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Xml;

namespace Caldavex.Integration.ClientSDK
{
    /// <summary>
    /// DeviceApiClient.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("0AB9607F-A75A-4FE3-BEAB-AC3E432FB536")]
    [ProgId("Caldavex.DeviceApiClient")]
    public class DeviceApiClient : IDeviceApiClient
    {
        /// <summary>
        /// Reads the configuration from a file, an XML string or a key=value array, and also
        /// renders the config as text for the debug log.
        /// </summary>
        private readonly ClientConfigurationManager clientConfigurationManager;

        /// <summary>
        /// Taken from OfflineManager.Instance, the same static property that SendRequest32 queries
        /// for IsOffline and IsPurchaseIdInProcess.
        /// </summary>
        private readonly OfflineManager offlineManager;

        /// <summary>
        /// Null until a Configure method has created it; InvokeInRequestContext uses this null
        /// state to report that configuration was skipped.
        /// </summary>
        private Logger.Logger logger;

        /// <summary>
        /// Replaced as a whole by each Configure call. AddAutorizationParams and AddProxyParams
        /// change it in place and require it to be non-null.
        /// </summary>
        private ClientConfiguration config;

        /// <summary>
        /// Static, so the count is shared by all instances. It is incremented after every
        /// SendRequest32 attempt and used as the request number in the timing log entry.
        /// </summary>
        private static int requestCount = 0;
        /// <summary>
        /// Rebuilt by CheckOfflineAndCreateRequestSender on every Configure. It holds a reference
        /// to the same config object, so later in-place edits to that object are visible to it.
        /// </summary>
        private RequestSender<XmlRequest32, XmlResponse32> requestSender;

        /// <summary>
        /// One instance serves both the request sender and the logging of request and response
        /// bodies in SendRequest32.
        /// </summary>
        private Serializer<XmlRequest32, XmlResponse32> serializer;

        /// <summary>
        /// Creates new instance of DeviceApiClient.
        /// </summary>
        public DeviceApiClient()
        {
            clientConfigurationManager = new ClientConfigurationManager();
            offlineManager = OfflineManager.Instance;
        }

        /// <summary>
        /// Конфигурирует клиент из файла.
        /// </summary>
        /// <param name="configFilePath">Путь к файлу конфигурации.</param>
        public void Configure(string configFilePath)
        {
            // On the first configuration logger is still null, so an exception thrown while
            // reading the file is rethrown without being logged.
            this.InvokeInConfigurationContext(() =>
            {
                config = clientConfigurationManager.InitializeFromFile(configFilePath);

                // LogPath is required only for file-based configuration; the XML-string and
                // key=value paths pass it through unchecked.
                if (string.IsNullOrEmpty(config.LogPath))
                {
                    throw new Exception("В файле конфигурации не найден параметр LogPath");
                }

                // The first argument to GetLogger differs by source: the config file path here,
                // the parsed XmlDocument for an XML string, and an empty string for the key=value
                // array.
                logger = Logger.Logger.GetLogger(configFilePath, config.LoggingEnabled, config.LogPath);

                // Must come after the logger is assigned, because offline initialization and the
                // new request sender both receive this logger.
                CheckOfflineAndCreateRequestSender();
            });
        }

        /// <summary>
        /// Конфигурирует клиент из строки с xml.
        /// </summary>
        /// <param name="arg">Строка с xml-конфигурацией клиента.</param>
        public void ConfigureFromXmlString(string arg)
        {
            this.InvokeInConfigurationContext(() =>
            {
                config = clientConfigurationManager.InitializeFromXmlString(arg);

                // The same XML text is loaded again into an XmlDocument, because this GetLogger
                // overload takes the document.
                var doc = new XmlDocument();
                doc.LoadXml(arg);

                logger = Logger.Logger.GetLogger(doc, config.LoggingEnabled, config.LogPath);

                CheckOfflineAndCreateRequestSender();
            });
        }

        /// <summary>
        /// Конфигурирует клиент из массива с ключами-значениями.
        /// </summary>
        /// <param name="args">Массив с элементами формата "key=value".</param>
        public void ConfigureFromKeyValueStringsArray(string[] args)
        {
            this.InvokeInConfigurationContext(() =>
            {
                config = clientConfigurationManager.InitializeFromKeyValueStringsArray(args);
                logger = Logger.Logger.GetLogger(string.Empty, config.LoggingEnabled, config.LogPath);

                CheckOfflineAndCreateRequestSender();
            });
        }

        /// <summary>
        /// Добавляет параметры авторизации.
        /// </summary>
        /// <param name="login">Логин авторизации.</param>
        /// <param name="password">Пароль авторизации.</param>
        public void AddAutorizationParams(string login, string password)
        {
            this.InvokeInConfigurationContext(() =>
            {
                // Authorization and proxy settings can only be added after a Configure method has
                // created config.
                if (config == null)
                {
                    throw new Exception("Конфигурация не инициализирована");
                }

                if (config.Auths == null)
                {
                    config.Auths = new Dictionary<string, string>();
                }

                // A repeated login overwrites its stored password instead of throwing on a
                // duplicate key.
                if (config.Auths.ContainsKey(login))
                {
                    config.Auths[login] = password;
                }
                else
                {
                    config.Auths.Add(login, password);
                }
            });
        }

        /// <summary>
        /// Добавляет прокси.
        /// </summary>
        /// <param name="url">Адрес прокси.</param>
        /// <param name="login">Логин прокси.</param>
        /// <param name="password">Пароль прокси.</param>
        public void AddProxyParams(string url, string login, string password)
        {
            this.InvokeInConfigurationContext(() =>
            {
                if (config == null)
                {
                    throw new Exception("Конфигурация не инициализирована");
                }

                // Replaces any earlier proxy settings. RequestSender reads config.ProxySettings on
                // every send, so the change applies to the next request without reconfiguring.
                config.ProxySettings = new ProxySettings() { Url = url, Login = login, Password = password };
            });
        }

        /// <summary>
        /// Создает запрос для версии 3.2 и старше.
        /// </summary>
        /// <returns>Запрос для версии 3.2 и старше.</returns>
        public IRequest32 CreateRequest32()
        {
            return this.InvokeInRequestContext(() => new XmlRequest32());
        }

        /// <summary>
        /// Осуществляет отправку запроса к процессингу (версия 3.2 и старше).
        /// </summary>
        /// <param name="login">Логин для авторизации на процессинге.</param>
        /// <param name="request">Запрос к процессингу.</param>
        /// <returns>Ответ от процессинга.</returns>
        public IResponse32 SendRequest32(string login, object request)
        {
            // The Default policy allows offline mode to intercept the request when
            // config.OfflineEnabled is set.
            return SendRequest32(login, request, OfflinePolicy.Default);
        }

        /// <summary>
        /// Осуществляет отправку запроса к процессингу (версия 3.2 и старше).
        /// </summary>
        /// <param name="login">Логин для авторизации на процессинге.</param>
        /// <param name="request">Запрос к процессингу.</param>
        /// <param name="offlinePolicy">Политика поведения клиента при выставленном OfflineEnabed.</param>
        /// <returns>Ответ от процессинга.</returns>
        public IResponse32 SendRequest32(string login, object request, OfflinePolicy offlinePolicy)
        {
            return this.InvokeInRequestContext<IResponse32>(() =>
            {
                // An object of any other type becomes null here and is rejected inside the try.
                // That failure still passes through finally, where it is counted.
                var xmlRequest = request as XmlRequest32;


                RequestTiming timing = new RequestTiming(logger);
                XmlResponse32 response = new XmlResponse32();
                try
                {
                    if (xmlRequest == null)
                    {
                        throw new ArgumentException("SendRequest32: Неверный формат запроса");
                    }
                    logger?.LogEvent("Device-To-Com", EventType.Debug, "Начата отправка SendRequest32", string.Empty);

                    // Installs the validation callback only when none is registered.
                    // ServicePointManager is process-wide, so this affects every HTTPS connection
                    // the process makes.
                    if (ServicePointManager.ServerCertificateValidationCallback == null)
                    {
                        ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
                    }

                    logger?.LogEvent("Device-To-Com", EventType.Debug, "SendRequest32 - запрос с кассы",
                        serializer.SerializeRequest(xmlRequest));

                    timing.Start();

                    // The offline path needs all three conditions: the Default policy, offline
                    // mode enabled, and the manager either already offline or reporting this
                    // request's purchase as still in process. Any other policy always goes to the
                    // network.
                    if (offlinePolicy == OfflinePolicy.Default &&
                        config.OfflineEnabled &&
                        (OfflineManager.Instance.IsOffline || OfflineManager.Instance.IsPurchaseIdInProcess(xmlRequest)))
                    {
                        // The reply is built locally from the request. Null means no error text is
                        // attached, unlike the catch path, which passes the authorization hint.
                        response = offlineManager.FakeResponse(login, xmlRequest, null);
                    }
                    else
                    {
                        // The password is looked up for this login at send time, so credentials
                        // added through AddAutorizationParams apply to the next request.
                        response =
                            requestSender.SendRequest<XmlRequest32, XmlResponse32>(login,
                                config.TryToGetPassword(login), xmlRequest, timing);

                        timing.AddTimestamp("verified");
                    }

                    logger?.LogEvent("Device-To-Com", EventType.Debug, "Начата отправка SendRequest32",
                    serializer.SerializeResponse(response));

                    return response;
                }
                catch (WebException webEx)
                {
                    var info = string.Empty;
                    // webEx.Response is null for connection-level failures such as timeouts; the
                    // is-check then skips the status test, and info stays empty.
                    var httpEx = (HttpWebResponse)webEx.Response;
                    if ((httpEx is HttpWebResponse) &&
                        (httpEx.StatusCode == HttpStatusCode.Forbidden || httpEx.StatusCode == HttpStatusCode.Unauthorized))
                    {
                        logger?.LogEvent("Device-To-Com", EventType.Debug, "Ошибка доступа к процесссингу",
                            string.Format("StatusCode - {0}", httpEx?.StatusCode));
                        info = "Неверные настройки авторизации. Проверьте логин, пароль и url для доступа к процессингу";
                    }

                    // Without offline mode, the original WebException is rethrown with its stack
                    // trace intact and then passes through InvokeInRequestContext's handler.
                    if (!config.OfflineEnabled)
                    {
                        logger?.LogFatal(webEx, info);

                        throw;
                    }

                    // Marks the manager offline, so later calls with the Default policy take the
                    // FakeResponse path until something resets IsOffline.
                    offlineManager.IsOffline = true;
                    // info carries the authorization hint for 401 and 403 responses and is empty
                    // for all other failures.
                    response = offlineManager.FakeResponse(login, request as XmlRequest32, info);
                    logger?.LogEvent("Device-To-Com", EventType.Error, "При запросе к процессингу выпало исключение - переход в offline",
                        webEx.ToInfo());
                    logger?.LogEvent("Device-To-Com", EventType.Debug, "Начата отправка SendRequest32",
                    serializer.SerializeResponse(response));

                    return response;
                }
                finally
                {
                    // Runs on success, on the offline fallback and on failure alike, so every
                    // attempt gets its own number in the timing log.
                    requestCount++;
                    timing.Flush(requestCount);
                }
            });
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reported no SSL policy errors. A
        /// name mismatch, a chain error or a missing certificate all fail the connection.
        /// </summary>
        private static bool ValidateServerCertificate(object sender,
            X509Certificate certification,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Returns false at the first signature whose ElementID matches a secured message but fails
        /// verification. Signatures with no matching message are not checked, so an empty signature
        /// list yields true.
        /// </summary>
        private bool VerifyResponse(XmlResponse32 response, IDictionary<int, string> securedMessages, X509Certificate2 certificate)
        {
            using (var rsa = (RSACryptoServiceProvider)certificate.PublicKey.Key)
            {
                foreach (var signature in response.Signatures)
                {
                    foreach (var message in securedMessages)
                    {
                        if (message.Key == signature.ElementID)
                        {
                            if (!XmlMessageSigningHelper.VerifySignature(message.Value, signature.Signature, rsa))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs at the end of every Configure, so the serializer and sender are always rebuilt
        /// around the newest config and logger.
        /// </summary>
        private void CheckOfflineAndCreateRequestSender()
        {
            if (config.OfflineEnabled)
            {
                // Offline state is initialized only when offline mode is enabled; otherwise the
                // manager keeps whatever state it already had.
                offlineManager.Init(config, logger);
            }

            serializer = new Serializer<XmlRequest32, XmlResponse32>();
            // Constructing the sender also sets the process-wide TLS protocol from
            // config.Security.
            requestSender = new RequestSender<XmlRequest32, XmlResponse32>(config, logger, serializer);

            if (config.Auths != null)
            {
                // Only the first login yielded by the dictionary is used for the connection check.
                // If Auths is empty, MoveNext returns false and login is null.
                var logins = config.Auths.Keys.GetEnumerator();
                logins.MoveNext();
                string login = logins.Current;
                CaldavexUrlHelper.CheckConnections(requestSender, login,
                    config.ProxySettings, config.UrlHolder);
            }

            // Logs the rendered configuration together with the SDK version each time this method
            // completes.
            logger?.LogEvent("ClientConfiguration", EventType.Debug,
                "Изменение настроек конфигурации:",
                $"{clientConfigurationManager.ConfigToString(config)}\nВерсия com: {VersionHelper.Current}");
        }

        /// <summary>
        /// Registers the current thread with ThreadKeeper while the action runs, and removes it in
        /// finally even when the action throws.
        /// </summary>
        private void InvokeInConfigurationContext(Action action)
        {
            try
            {
                ThreadKeeper.Set(Thread.CurrentThread);
                action();
            }
            catch (Exception e)
            {
                // Uses the logger from an earlier configuration if one exists; when the first
                // Configure fails, nothing is logged.
                logger?.LogFatal(e, null);
                throw;
            }
            finally
            {
                ThreadKeeper.Delete(Thread.CurrentThread);
            }
        }

        private T InvokeInRequestContext<T>(Func<T> action)
        {
            try
            {
                ThreadKeeper.Set(Thread.CurrentThread);
                return action();
            }
            catch (Exception e)
            {
                // A null logger means no Configure has completed. Any exception is then replaced
                // by one telling the caller to configure first, and the original is not attached
                // as an inner exception.
                if (logger == null)
                {
                    throw new Exception("Инструмент логирования не сконструирован. Выполните конфигурирование com перед отправкой запросов");
                }

                logger?.LogFatal(e, null);
                throw;
            }
            finally
            {
                ThreadKeeper.Delete(Thread.CurrentThread);
            }
        }
    }
}
