/*
 * Runs a small HTTP server. Start opens an HttpListener and a background thread that accepts
 * requests and hands each one to the thread pool. ProcessContext maps the URL path to a file
 * through the alias table or the root directory, sends plain files as they are, and runs .aspx
 * pages in an ASP.NET application domain that GetHost creates once per virtual directory. The
 * locker guards starting, stopping and the host table. Stop closes the listener, unloads every
 * application domain and waits a short time for the accept thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.MPASPHostingServer
{
    /// <summary>
    /// Веб-сервер: слушает порт (HttpListener), первый сегмент пути запроса ищет в таблице алиасов
    /// (ключ <see cref="AppConst.Slash"/> - стартовая страница корня), отдает файлы, страницы .aspx
    /// выполняет через System.Web.Hosting (одно приложение ASP.NET на каталог алиаса), иначе 404.
    /// </summary>
    public class ServerProvider
    {
        #region Поля

        /// <summary>
        /// Время ожидания выполнения страницы ASP.NET
        /// </summary>
        private const int PageTimeout = 120000;

        /// <summary>
        /// Guards isRunning changes, the listener field and the hosts table across Start, Stop and
        /// GetHost; request threads read aliases, indexes and rootDir without it.
        /// </summary>
        private readonly object locker = new object();
        private HttpListener listener;
        private Thread listenThread;
        /// <summary>
        /// This field is volatile because the accept loop reads it without the lock; Stop clears it
        /// before stopping the listener, so the loop treats the resulting exception as a shutdown
        /// and does not log it.
        /// </summary>
        private volatile bool isRunning;
        /// <summary>
        /// Алиас (или "/") - путь к стартовому файлу (каталог, если файл не задан)
        /// </summary>
        private Hashtable aliases = new Hashtable();
        private string[] indexes = new string[0];
        private string rootDir = string.Empty;
        /// <summary>
        /// Приложения ASP.NET по виртуальным каталогам
        /// </summary>
        private readonly Dictionary<string, AspApplicationHost> hosts =
            new Dictionary<string, AspApplicationHost>(StringComparer.OrdinalIgnoreCase);

        #endregion Поля

        #region Методы

        /// <summary>
        /// Запуск сервера по HTTP
        /// </summary>
        /// <param name="port">Порт HTTP</param>
        /// <param name="aliases">Алиас - путь к стартовому файлу; "/" - стартовая страница корня</param>
        /// <param name="indexes">Имена индексных страниц каталога</param>
        /// <param name="rootDir">Корневой каталог сервера</param>
        public void Start(int port, Hashtable aliases, string[] indexes, string rootDir)
        {
            Start(port, aliases, indexes, rootDir, null);
        }

        /// <summary>
        /// Запуск сервера по HTTP и HTTPS
        /// </summary>
        /// <param name="certificateFile">Сертификат с закрытым ключом (PKCS#12)</param>
        /// <param name="keyPassword">Пароль закрытого ключа</param>
        /// <param name="sslPort">Порт HTTPS</param>
        public void StartWithSSL(int port, Hashtable aliases, string[] indexes, string rootDir,
            string certificateFile, string keyPassword, int sslPort)
        {
            // The certificate is installed before the listener starts, so a missing file or
            // private key throws before any port is opened.
            InstallCertificate(certificateFile, keyPassword, sslPort);
            Start(port, aliases, indexes, rootDir, "https://*:" + sslPort + "/");
        }

        /// <summary>
        /// Остановка сервера: закрывает порты и выгружает приложения ASP.NET
        /// </summary>
        public void Stop()
        {
            lock (locker)
            {
                // Stop on a server that is not running returns at once, so it can be called more
                // than once.
                if (!isRunning)
                {
                    return;
                }
                isRunning = false;
                try
                {
                    listener.Stop();
                    listener.Close();
                }
                finally
                {
                    listener = null;
                    // Each ASP.NET domain is unloaded even if closing the listener threw; an
                    // unload failure is logged as a warning and the remaining domains are still
                    // unloaded.
                    foreach (AspApplicationHost host in hosts.Values)
                    {
                        try
                        {
                            AppDomain.Unload(host.Domain);
                        }
                        catch (Exception e)
                        {
                            Log.Write(e, Log.MessageType.Warning, this);
                        }
                    }
                    hosts.Clear();
                }
            }
            // The join runs outside the lock and is skipped when Stop runs on the accept thread
            // itself, which would otherwise wait on itself; the wait is capped at 5 seconds.
            if (listenThread != null && listenThread != Thread.CurrentThread)
            {
                listenThread.Join(5000);
            }
            listenThread = null;
        }

        private void Start(int port, Hashtable aliases, string[] indexes, string rootDir, string sslPrefix)
        {
            lock (locker)
            {
                // A second Start without a Stop in between throws rather than opening another
                // listener.
                if (isRunning)
                {
                    throw new InvalidOperationException("Сервер уже запущен.");
                }
                // Null arguments become empty defaults; the caller's Hashtable is kept by
                // reference, not copied.
                this.aliases = aliases ?? new Hashtable();
                this.indexes = indexes ?? new string[0];
                this.rootDir = rootDir ?? string.Empty;

                HttpListener newListener = new HttpListener();
                newListener.Prefixes.Add("http://*:" + port + "/");
                if (sslPrefix != null)
                {
                    newListener.Prefixes.Add(sslPrefix);
                }
                // The listener and isRunning are set only after Start succeeds, so a failure to
                // bind leaves the server stopped.
                newListener.Start();
                listener = newListener;
                isRunning = true;

                listenThread = new Thread(Listen);
                listenThread.IsBackground = true;
                listenThread.Name = "MPASPServer:" + port;
                // The listener is passed as the thread argument, so the loop keeps its own
                // reference after Stop sets the field to null.
                listenThread.Start(newListener);
            }
        }

        /// <summary>
        /// Прием запросов; каждый запрос обрабатывается в пуле потоков
        /// </summary>
        private void Listen(object state)
        {
            HttpListener current = (HttpListener)state;
            while (isRunning && current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception e)
                {
                    // Остановка слушателя прерывает ожидание запроса
                    if (isRunning)
                    {
                        Log.Write(e, Log.MessageType.Warning, this);
                    }
                    // After any accept failure the loop checks its condition again, so a stopped
                    // listener ends the loop and any other error just tries again.
                    continue;
                }
                // Each request runs on a pool thread, so several pages and files can be served at
                // once.
                ThreadPool.QueueUserWorkItem(ProcessContext, context);
            }
        }

        private void ProcessContext(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            HttpListenerResponse response = context.Response;
            try
            {
                // The path is unescaped before mapping, e.g. /docs/my%20file.txt becomes /docs/my
                // file.txt; the query string is passed on separately.
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                string virtualDir;
                string physicalDir;
                string fileName;
                if (!MapRequest(path, out virtualDir, out physicalDir, out fileName))
                {
                    SendText(response, 404, "404 Not Found: " + path);
                    return;
                }

                // Only the .aspx extension, compared without regard to case, goes to ASP.NET, e.g.
                // Default.ASPX runs as a page; any other file is sent as its bytes.
                if (string.Equals(Path.GetExtension(fileName), ".aspx", StringComparison.OrdinalIgnoreCase))
                {
                    RunPage(response, virtualDir, physicalDir, fileName, context.Request.Url.Query);
                }
                else
                {
                    SendFile(response, fileName);
                }
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                try
                {
                    // Writing the 500 reply can itself fail, e.g. when headers were already sent
                    // or the client has left; that second error is ignored.
                    SendText(response, 500, "500 Internal Server Error");
                }
                catch (Exception)
                {
                    // Клиент уже отключился
                }
            }
            finally
            {
                try
                {
                    // Close always runs, so the connection is released even after an error; a
                    // failure of Close itself is ignored.
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Сопоставление пути запроса файлу: первый сегмент - алиас, "/" - стартовая страница
        /// корня, иначе файл корневого каталога. Каталог заменяется первой найденной индексной
        /// страницей.
        /// </summary>
        /// <returns>false, если файла нет</returns>
        private bool MapRequest(string path, out string virtualDir, out string physicalDir, out string fileName)
        {
            virtualDir = AppConst.Slash;
            physicalDir = null;
            fileName = null;

            // Splits the path at its first slash: for /shop/cart/index.aspx, first is shop and
            // rest is cart/index.aspx; for /shop, rest is empty.
            string trimmed = path.TrimStart('/');
            int slash = trimmed.IndexOf('/');
            string first = slash < 0 ? trimmed : trimmed.Substring(0, slash);
            string rest = slash < 0 ? string.Empty : trimmed.Substring(slash + 1);

            string aliasName = trimmed.Length == 0 ? null : FindAlias(first);
            // The bare root maps to the file stored under the AppConst.Slash key, with rootDir as
            // its application directory; without that key the root gives 404.
            if (trimmed.Length == 0)
            {
                if (!aliases.ContainsKey(AppConst.Slash))
                {
                    return false;
                }
                physicalDir = rootDir;
                fileName = (string)aliases[AppConst.Slash];
            }
            else if (aliasName != null)
            {
                string target = (string)aliases[aliasName];
                virtualDir = AppConst.Slash + aliasName;
                // A target ending in the separator is a directory and is its own application
                // directory; otherwise the target is a start file and its folder is used, e.g.
                // C:\shop\start.aspx gives C:\shop.
                physicalDir = target.EndsWith(AppConst.DirSeparator) ? target : Path.GetDirectoryName(target);
                // A request for just the alias serves the target itself; a longer path is resolved
                // inside the alias directory.
                fileName = rest.Length == 0 ? target : Path.Combine(physicalDir, ToLocalPath(rest));
            }
            else if (rootDir.Length > 0)
            {
                // A first segment that matches no alias is looked up under rootDir, e.g.
                // /img/a.png becomes rootDir\img\a.png in the root virtual directory.
                physicalDir = rootDir;
                fileName = Path.Combine(rootDir, ToLocalPath(trimmed));
            }
            else
            {
                return false;
            }

            if (string.IsNullOrEmpty(physicalDir))
            {
                return false;
            }
            // Both paths are made absolute so that .. segments are resolved before the containment
            // check, and physicalDir gets a trailing separator so that C:\site\ does not match
            // C:\site2.
            physicalDir = Path.GetFullPath(physicalDir);
            if (!physicalDir.EndsWith(AppConst.DirSeparator))
            {
                physicalDir += AppConst.DirSeparator;
            }
            fileName = Path.GetFullPath(fileName);

            // Запрос не выходит за пределы каталога приложения
            if (!(fileName + AppConst.DirSeparator).StartsWith(physicalDir, StringComparison.Ordinal))
            {
                // This rejects, e.g., C:\site\..\x, which resolves to C:\x; the directory itself
                // passes because C:\site plus a separator starts with C:\site\.
                return false;
            }

            // A directory request is answered with the first index page that exists in it; if
            // there is none the result is 404, and no directory listing is produced.
            if (Directory.Exists(fileName))
            {
                string index = FindIndex(fileName);
                if (index == null)
                {
                    return false;
                }
                fileName = index;
            }
            // Existence is checked last, so a path that maps to a missing file also gives false
            // and so 404.
            return File.Exists(fileName);
        }

        /// <summary>
        /// Имя алиаса как в таблице (без учета регистра)
        /// </summary>
        private string FindAlias(string name)
        {
            foreach (string key in aliases.Keys)
            {
                // The root key is skipped so that a path segment equal to it cannot select the
                // root entry; the key is returned in its own spelling because aliases[aliasName]
                // looks it up by the table's exact key.
                if (key != AppConst.Slash && string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return key;
                }
            }
            return null;
        }

        private string FindIndex(string directory)
        {
            foreach (string index in indexes)
            {
                if (string.IsNullOrEmpty(index))
                {
                    continue;
                }
                // Index names are trimmed and tried in the configured order; empty entries are
                // skipped.
                string candidate = Path.Combine(directory, index.Trim());
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        private static string ToLocalPath(string urlPath)
        {
            return urlPath.Replace('/', Path.DirectorySeparatorChar);
        }

        private static void SendFile(HttpListenerResponse response, string fileName)
        {
            // The whole file is read into memory before it is sent, and MimeMapping picks the
            // content type from the extension.
            byte[] content = File.ReadAllBytes(fileName);
            response.StatusCode = 200;
            response.ContentType = MimeMapping.GetMimeMapping(fileName);
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
        }

        private static void SendText(HttpListenerResponse response, int status, string text)
        {
            byte[] content = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
        }

        /// <summary>
        /// Выполнение страницы .aspx приложением ASP.NET каталога
        /// </summary>
        private void RunPage(HttpListenerResponse response, string virtualDir, string physicalDir,
            string fileName, string query)
        {
            AspApplicationHost host = GetHost(virtualDir, physicalDir);
            // The page path is fileName relative to the application directory with forward
            // slashes, e.g. C:\shop\cart\list.aspx under C:\shop\ gives cart/list.aspx.
            string page = fileName.Substring(physicalDir.Length).Replace(Path.DirectorySeparatorChar, '/');
            // Url.Query includes the leading ?, which ProcessRequest expects without; an empty
            // query stays empty.
            if (query.StartsWith("?"))
            {
                query = query.Substring(1);
            }

            int status;
            string contentType;
            string output = host.ProcessRequest(page, query, PageTimeout, out status, out contentType);

            // The page output is buffered as text and re-encoded as UTF-8, and the content type
            // falls back to HTML when the page set none.
            byte[] content = Encoding.UTF8.GetBytes(output);
            response.StatusCode = status;
            response.ContentType = string.IsNullOrEmpty(contentType) ? "text/html; charset=utf-8" : contentType;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
        }

        /// <summary>
        /// Приложение ASP.NET виртуального каталога; создается при первом запросе страницы.
        /// Домен приложения загружает тип хоста из каталога bin приложения, поэтому сборка
        /// сервера копируется туда.
        /// </summary>
        private AspApplicationHost GetHost(string virtualDir, string physicalDir)
        {
            lock (locker)
            {
                AspApplicationHost host;
                // Hosts are created under the lock, so two first requests to the same directory
                // share one application domain instead of making two.
                if (hosts.TryGetValue(virtualDir, out host))
                {
                    return host;
                }

                string source = typeof(AspApplicationHost).Assembly.Location;
                string bin = Path.Combine(physicalDir, "bin");
                string target = Path.Combine(bin, Path.GetFileName(source));
                // The server assembly is copied when it is missing, has a different length or is
                // older than the running one, so an updated server replaces an out-of-date copy in
                // bin.
                if (!File.Exists(target) || new FileInfo(target).Length != new FileInfo(source).Length
                    || File.GetLastWriteTimeUtc(target) < File.GetLastWriteTimeUtc(source))
                {
                    Directory.CreateDirectory(bin);
                    File.Copy(source, target, true);
                }

                // CreateApplicationHost starts a new application domain for the directory and
                // returns a proxy to the host made inside it; the proxy is kept in hosts until
                // Stop.
                host = (AspApplicationHost)ApplicationHost.CreateApplicationHost(
                    typeof(AspApplicationHost), virtualDir, physicalDir);
                hosts.Add(virtualDir, host);
                return host;
            }
        }

        /// <summary>
        /// Регистрирует сертификат для HTTPS-порта так, как его ищет HttpListener Mono (и утилита
        /// httpcfg): &lt;порт&gt;.cer и &lt;порт&gt;.pvk в ~/.mono/httplistener.
        /// </summary>
        private static void InstallCertificate(string certificateFile, string keyPassword, int sslPort)
        {
            if (string.IsNullOrEmpty(certificateFile) || !File.Exists(certificateFile))
            {
                throw new FileNotFoundException("Не найден файл сертификата.", certificateFile);
            }
            // Exportable is required so the private key parameters can be exported below.
            X509Certificate2 certificate = new X509Certificate2(certificateFile, keyPassword,
                X509KeyStorageFlags.Exportable);
            if (!certificate.HasPrivateKey)
            {
                throw new InvalidOperationException("Сертификат не содержит закрытого ключа: " + certificateFile);
            }

            RSACryptoServiceProvider key = new RSACryptoServiceProvider();
            // The key is copied into an RSACryptoServiceProvider to get its CSP blob, which the
            // .pvk file stores; a key that is not RSA makes the cast throw.
            key.ImportParameters(((RSA)certificate.PrivateKey).ExportParameters(true));
            byte[] blob = key.ExportCspBlob(true);

            string dir = Path.Combine(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono"), "httplistener");
            Directory.CreateDirectory(dir);
            // Both files are named after the HTTPS port, e.g. 8443 gives 8443.cer and 8443.pvk;
            // the .cer holds only the public certificate.
            File.WriteAllBytes(Path.Combine(dir, sslPort + ".cer"), certificate.Export(X509ContentType.Cert));
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(dir, sslPort + ".pvk"))))
            {
                // Заголовок PVK: сигнатура, резерв, тип ключа (обмен), не зашифрован, без соли, длина
                writer.Write(0xb0b5f11eu);
                writer.Write(0u);
                writer.Write(1u);
                writer.Write(0u);
                writer.Write(0u);
                writer.Write((uint)blob.Length);
                writer.Write(blob);
            }
        }

        #endregion Методы
    }

    /// <summary>
    /// Хост приложения ASP.NET в его домене (создается <see cref="ApplicationHost.CreateApplicationHost"/>)
    /// </summary>
    public sealed class AspApplicationHost : MarshalByRefObject
    {
        /// <summary>
        /// Выполняет страницу приложения
        /// </summary>
        /// <param name="page">Путь страницы относительно каталога приложения</param>
        /// <param name="query">Строка запроса без '?'</param>
        /// <param name="timeout">Время ожидания, мс</param>
        /// <param name="status">Код ответа</param>
        /// <param name="contentType">Тип содержимого ответа</param>
        /// <returns>Текст ответа</returns>
        public string ProcessRequest(string page, string query, int timeout, out int status, out string contentType)
        {
            // The writer collects the whole page output in memory so the caller can send it in one
            // piece.
            StringWriter writer = new StringWriter();
            PageWorkerRequest request = new PageWorkerRequest(page, query, writer);
            // HttpRuntime.ProcessRequest can finish the page on another thread, so completion is
            // awaited through Ended rather than assumed on return.
            HttpRuntime.ProcessRequest(request);
            if (!request.Ended.WaitOne(timeout, false))
            {
                // The caller turns this exception into a 500 reply.
                throw new TimeoutException("Страница не выполнена за отведенное время: " + page);
            }
            writer.Flush();
            // Status and content type are read only after Ended is set, so they hold what the page
            // sent.
            status = request.Status;
            contentType = request.ContentType;
            return writer.ToString();
        }

        /// <summary>
        /// Домен приложения: сервер выгружает его сам и дожидается выгрузки (HttpRuntime.UnloadAppDomain
        /// выгружает домен позже, в пуле потоков, и под Mono обрывает при этом соединение удаленного управления)
        /// </summary>
        public AppDomain Domain
        {
            // Read through the proxy, this gives the ASP.NET application's own domain, which Stop
            // passes to AppDomain.Unload.
            get { return AppDomain.CurrentDomain; }
        }

        /// <summary>
        /// Returning null gives the remoting object an unlimited lease, so the proxy kept in hosts
        /// does not expire between requests.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // Хост живет, пока сервер его не выгрузит
            return null;
        }

        /// <summary>
        /// Запрос страницы, запоминающий код ответа, тип содержимого и завершение
        /// </summary>
        private sealed class PageWorkerRequest : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Ended = new ManualResetEvent(false);
            public int Status = 200;
            public string ContentType;

            public PageWorkerRequest(string page, string query, TextWriter output)
                : base(page, query, output)
            {
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
                base.SendStatus(statusCode, statusDescription);
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                // HeaderContentType is the HttpWorkerRequest index for Content-Type; other headers
                // pass through without being recorded.
                if (index == HeaderContentType)
                {
                    ContentType = value;
                }
                base.SendKnownResponseHeader(index, value);
            }

            public override void EndOfRequest()
            {
                // The base class runs first and Ended is set after it, so the waiting thread sees
                // the finished output.
                base.EndOfRequest();
                Ended.Set();
            }
        }
    }
}
