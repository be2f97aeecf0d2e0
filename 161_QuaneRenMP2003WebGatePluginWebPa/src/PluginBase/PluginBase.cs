/*
 * Abstract base for a WebGate plugin that sends each HTTP request to a module named in its URL and
 * returns the module's text output as a 200 response. The constructor asks the subclass for its
 * id, cookie name, friendly name and settings provider. Init must then be called once with the
 * service container, which also fixes WebGateEncoding from the configured codepage. Execute reads
 * the session GUID from a cookie, gets a module executor from the subclass's ServicesFactory,
 * encodes the result and sends the executor's session GUID back in the same cookie. Execute throws
 * before Init and after Dispose, and each subclass hook runs at most once.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Net;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.LicManager;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.PluginBase
{
    public abstract class PluginBase : IWebGatePlugin, IDisposable
    {
        #region Fields

        protected readonly string pluginId;
        protected readonly string pluginFriendyName;
        /// <summary>
        /// HTTP status of every response from Execute; failures are thrown rather than returned as
        /// error codes.
        /// </summary>
        protected readonly int successCode = 200;

        protected IWebGatePluginSettingsProvider settingsProvider;
        protected bool isInitialized = false;
        protected bool isDisposed = false;
        protected IServiceContainer serviceContainer;
        protected IWGSettingParams webgateSettingsLoader;

        /// <summary>
        /// Only a default; the constructor overwrites it with GetGUIDCookieName.
        /// </summary>
        protected readonly string guidCookieName = "BasisSessionGuid";

        private Encoding webGateEncoding = null;

        #endregion

        /// <summary>
        /// Abstract members are called from this constructor, so subclass overrides run before the
        /// subclass's own constructor body and cannot rely on fields it sets.
        /// </summary>
        public PluginBase()
        {
            pluginId = GetPluginId();
            guidCookieName = GetGUIDCookieName();
            pluginFriendyName = GetPluginFriendlyName();
            settingsProvider = InitializeSettingsProvider();
        }

        #region Properties

        protected abstract ServicesFactory ServicesFactory
        {
            get;
        }

        protected Encoding WebGateEncoding
        {
            get { return webGateEncoding; }
        }

        #endregion

        #region IWebGatePlugin Members

        public virtual string PluginID
        {
            get { return pluginId; }
        }

        public virtual string PluginFriendlyName
        {
            get { return pluginFriendyName; }
        }

        public virtual bool IsDisposed
        {
            get { return isDisposed; }
        }

        public virtual void Init(IServiceContainer serviceContainer)
        {
            // A second Init throws. isInitialized is set only after ProceedInitialize returns, so
            // a throwing subclass hook leaves the plugin uninitialized.
            if (isInitialized)
                throw new WebGatePluginException(CultureStrings.PluginWasAlreadyInitialized, PluginID);

            if (isDisposed)
                throw new ObjectDisposedException(CultureStrings.PluginWasAlreadyDisposed);

            this.serviceContainer = serviceContainer;
            this.webgateSettingsLoader = serviceContainer.GetService<IWGSettingParams>();

            int codepage = webgateSettingsLoader.Codepage;
            // Codepage 0 selects the platform default encoding; any other number goes to
            // Encoding.GetEncoding, which throws for an unknown codepage.
            if (codepage == 0)
            {
                this.webGateEncoding = Encoding.Default;
            }
            else
            {
                this.webGateEncoding = Encoding.GetEncoding(codepage);
            }

            ProceedInitialize();
            isInitialized = true;
        }

        public virtual bool IsInitialized
        {
            get { return isInitialized; }
        }

        public virtual IHttpResponsePacket Execute(IHttpRequestPacket packet)
        {
            if (!isInitialized)
            {
                throw new WebGatePluginException(CultureStrings.PluginWasNotInitialized, PluginID);
            }

            if (isDisposed)
            {
                throw new ObjectDisposedException(CultureStrings.PluginWasAlreadyDisposed);
            }

            try
            {
                string moduleName = HttpHelper.GetMethodName(packet.Url);

                // A request whose URL yields no module name is rejected before any module lookup.
                if (moduleName == null || moduleName == String.Empty)
                    throw new WebGatePluginException(CultureStrings.ModuleNameAbsence, PluginID);

                // Guid.Empty when the cookie is missing or unparseable; the factory receives it
                // either way.
                Guid sessionGuid = GetSessionGuid(packet);

                CommonModule executor;
                try
                {
                    executor = ServicesFactory.GetModuleExecutor(moduleName, sessionGuid);
                }
                catch (Exception ex)
                {
                    // Lookup failures are wrapped together with the module name so that the
                    // message identifies which module could not be resolved.
                    throw new WebGatePluginException(String.Format(CultureStrings.ModuleExtractionError, moduleName), ex, PluginID);
                }

                string sExecResult = executor.Execute(packet);
                Encoding bodyEncoding;

                // UTF-8 unless the module supplies its own encoding.
                if (executor.EncodingParameter.IsExist)
                    bodyEncoding = executor.EncodingParameter.Encoding;
                else
                    bodyEncoding = Encoding.UTF8;

                // Every occurrence of "utf-16" anywhere in the text becomes the chosen encoding's
                // header name; with UTF-8, encoding="utf-16" in an XML declaration turns into
                // encoding="utf-8".
                sExecResult = sExecResult.Replace("utf-16", bodyEncoding.HeaderName);
                byte[] result = bodyEncoding.GetBytes(sExecResult);

                HttpResponsePacketBase responsePacket = new HttpResponsePacketBase(successCode, result);
                // The cookie is set only when the executor holds a non-empty session GUID.
                if (executor.UserSessionGuid != Guid.Empty)
                {
                    Cookie GUIDCookie = new Cookie(guidCookieName, executor.UserSessionGuid.ToString());
                    responsePacket.Cookies.Add(GUIDCookie);
                }

                // The first call-id value in the URL, if present, is copied into a response header
                // of the same name.
                string callId = GetParameterValue(UrlSysParameter.CallId, packet.UrlParameters);
                if (callId != null)
                {
                    responsePacket.Headers.Add(UrlSysParameter.CallId, callId);
                }

                return responsePacket;
            }
            catch (WebGatePluginException)
            {
                // Plugin exceptions, including the ones thrown above, pass through unchanged; any
                // other exception is logged and wrapped below.
                throw;
            }
            catch (Exception ex)
            {
                Log.Write(ex, Log.MessageType.EXCEPTION, this);
                throw new WebGatePluginException(CultureStrings.ModuleExecutionError, ex, PluginID);
            }
        }

        public virtual IWebGatePluginSettingsProvider PluginSettingsProvider
        {
            get
            {
                if (isDisposed)
                    throw new ObjectDisposedException(CultureStrings.PluginWasAlreadyDisposed);

                return settingsProvider;
            }
        }

        public virtual void Dispose()
        {
            // Repeat calls do nothing. isDisposed is set only after ProceedDispose returns, so
            // after a throwing hook a later Dispose tries again.
            if (!isDisposed)
            {
                ProceedDispose();
                isDisposed = true;
            }
        }

        public virtual ILicConsumer LicConsumer
        {
            // No license consumer by default; subclasses may override this.
            get { return null; }
        }

        #endregion

        #region Methods

        protected abstract string GetPluginId();
        
        protected abstract string GetGUIDCookieName();
        
        protected abstract string GetPluginFriendlyName();

        protected abstract void ProceedInitialize();

        protected abstract IWebGatePluginSettingsProvider InitializeSettingsProvider();

        protected abstract void ProceedDispose();

        #endregion

        #region Private Methods

        private string GetParameterValue(string parameterName, NameValueCollection parameters)
        {
            string[] values = parameters.GetValues(parameterName);
            if (values == null)
                return null;

            // When a parameter repeats, only its first value is returned.
            return values[0];
        }

        private int GetParameterCount(string parameterName, NameValueCollection parameters)
        {
            string[] values = parameters.GetValues(parameterName);
            if (values == null)
                return 0;

            return values.Length;
        }

        private Guid GetSessionGuid(IHttpRequestPacket requestPacket)
        {
            // The first cookie with the configured name decides; any later cookies with that name
            // are ignored.
            foreach (Cookie cookie in requestPacket.Cookies)
            {
                if (cookie.Name == guidCookieName)
                {
                    Guid sessionGuid = Guid.Empty;
                    try
                    {
                        // Guid(string) throws on a malformed value; the catch logs it and falls
                        // back to Guid.Empty instead of failing the request.
                        sessionGuid = new Guid(cookie.Value);
                    }
                    catch
                    {
                        sessionGuid = Guid.Empty;
                        Log.Write(CultureStrings.ClientCookieIdError, Log.MessageType.ERROR, this);
                    }
                    return sessionGuid;
                }
            }
            return Guid.Empty;
        }

        #endregion
    }
}
