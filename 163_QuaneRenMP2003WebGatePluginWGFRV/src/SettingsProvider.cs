/*
 * Holds the connection settings and cached state of the web client and makes every HTTP call to
 * the report plug-in server. GetURL builds each address from the configured address and port,
 * CreateWebRequest prepares the request, and GetBody reads the reply. GetReports stores the parsed
 * XML report list in the reports field, which GetReportTitle, GetReportParams and GetReportBody
 * search through GetReport, so that list must be loaded before they find anything. Report bytes
 * and error text reach the content and error pages through ReportHtmlContent and ErrorCaption, not
 * through the redirect address. The network methods catch exceptions and return the message in an
 * out string.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Web;
using System.Xml;
using QuaneRen.MP2003.Web.WebSupport.Common;
using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport;
using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport.Entities;
using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Properties;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient
{
    internal class SettingsProvider : SessionSingleton<SettingsProvider>
    {
        private int port;
        private string address = string.Empty;

        /// <summary>
        /// Given to HttpWebRequest.Timeout, so the value is in milliseconds.
        /// </summary>
        private int receiveTimeout;

        /// <summary>
        /// Set by ShowReport, then read and reset to null by the content page after streaming.
        /// </summary>
        private byte[] reportHtmlContent;

        /// <summary>
        /// Application-relative paths used for redirects and for the report links in the tree.
        /// </summary>
        private readonly string authorizationFormFormPath = "~/Forms/AuthorizationForm.aspx";
        private readonly string reportListFormPath = "~/Forms/ReportList.aspx";
        private readonly string reportBlankFormPath = "~/Forms/ReportBlank.aspx";
        private readonly string reportContentFormPath = "~/Forms/ContentForm.aspx";
        private readonly string serviceUnavailableFormPath = "~/Forms/ServiceUnavailableForm.aspx";

        /// <summary>
        /// Replaced on each GetReports call; every lookup by report ID goes through this list.
        /// </summary>
        private List<ReportInfo> reports = new List<ReportInfo>();

        /// <summary>
        /// Filled by ShowErrorForm from the server's error body and shown by the error page.
        /// </summary>
        private string errorCaption = string.Empty;
        
        public SettingsProvider()
        {
            address = Properties.Settings.Default.ServerAddress;
            port = Properties.Settings.Default.ServerPort;
            receiveTimeout = Properties.Settings.Default.ReceiveTimeout;
        }
        
        public string GetTreeNodeNavigateUrl(Guid reportID)
        {
            // Gives the parameter-form path with the report GUID in the query, as
            // ReportBlank.aspx?{ReportID key}={guid}, which ReportBlank reads back through
            // Request.Params.
            return string.Format("{0}?{1}={2}", reportBlankFormPath,
                ReportInfoTable.ReportID, reportID);
        }

        public ReportParam[] GetReportParams(Guid reportID)
        {
            ReportInfo reportInfo = GetReport(reportID);

            if (reportInfo != null)
            {
                return reportInfo.ReportParams.ToArray();
            }

            // Null, not an empty array, for an unknown ID; ReportBlank stops building rows on
            // null.
            return null;
        }

        public string GetReportTitle(Guid reportID)
        {
            ReportInfo reportInfo = GetReport(reportID);

            if (reportInfo != null)
            {
                return reportInfo.Description;
            }

            return string.Empty;
        }

        public byte[] GetReportBody(Guid reportID, IDictionary<Guid, string> paramValues, out string resultMessage, out HttpStatusCode statusCode)
        {
            byte[] body = null;
            resultMessage = string.Empty;
            statusCode = HttpStatusCode.OK;

            ReportInfo reportInfo = GetReport(reportID);

            // An unknown report returns null with an empty message and status OK, which
            // ReportBlank treats as success.
            if (reportInfo == null)
            {
                return body;
            }

            try
            {
                // Values are written onto the cached report first; then only the non-empty ones
                // become query parameters, each quoted, so "a b" is sent as 'a%20b'.
                SetParamValues(reportInfo, paramValues);

                IDictionary<string, object> paramList = GetParamList(reportInfo);

                string requestURL = GetURL(reportInfo.Alias, paramList, true);
                HttpWebRequest request = CreateWebRequest(requestURL);

                // GetResponse throws WebException for 4xx and 5xx replies, which the catch below
                // handles. The non-OK check covers other codes it returns, and the body is read
                // either way.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                statusCode = response.StatusCode;

                if (statusCode != HttpStatusCode.OK)
                {
                    resultMessage = response.StatusDescription; 
                }

                body = GetBody(response);
            }
            catch (WebException exception)
            {
                // For an error status, the code and body are kept, so a 503 body can become the
                // error caption. Timeouts and connection failures have no response and leave the
                // status at OK.
                HttpWebResponse webResponse = exception.Response as HttpWebResponse;

                if (webResponse != null)
                {
                    statusCode = webResponse.StatusCode;
                    body = GetBody(webResponse);
                }            

                resultMessage = exception.Message;
            }
            catch (Exception exception)
            {
                resultMessage = exception.Message;
            }

            return body;
        }
        
        public byte[] ReportHtmlContent
        {
            get
            {
                return reportHtmlContent;
            }
            set
            {
                reportHtmlContent = value;
            }
        }

        public void ShowReport(HttpResponse response, byte[] content)
        {
            // Stored before redirecting, because the content page is a separate request that reads
            // the bytes from here.
            ReportHtmlContent = content;

            // When the browser has gone, the response is ended instead of redirected, and the
            // content stays stored.
            if (response.IsClientConnected)
            {
                response.Redirect(reportContentFormPath, false);
            }
            else
            {
                response.End();
            }
        }

        public string ErrorCaption
        {
            get
            {
                return errorCaption;
            }
        }

        public void ShowErrorForm(HttpResponse response, byte[] content)
        {
            // Reset first so an earlier caption is not shown again. With no body, the method
            // returns without redirecting and the calling page simply renders.
            errorCaption = string.Empty;

            if (content == null)
            {
                return;
            }

            // The body is read as UTF-8 text and becomes LicenseDenyForm's caption.
            errorCaption = Encoding.UTF8.GetString(content);

            if (response.IsClientConnected)
            {
                response.Redirect(serviceUnavailableFormPath, false);
            }
            else
            {
                response.End();
            }
        }

        public Dictionary<Guid, string> GetReports(out string resultMessage)
        {
            resultMessage = string.Empty;

            Dictionary<Guid, string> result = new Dictionary<Guid, string>();

            try
            {
                string requestURL = GetURL(PluginConst.ReportListResourceName);
                HttpWebRequest request = CreateWebRequest(requestURL);

                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    resultMessage = response.StatusDescription;
                }

                // The body is parsed even when the status was not OK. A null body from GetBody
                // makes GetString throw, and the catch turns that into a message.
                string inlineXML = Encoding.UTF8.GetString(GetBody(response));

                // The cached list is replaced before the dictionary is built. A duplicate report
                // ID then makes Add throw, which leaves the new list cached and returns a message.
                reports = ParseXMLData(inlineXML);

                foreach(ReportInfo reportInfo in reports)
                {
                    result.Add(reportInfo.ReportID, reportInfo.Description);
                }
            }
            catch (Exception exception)
            {
                resultMessage = exception.Message;
            }


            return result;
        }

        public string AuthorizationFormPath
        {
            get
            {
                return authorizationFormFormPath;
            }
        }

        public string ReportListFormPath
        {
            get
            {
                return reportListFormPath;
            }
        }

        public bool CheckAuthorization(string login, string password, out string resultMessage)
        {
            resultMessage = string.Empty;

            // Null input fails without a server call; the login form never passes null, since it
            // checks for empty fields first.
            if (login == null || password == null)
            {
                resultMessage = "Login or Password is null";
                return false;
            }

            bool check = false;
            // Only the login is trimmed; the password is sent exactly as typed.
            string resLogin = login.Trim();

            try
            {
                IDictionary<string, object> paramList = new Dictionary<string, object>();
                paramList.Add(PluginConst.Login, resLogin);
                paramList.Add(PluginConst.Password, password);

                // The login and password go in a form body, which the plug-in reads as it reads the
                // query, so they stay out of the address.
                string requestURL = GetURL(PluginConst.AuthorizationResourceName);
                // Takes the encoded query off the full address. With base B the full string is
                // B?k1=v1&k2=v2, so cutting B's length and the leading '?' leaves k1=v1&k2=v2.
                byte[] body = Encoding.UTF8.GetBytes(GetURL(PluginConst.AuthorizationResourceName, paramList, false).Substring(requestURL.Length).TrimStart('?'));
                HttpWebRequest request = CreateWebRequest(requestURL);
                // Method and content type are changed after CreateWebRequest set GET, and they
                // must be set before the request stream is opened.
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    resultMessage = response.StatusDescription;
                }

                string result = Encoding.UTF8.GetString(GetBody(response));

                int resultInt;
                // Only a body that parses as the integer 1 counts as success; text such as "0" or
                // "yes" gives false.
                check = int.TryParse(result, out resultInt);
                
                if (check)
                {
                    check = resultInt == 1;
                }
                
            }
            catch (Exception exception)
            {
                resultMessage = exception.Message;
            }

            return check;
        }

        private HttpWebRequest CreateWebRequest(string requestURL)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestURL);

            request.Method = "GET";
            request.Timeout = receiveTimeout;

            // Sends the credentials of the current security context to servers that ask for
            // integrated authentication.
            request.Credentials = CredentialCache.DefaultNetworkCredentials;
            // Nothing is read from or written to a cache, so every list, login and report call
            // reaches the server.
            request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);

            return request;
        }

        private string GetURL(string resourceName)
        {
            IDictionary<string, object> paramList = new Dictionary<string, object>();
            return GetURL(resourceName, paramList, false);
        }

        private string GetURL(string resourceName, IDictionary<string, object> paramList, bool putValueInQuotes)
        {
            StringBuilder builder = new StringBuilder();

            // Produces {HTTP}{delimiter}{address}:{port}/{PluginID}/{resource}, and parameters are
            // appended after it.
            builder.Append(HttpConst.HTTP);
            builder.Append(HttpConst.HTTPDelimiter);
            builder.Append(address);
            builder.Append(":");
            builder.Append(port);
            builder.Append("/");
            builder.Append(PluginConst.PluginID);
            builder.Append("/");
            builder.Append(resourceName);

            bool first = true;

            foreach (KeyValuePair<string, object> pair in paramList)
            {
                // Null values and values whose text is empty are skipped entirely, key included.
                if (pair.Value == null)
                {
                    continue;
                }

                string paramValue = pair.Value.ToString();

                if (string.IsNullOrEmpty(paramValue))
                {
                    continue;
                }

                // first stays true until a parameter is actually written, so skipped leading
                // entries leave no stray '&': {A:null, B:"1"} gives ?B=1.
                if (first)
                {
                    builder.Append("?");
                }
                else
                {
                    builder.Append("&");
                }

                // Uri.EscapeDataString turns spaces into %20 and keeps '&' or '=' inside a value
                // from splitting the query; with putValueInQuotes the quotes sit outside the
                // escaped text.
                builder.Append(Uri.EscapeDataString(pair.Key));
                builder.Append("=");

                if (putValueInQuotes)
                {
                    builder.Append(string.Format("'{0}'", Uri.EscapeDataString(paramValue)));
                }
                else
                {
                    builder.Append(Uri.EscapeDataString(paramValue));
                }

                first = false;
            }

            return builder.ToString();
        }

        private List<ReportInfo> ParseXMLData(string inlineXML)
        {
            List<ReportInfo> result = new List<ReportInfo>();

            if (string.IsNullOrEmpty(inlineXML))
            {
                return result;
            }

            DataSet set = new DataSet();

            StringReader reader = new StringReader(inlineXML);

            // DTDs are refused and no resolver is set, so the XML cannot pull in external
            // entities.
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;

            // Auto uses an inline schema if one is present and otherwise infers tables from the
            // element structure.
            set.ReadXml(XmlReader.Create(reader, readerSettings), XmlReadMode.Auto);
            // Relations and constraints are dropped, so rows are read as plain tables without key
            // or nesting checks.
            set.Relations.Clear();
            set.EnforceConstraints = false;

            if (set.Tables.Count == 0)
            {
                return result;
            }

            for (int i = set.Tables.Count - 1; i >= 0; i--)
            {
                set.Tables[i].Constraints.Clear();
            }

            if (set.Tables.Contains(ReportInfoTable.TableName))
            {
                foreach (DataRow row in set.Tables[ReportInfoTable.TableName].Rows)
                {
                    // A report ID that is not a GUID throws FormatException here, which GetReports
                    // catches and returns as a message.
                    string reportID = row[ReportInfoTable.ReportID].ToString();

                    ReportInfo reportInfo = new ReportInfo(new Guid(reportID));
                    reportInfo.Alias = row[ReportInfoTable.Alias].ToString();

                    if (!Convert.IsDBNull(row[ReportInfoTable.Description]))
                    {
                        reportInfo.Description = row[ReportInfoTable.Description].ToString();
                    }

                    if (set.Tables.Contains(ReportParamTable.TableName))
                    {
                        // The filter selects this report's parameter rows, in the form {ReportID
                        // column}='{guid text}'.
                        string selection = string.Format("{0}='{1}'", ReportParamTable.ReportID,
                            reportID);

                        DataRow[] rowsInParamTable = set.Tables[ReportParamTable.TableName].Select(selection);

                        foreach (DataRow currRow in rowsInParamTable)
                        {
                            ReportParam param = new ReportParam(new Guid(reportID));
                            
                            param.Name = currRow[ReportParamTable.Name].ToString();

                            if (!Convert.IsDBNull(currRow[ReportParamTable.Description]))
                            {
                                param.Description = currRow[ReportParamTable.Description].ToString();
                            }

                            reportInfo.ReportParams.Add(param);
                        }
                    }

                    result.Add(reportInfo);
                }
            }

            return result;
        }

        private byte[] GetBody(HttpWebResponse response)
        {
            if (response.ContentLength == 0)
            {
                return null;
            }

            // A negative length means no size was sent, as with chunked replies. The stream is
            // copied whole, and an empty result becomes null, as a zero length does above.
            if (response.ContentLength < 0)
            {
                using (Stream stream = response.GetResponseStream())
                using (MemoryStream buffer = new MemoryStream())
                {
                    stream.CopyTo(buffer);
                    return buffer.Length == 0 ? null : buffer.ToArray();
                }
            }

            byte[] result = new byte[response.ContentLength];

            int readCount = 0;
            int bytes = 1;

            using (Stream stream = response.GetResponseStream())
            {
                // Reads until the buffer is full or Read returns 0 at end of stream; bytes starts
                // at 1 only to enter the loop.
                while ((bytes > 0) && (readCount < response.ContentLength))
                {
                    try
                    {
                        bytes = stream.Read(result, readCount, (int)response.ContentLength - readCount);
                        readCount += bytes;
                    }
                    catch (Exception exception)
                    {
                        throw new IOException("Read body stream error", exception);
                    }
                }

                stream.Flush();
                stream.Close();
            }

            // A stream that ended early leaves readCount short, and this is raised as an exception
            // instead of returning a truncated body.
            if (readCount != response.ContentLength)
            {
                throw new InvalidOperationException("Invalid body length");
            }            

            return result;
        }

        private ReportInfo GetReport(Guid reportID)
        {
            // Linear search of the cached list; it returns null when GetReports has not loaded the
            // list or the ID is absent.
            foreach (var reportInfo in reports)
            {
                if (reportInfo.ReportID == reportID)
                {
                    return reportInfo;
                }
            }

            return null; 
        }

        private void SetParamValues(ReportInfo reportInfo, IDictionary<Guid, string> paramValues)
        {
            if (reportInfo == null || paramValues == null)
            {
                return;
            }

            foreach (ReportParam param in reportInfo.ReportParams)
            {
                // Every value is reset first, so a parameter left empty this time does not keep a
                // value from an earlier request.
                param.Value = null;

                if (paramValues.ContainsKey(param.ParamID))
                {
                    param.Value = paramValues[param.ParamID];
                }
            }
        }

        private IDictionary<string, object> GetParamList(ReportInfo reportInfo)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();

            if (reportInfo == null)
            {
                return result;
            }

            foreach (ReportParam param in reportInfo.ReportParams)
            {
                // Only non-empty values are sent, keyed by parameter name. Two parameters with the
                // same name make Add throw, which GetReportBody catches.
                if (!string.IsNullOrEmpty(param.Value))
                {
                    result.Add(param.Name, param.Value);
                }
            }

            return result;
        }
    }
}
