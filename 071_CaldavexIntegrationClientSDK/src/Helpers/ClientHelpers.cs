/*
 * Client-wide helpers: the assembly version string, small per-thread numbers for tagging log
 * records, choice of the first reachable server address from the configured list, and a text dump
 * of an exception chain for the log. ThreadKeeper keeps process-wide state under a lock on its
 * dictionary, so its methods may be called from any thread. CheckConnections changes the current
 * address held in the UrlHolder it is given.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using Caldavex.Integration.ClientSDK.Configuration;
using Caldavex.Integration.ClientSDK.Infrastructure;

namespace Caldavex.Integration.ClientSDK.Helpers
{
    /// <summary>
    /// Версия клиента (сборки), которую он сообщает процессингу (заголовок ClientSDKVersion) и пишет в журнал.
    /// </summary>
    public static class VersionHelper
    {
        public static string Current
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }
    }

    /// <summary>
    /// Номера потоков, которые работают с клиентом: журнал помечает ими свои записи.
    /// </summary>
    public static class ThreadKeeper
    {
        /// <summary>
        /// Maps ManagedThreadId to a number handed out in registration order from 1; next only
        /// grows, so numbers are never reused.
        /// </summary>
        private static readonly Dictionary<int, int> ids = new Dictionary<int, int>();
        private static int next;

        /// <summary>
        /// Registering a thread that is already known keeps its number. Example: two threads get 1
        /// and 2; if the first is deleted and set again, it gets 3.
        /// </summary>
        public static void Set(Thread thread)
        {
            lock (ids)
            {
                if (!ids.ContainsKey(thread.ManagedThreadId))
                {
                    ids[thread.ManagedThreadId] = ++next;
                }
            }
        }

        public static void Delete(Thread thread)
        {
            lock (ids)
            {
                ids.Remove(thread.ManagedThreadId);
            }
        }

        /// <summary>Номер потока (не отмечен - его ManagedThreadId со знаком "#").</summary>
        public static string GetId(Thread thread)
        {
            lock (ids)
            {
                int id;
                return ids.TryGetValue(thread.ManagedThreadId, out id) ? id.ToString() : "#" + thread.ManagedThreadId;
            }
        }
    }

    /// <summary>
    /// Выбор адреса процессинга: первый из адресов настроек, который отвечает.
    /// </summary>
    internal static class CaldavexUrlHelper
    {
        public static void CheckConnections(RequestSender<XmlRequest32, XmlResponse32> requestSender, string login,
            ProxySettings proxySettings, UrlHolder urlHolder)
        {
            // Addresses are tried in list order, and the first one that answers is selected by its
            // index with GoTo. A WebException without a response, such as a timeout or
            // name-resolution failure, or any other exception moves on to the next address; if
            // none answers, GoTo is never called.
            for (int i = 0; i < urlHolder.GetUrlsCount(); i++)
            {
                string url = urlHolder.Urls[i];
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url.EndsWith("/") ? url + login + "/" : url + "/" + login + "/");
                    request.Method = "GET";
                    request.Timeout = 5000;
                    // A proxy is used only when its URL is set, and credentials are attached only
                    // when a proxy login is set.
                    if (proxySettings != null && !string.IsNullOrEmpty(proxySettings.Url))
                    {
                        request.Proxy = new WebProxy(proxySettings.Url);
                        if (!string.IsNullOrEmpty(proxySettings.Login))
                        {
                            request.Proxy.Credentials = new NetworkCredential(proxySettings.Login, proxySettings.Password);
                        }
                    }
                    // Disposing the response releases the connection without reading the body.
                    using (request.GetResponse())
                    {
                    }
                    urlHolder.GoTo(i);
                    return;
                }
                catch (WebException e)
                {
                    // адрес отвечает (ошибкой HTTP) - процессинг на месте
                    if (e.Response != null)
                    {
                        e.Response.Close();
                        urlHolder.GoTo(i);
                        return;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

namespace Caldavex.Integration.ClientSDK.Helpers
{
    /// <summary>
    /// Ошибка текстом для журнала: причина, тип, сообщение, у WebException - статус и код ответа, вложенные ошибки, стек.
    /// </summary>
    public static class ExceptionInfoExtensions
    {
        public static string ToInfo(this Exception exception)
        {
            return ToInfo(exception, null);
        }

        /// <summary>То же с причиной (reason) первой строкой, если она задана.</summary>
        public static string ToInfo(this Exception exception, string reason)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(reason))
            {
                sb.Append(reason).AppendLine();
            }
            // Walks the InnerException chain from outermost to innermost, writing one line per
            // exception. A WebException adds its Status and, when the response is HTTP, the
            // numeric code and description, e.g. "Status: ProtocolError, HTTP 404 Not Found".
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                sb.Append(e.GetType().FullName).Append(": ").Append(e.Message).AppendLine();
                WebException web = e as WebException;
                if (web != null)
                {
                    sb.Append("Status: ").Append(web.Status);
                    HttpWebResponse response = web.Response as HttpWebResponse;
                    if (response != null)
                    {
                        sb.Append(", HTTP ").Append((int)response.StatusCode).Append(' ').Append(response.StatusDescription);
                    }
                    sb.AppendLine();
                }
            }
            // Only the outermost exception's stack trace is appended. With a null exception the
            // result is just the reason line, or empty.
            sb.Append(exception == null ? string.Empty : exception.StackTrace);
            return sb.ToString();
        }
    }
}
