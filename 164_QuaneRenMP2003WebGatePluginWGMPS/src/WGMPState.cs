/*
 * Entry point of the web gate plugin. Init must run once before Execute and attaches the plugin to
 * the shared QueryExecutor. Execute takes the query name from the URL's method name and the access
 * marker from the AccessID parameter. It merges form-encoded POST body fields into the URL
 * parameters, runs the query, and returns a 200 response carrying the XML, or only its
 * Content-Length for HEAD. Bad-request and unavailable errors are logged as Info and rethrown
 * unchanged; anything else is logged as Error and wrapped in WebGatePluginException. Dispose
 * releases the shared executor and marks the plugin disposed.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals.LicManager;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState
{
    public sealed partial class WGMPState : IWebGatePlugin, IDisposable
    {
        #region Fields
        private bool                       isDisposed;
        private bool                       isInitialized;
        private SettingsProvider           settingsProvider;
        private QueryExecutor              queryExecutor;
        private IServiceContainer          serviceContainer;
        #endregion //Fields


        #region Methods
        public void Init(IServiceContainer serviceContainer)
        {
            try
            {
                lock(guard)
                {
                    if(IsDisposed)
                        throw new ObjectDisposedException("PluginObject");
                    if(IsInitialized)
                        throw new MPException(string.Format(CultureStrings.PluginAlreadyInitialized, PluginID));

                    // The executor is shared by the process. A Dispose on any plugin instance
                    // releases it for all of them.
                    queryExecutor = QueryExecutor.GetInstance(PluginID);
                    this.serviceContainer = serviceContainer;

                    isInitialized = true;
                }
            }
            catch (Exception excep)
            {
                // The disposed and already-initialized exceptions thrown above are logged here too
                // before being rethrown.
                Log.Write(string.Format(CultureStrings.PluginInitError, PluginFriendlyName, excep.Message), Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.InitPluginError));
                throw;
            }
        }

        public IWebGatePluginSettingsProvider PluginSettingsProvider
        {
            get
            {
                lock(guard)
                {
                    if(IsDisposed)
                        throw new ObjectDisposedException("PluginObject");

                    // Created lazily under guard, so concurrent readers get the same provider.
                    if(settingsProvider == null)
                        settingsProvider = new SettingsProvider(PluginID);

                    return settingsProvider;
                }
            }
        }

        public IHttpResponsePacket Execute(IHttpRequestPacket packet)
        {
            if(IsDisposed)
                throw new ObjectDisposedException("PluginObject");
            if(!IsInitialized)
                throw new MPException(CultureStrings.PluginNotInitialized);
            try
            {
                string query = HttpHelper.GetMethodName(packet.Url);
                if(query == string.Empty)
                    throw new WebGateBadRequestException(string.Format(CultureStrings.QueryNotObtain, query));

                string access = packet.UrlParameters[PluginConst.AccessMarker];

                // Only a missing parameter is rejected here. An empty value passes and is then
                // rejected by QueryExecutor.Perform as service-unavailable.
                if(access == null)
                    throw new WebGateBadRequestException(string.Format(CultureStrings.AccessNotObtain, PluginConst.AccessMarker));

                // Copying keeps the body fields added below out of the request's own collection.
                NameValueCollection urlParams = new NameValueCollection(packet.UrlParameters);
                // The body is parsed as form fields only for POST requests whose Content-Type
                // differs from the plugin's response type. NameValueCollection.Add appends, so a
                // key in both places keeps both values: URL a=1 and body a=2 read back as "1,2".
                if (packet.HttpMethod == "POST" && 
                    packet.Headers[HttpConst.ContentType] != HttpConst.ResponseContentType)
                {
                    NameValueCollection entityParams = GetQueryParamsFromBody(packet.EntityBody);
                    if (entityParams != null)
                        urlParams.Add(entityParams);
                }

                byte[] responseBody = new byte[0];
                // The raw body is also passed on unchanged, alongside the merged parameters.
                responseBody = queryExecutor.Perform(query, access, urlParams, packet.EntityBody);

                HttpResponsePacketBase responsePacket = GetResponsePacket(200, packet);
                // A HEAD response has no body but reports the length the full response would have.
                if (packet.HttpMethod == "HEAD")
                {
                    responsePacket.Headers.Add(HttpConst.ContentLength, responseBody.Length.ToString());
                }
                else
                {
                    responsePacket.EntityBody = responseBody;
                }

                return responsePacket;
            }
            catch (WebGateBadRequestException excep)
            {
                Log.Write(excep, Log.MessageType.Info, null);
                throw;
            }
            catch (WebGateServiceUnavailableException excep)
            {
                Log.Write(excep, Log.MessageType.Info, null);
                throw;
            }
            catch(Exception excep)
            {
                Log.Write(excep, Log.MessageType.Error, null);
                throw new WebGatePluginException(CultureStrings.PluginInternalError, excep, PluginID);
            }
        }

        public ILicConsumer LicConsumer
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Release runs only if this instance got the executor through Init.
        /// </summary>
        public void Dispose()
        {
            if(queryExecutor != null)
                QueryExecutor.Release();

            isInitialized = false;
            isDisposed = true;
        }

        public IServiceContainer ServiceContainer
        {
            get
            {
                return serviceContainer;
            }
        }

        #region Utility Methods
        /// <summary>
        /// Returns null for a null or empty body, which makes Execute skip the merge.
        /// </summary>
        private NameValueCollection GetQueryParamsFromBody(byte[] body)
        {
            if (body == null)
                return null;
            if (body.Length == 0)
                return null;
            // The body is read as UTF-8 text and each key and value is URL-decoded once while
            // parsing. For example, "a=1&b=x%26y" yields two keys, with b set to "x&y".
            return HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body).Trim(), Encoding.UTF8);        
        }

        private HttpResponsePacketBase GetResponsePacket(int statusCode, IHttpRequestPacket request)
        {
            HttpResponsePacketBase responsePacket = new HttpResponsePacketBase(statusCode);
            responsePacket.Headers.Add(HttpConst.Date, DateTime.Now.ToString("r"));
            responsePacket.Headers.Add(HttpConst.ContentType, HttpConst.ResponseContentType);

            // Copies the caller's CallId into the response headers so the caller can match the
            // response to its request.
            if(request.UrlParameters[UrlSysParameter.CallId] != null)
                responsePacket.Headers.Add(UrlSysParameter.CallId, request.UrlParameters[UrlSysParameter.CallId]);

            return responsePacket;
        }
        #endregion
        #endregion
    }
}
