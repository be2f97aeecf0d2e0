/*
 * Implements the web gateway plugin that serves FastReport reports. Init loads the settings and
 * resets the license state. Execute then routes each request by resource name to the report list,
 * the login check or report generation through the shared RequestProcessor, and wraps the
 * resulting bytes into a response packet. The license host reads the required count and switches
 * the deny flag through the ILicConsumer members. Dispose releases the shared processor and makes
 * later calls fail.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewer {
    using Globals;
    using QuaneRen.Globals;
    using Globals.ServiceInterfaces;
    using System;
    using System.Text;
    using System.Collections.Generic;
    using Settings;
    using System.Collections.Specialized;
    using System.Web;
    using WGFRViewerSupport;

    /// <summary>
    /// Плагин для доступа к отчетам генератора отчетов FastReport.
    /// </summary>
    public sealed class WGFRViewer : IWebGatePlugin, IDisposable, Globals.LicManager.ILicConsumer {

        /// <summary>
        /// Идентификатор плагина.
        /// </summary>
        public string PluginID {
            get { return WGFRViewerSupport.PluginConst.PluginID; }
        }

        /// <summary>
        /// Наименование плагина.
        /// </summary>
        public string PluginFriendlyName {
            get {
                return CultureStrings.PluginName;
            }
        }

        /// <summary>
        /// Объект синхронизации
        /// </summary>
        private readonly object guard = new object();

        /// <summary>
        /// Флаг, указывающий, уничтожены ли ресурсы объекта.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Флаг, указывающий, инициализированы ли ресурсы объекта.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// Провайдер настроек плагинов.
        /// </summary>
        private SettingsProvider settingsProvider;

        /// <summary>
        /// Провайдер настроек плагинов.
        /// </summary>
        private SettingsManager settingsManager;

        /// <summary>
        /// Сервис-контейнер.
        /// </summary>
        private IServiceContainer serviceContainer;

        /// <summary>
        /// Флаг, указывающий, уничтожены ли ресурсы объекта.
        /// </summary>
        public bool IsDisposed {
            get {
                return this.isDisposed;
            }
        }

        /// <summary>
        /// Флаг, указывающий, инициализированы ли ресурсы объекта.
        /// </summary>
        public bool IsInitialized {
            get {
                return this.isInitialized;
            }
        }

        /// <summary>
        /// Инициализация плагина.
        /// </summary>
        /// <param name="serviceContainer">
        /// Сервис-контейнер.
        /// </param>
        public void Init(IServiceContainer serviceContainer) {
            try {
                // The guard lock makes the disposed check, the initialized check and the setup one
                // step, so two concurrent Init calls cannot both initialize.
                lock (guard) {
                    if (this.IsDisposed) {
                        throw new ObjectDisposedException("PluginObject");
                    }
                    if (this.IsInitialized) {
                        throw new MPException(
                            String.Format(CultureStrings.PluginAlreadyInitialized, this.PluginID)
                            );
                    }
                    this.serviceContainer = serviceContainer;

                    settingsManager = new SettingsManager(PluginID);
                    // Reports stay blocked after every Init until AllowAll is called. The needed
                    // license count equals the number of configured reports, so 4 reports require
                    // 4.
                    LicManager.GetInstance().DenyLicences();
                    LicManager.GetInstance().LicQuantity = settingsManager.Reports.Count;
                    isInitialized = true;
                }
            } catch(Exception e) {
                Log.Write (
                    String.Format(CultureStrings.PluginInitError, this.PluginFriendlyName, e.Message),
                    Log.MessageType.Error,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PluginError)
                    );
                // The bare throw rethrows the original exception, with its stack, after the error
                // is logged.
                throw;
            }
        }

        /// <summary>
        /// Провайдер настроек плагина.
        /// </summary>
        public IWebGatePluginSettingsProvider PluginSettingsProvider {
            get {
                lock(guard) {
                    if (this.IsDisposed) {
                        throw new ObjectDisposedException("PluginObject");
                    }
                    // The provider is created lazily on first access and then reused. The lock
                    // keeps two threads from creating two providers.
                    if (settingsProvider == null) {
                        settingsProvider = new SettingsProvider(PluginID);
                    }
                    return settingsProvider;
                }
            }
        }

        /// <summary>
        /// Выполняет запрос к плагину.
        /// </summary>
        /// <param name="packet">
        /// Входной пакет.
        /// </param>
        /// <returns>
        /// Выходной пакет.
        /// </returns>
        public IHttpResponsePacket Execute(IHttpRequestPacket packet) {
            // Execute requires a completed Init and no Dispose. Either failure is thrown before
            // the try block and so is not wrapped as an internal error.
            if (this.IsDisposed) {
                throw new ObjectDisposedException("PluginObject");
            }
            if (!this.IsInitialized) {
                throw new MPException(CultureStrings.PluginNotInitialized);
            }
            try {
                string reportResourceName = HttpHelper.GetMethodName(packet.Url);
                // An empty resource name is answered as a bad request. The matching catch logs it
                // as a warning and rethrows it unchanged.
                if (reportResourceName == String.Empty) {
                    throw new WebGateBadRequestException(CultureStrings.QueryNotSpecified);
                }
                
                NameValueCollection urlParameters = new NameValueCollection(packet.UrlParameters);
                // A POST body is parsed as form parameters unless its content type equals the
                // plugin's HTML type. The body values are appended, so a key present in both URL
                // and body reads back comma-joined: a=1 in the URL and a=2 in the body give "1,2".
                if( packet.HttpMethod=="POST" &&  packet.Headers[HttpConst.ContentType] != PluginConst.ContentTypeHtml )
                {
                    NameValueCollection newUrlParameters = GetQueryParamsFromBody(packet.EntityBody);
                    if( newUrlParameters!=null )
                        urlParameters.Add(newUrlParameters);
                }

                RequestProcessor processor = RequestProcessor.GetInstance(PluginID);
                byte[] result = null;

                string contentType = PluginConst.ContentTypeHtml;
                // Resource names are compared case-insensitively by lowering both sides. Only the
                // list and authorization resources skip the license check.
                if (reportResourceName.ToLower() == PluginConst.ReportListResourceName.ToLower()) {
                    result = processor.GetSettingsXMLDocument(settingsManager);
                    // The report list is the only answer sent as XML. The authorization result and
                    // reports keep the HTML content type.
                    contentType = PluginConst.ContentTypeXml;
                }
                else if (reportResourceName.ToLower() == PluginConst.AuthorizationResourceName.ToLower()) {
                    string login = urlParameters.Get(PluginConst.Login);
                    string password = urlParameters.Get(PluginConst.Password);
                    result = processor.GetAuthorizationResult(settingsManager, login, password);
                }
				else {
                    // Report generation is refused while the deny flag is set and at least one
                    // license is required. With no reports configured the count is 0 and the check
                    // passes.
                    if (LicManager.GetInstance().IsLicensesDeny && LicManager.GetInstance().LicQuantity > 0) {
                        string message = String.Format(CultureStrings.LicensesDeny, PluginFriendlyName);
                        Log.Write(
                            message,
                            Log.MessageType.Error,
                            MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PluginError)
                            );
                        throw new WebGateServiceUnavailableException(message);
                    }
                    string reportFileName = settingsManager.GetReportFileName(reportResourceName);
                    // The connection string is added to the parameters wrapped in single quotes.
                    // Set overwrites, so it replaces any value a caller sent under that name.
                    urlParameters.Set(PluginConst.ConnectionString, "'" + settingsManager.DBConnectionString + "'");
                    result = processor.Perform(reportFileName, urlParameters);
                }
                HttpResponsePacketBase responsePacket = GetResponsePacket(
                    200,
                    packet,
                    contentType
                    );
                // For HEAD only the length of the produced body is sent, yet the report is still
                // built in full to compute it.
                if (packet.HttpMethod == "HEAD") {
                    responsePacket.Headers.Add(HttpConst.ContentLength, result.Length.ToString());
                } else {
                    responsePacket.EntityBody = result;
                }
                return responsePacket;
            } catch(WebGateBadRequestException exBadReq) {
                Log.Write(exBadReq, Log.MessageType.Warning);
                throw;
            } catch(WebGateServiceUnavailableException ex503) {
                Log.Write(ex503, Log.MessageType.Warning);
                throw;
            } catch (Exception e) {
                Log.Write(e, Log.MessageType.Error                    );
                throw new WebGatePluginException(CultureStrings.PluginInternalError, e, this.PluginID);
            }
        }
        /// <summary>
        /// Лицензиат.
        /// </summary>
        public Globals.LicManager.ILicConsumer LicConsumer {
                    get {
                        return this;
                    }
        }

        /// <summary>
        /// Интерфейс для работы с лицензиями плагина
        /// </summary>
        public Dictionary<int, int> RequiredLic {
                    get {
                        // A new dictionary is returned on every read, with the single key 9 mapped
                        // to the current license count.
                        return new Dictionary<int, int>() { { 9, LicManager.GetInstance().LicQuantity } };
                    }
        }

        /// <summary>
        /// Запретить работу плагина
        /// </summary>
        public void DenyAll() {
                    // Sets the shared deny flag, so the next report request is refused while any
                    // license is required.
                    LicManager.GetInstance().DenyLicences();
        }

        /// <summary>
        /// Разрешить работу плагина
        /// </summary>
        public void AllowAll() {
                    // Clears the deny flag. List and authorization requests are not affected by
                    // either call.
                    LicManager.GetInstance().AllowLicenses();
        }


        #region IDisposable Members

        /// <summary>
        /// Перегрузка, используемая для высвобождения управляемых и неуправляемых ресурсов.
        /// </summary>
        public void Dispose() {
            // Releasing the shared processor deletes its temporary folder. After this, Execute and
            // Init throw ObjectDisposedException.
            RequestProcessor.Release();
            this.isInitialized = false;
            this.isDisposed = true;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Сервис-контейнер.
        /// </summary>
        public IServiceContainer ServiceContainer {
            get {
                return serviceContainer;
            }
        }
        #endregion

        /// <summary>
        /// Получение параметров запроса из тела запроса вида "varName1=val1&varName2=val2..."
        /// </summary>
        /// <returns>Коллекция параметров</returns>
		private NameValueCollection GetQueryParamsFromBody(byte[] body)
        {
            // A missing or empty body gives null, which Execute treats as no extra parameters.
            if (body == null)
                return null;
            if (body.Length == 0)
                return null;
            // The body is decoded as UTF-8, trimmed and parsed as a query string, so "a=1&b=x%20y"
            // gives a = "1" and b = "x y".
            return HttpUtility.ParseQueryString(
					Encoding.UTF8.GetString(body).Trim(), Encoding.UTF8);
		}

        /// <summary>
        /// Получение выходного пакета.
        /// </summary>
        /// <param name="statusCode">
        /// Код статуса.
        /// </param>
        /// <param name="request">
        /// Входной пакет.
        /// </param>
        /// <param name="contentType">
        /// Тип выходного контента.
        /// </param>
        /// <returns>Выходной пакет.</returns>
        private HttpResponsePacketBase GetResponsePacket(int statusCode, IHttpRequestPacket request, string contentType) {

            HttpResponsePacketBase result = new HttpResponsePacketBase(statusCode);

            // Every response carries a date, a no-cache directive and the chosen content type.
            result.Headers.Add(HttpConst.Date, DateTime.Now.ToString("r"));
            result.Headers.Add(HttpConst.CacheControl, PluginConst.NoCache);
            result.Headers.Add(HttpConst.ContentType, contentType);
            
			// A call ID sent among the URL parameters is echoed back under the same name as a
			// response header. Without one, no such header is added.
			if (request.UrlParameters[UrlSysParameter.CallId] != null) {
                result.Headers.Add(UrlSysParameter.CallId, request.UrlParameters[UrlSysParameter.CallId]);
            }

            return result;
        }
    }
}
