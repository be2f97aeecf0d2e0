/*
 * Turns plugin requests into response bytes in three ways: building a FastReport report into HTML,
 * listing the configured reports and their parameters as XML, and checking a login against stored
 * passwords. One shared instance owns a COM report object and a temporary folder under the
 * application base directory. Perform serializes use of the report object with a static lock and
 * removes its temporary file after each call. Release and Dispose delete the folder and clear the
 * shared instance, so the next GetInstance builds a fresh one with a new folder.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewer {
    using System;
    using QuaneRen.Globals;
    using System.Collections.Specialized;
    using Settings;
    using System.IO;
    using FastReport;
    using System.Text;
    using WGFRViewerSupport;

    /// <summary>
    /// Класс для обработки запросов к плагину.
    /// </summary>
    internal class RequestProcessor : IDisposable {
        /// <summary>
        /// Путь к папке, в которой будут создаваться временные файлы
        /// </summary>
        private readonly string tempDirName;

        /// <summary>
        /// Синглетон.
        /// </summary>
        private static RequestProcessor instance = null;

        /// <summary>
        /// Флаг, указывающий, уничтожены ли ресурсы объекта.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Объект созданный через COM
        /// </summary>
        private TfrxReport report;

        /// <summary>
        /// Идентификатор плагина
        /// </summary>
        private string pluginID;

        /// <summary>
        /// Конструктор класса <see cref="RequestProcessor"/>.
        /// </summary>
        /// <param name="pluginID">
        /// Идентификатор плагина.
        /// </param>
        private RequestProcessor(string pluginID) {
            this.pluginID = pluginID;

            // A single COM report object is reused for every request, which is why Perform loads
            // each report under processLock.
            report = new TfrxReportClass();

            String folderName = AppDomain.CurrentDomain.BaseDirectory;
            // The trailing backslash is added only when it is missing, so both "C:\app" and
            // "C:\app\" give "C:\app\FRViewerTempFiles".
            if(!folderName.EndsWith(@"\")) {
                folderName += @"\";
            }
            tempDirName = folderName + @"FRViewerTempFiles";
            if(!Directory.Exists(tempDirName)) {
                Directory.CreateDirectory(tempDirName);
            }
            this.isDisposed = false;
        }

        /// <summary>
        /// Объект блокировки.
        /// </summary>
        private static object processLock = new object();

        /// <summary>
        /// Получение экземпляра синглетона класса <see cref="RequestProcessor"/>.
        /// </summary>
        /// <param name="pluginID">
        /// Идентификатор плагина.
        /// </param>
        /// <returns>Экземпляр класса <see cref="RequestProcessor"/>.</returns>
        public static RequestProcessor GetInstance(string pluginID){
            // The pluginID from the first successful call is kept. Later calls get the existing
            // instance, whatever ID they pass.
            if (instance == null)
                System.Threading.Interlocked.CompareExchange
                    <RequestProcessor>(ref instance, new RequestProcessor(pluginID), null);
            return instance;
        }

        /// <summary>
        /// Освободить ресурсы объекта.
        /// </summary>
        public static void Release() {
            if (instance != null) {
                // Dispose also sets the instance field to null, so after this call GetInstance
                // creates a new processor.
                instance.Dispose();
            }
        }

        /// <summary>
        /// Позволяет определить, были ли освобождены ресурсы.
        /// Свойство <see cref="IsDisposed"/> устанавливается 
        /// при вызове метода <see cref="Dispose"/>, чтобы 
        /// предотвратить повторное выполнение метода.
        /// </summary>
        public bool IsDisposed {
            get { return this.isDisposed; }
        }  

        /// <summary>
        /// Выполнение запроса.
        /// </summary>
        /// <returns>
        /// Результат выполнения запроса.
        /// </returns>
        public byte[] Perform(string reportFileName, NameValueCollection reportParams){
            if (this.IsDisposed) {
                throw new ObjectDisposedException("RequestProcessor");
            }
            // These checks run before the try block, so their exceptions reach the caller
            // unwrapped rather than as an internal plugin error.
            if(String.IsNullOrEmpty(reportFileName)) {
                throw new WebGatePluginException(CultureStrings.ReportFileNameIsNotSpecified, pluginID); 
            }

            if(!File.Exists(reportFileName)) {
                throw new WebGateServiceUnavailableException(
                    String.Format(CultureStrings.ReportFileNotFound, reportFileName)
                    );
            }

            byte[] result = null;
            // имя временного выходного файла формируется через случайный GUID
            string tempFileName = String.Format("{0}\\{1}.html", tempDirName, Guid.NewGuid());

            try
            {
                // Loading, setting variables, preparing and exporting all act on the one shared
                // report object, so they must run as one locked unit. Otherwise a second request
                // could load another report between these steps.
                lock (processLock) {
                    report.LoadReportFromFile(reportFileName);
                    if (reportParams != null) {
                        // Every request parameter becomes a report variable, including the quoted
                        // connection string that Execute adds. A key sent twice arrives as one
                        // comma-joined value.
                        foreach (string key in reportParams.AllKeys) {
                            report.SetVariable(key, reportParams[key]);
                        }
                    }
                    report.PrepareReport(true);
                    report.ExportToHTML(
                        tempFileName,
                        true,
                        false,
                        false,
                        false,
                        true,
                        false
                        );

                }
                // The file is read after the lock is released. Its GUID name keeps concurrent
                // requests from sharing a file.
                result = File.ReadAllBytes(tempFileName);
            } catch(Exception e) {
                Log.Write(e, Log.MessageType.Error);
                // Any failure is logged and rethrown as an internal plugin error with the original
                // as the inner exception. This includes a missing or unreadable export file.
                throw new WebGatePluginException(CultureStrings.PluginInternalError, e, pluginID);
            } finally {
                // File.Delete does not throw when the file is absent, so cleanup also runs when
                // the export never produced the file.
                File.Delete(tempFileName);
            }
            return result;
        }


        /// <summary>
        /// Выполнение запроса к плагину.
        /// </summary>
        /// <param name="settingsManager">
        /// Провайдер настроек плагина.
        /// </param>
        /// <returns>
        /// XML-документ со списком отчетов.
        /// </returns>
        public byte[] GetSettingsXMLDocument(SettingsManager settingsManager) {
            if (this.IsDisposed) {
                throw new ObjectDisposedException("RequestProcessor");
            }
            if (settingsManager == null) {
                throw new ArgumentNullException("settingsManager");
            }

            System.Collections.Generic.List<WGFRViewerSupport.Entities.ReportParam> reportParams = new System.Collections.Generic.List<WGFRViewerSupport.Entities.ReportParam>();
            XMLPluginDocument doc = new XMLPluginDocument();
            doc.Open(PluginConst.RootSection);
            // Report rows are written first while each report's parameters are collected. The
            // parameter rows follow afterwards, each linked back to its report by ReportID.
            foreach (WGFRViewerSupport.Entities.ReportInfo reportInfo in settingsManager.Reports) {
                doc.OpenSection(ReportInfoTable.TableName);
                doc.Write(ReportInfoTable.ReportID, reportInfo.ReportID.ToString());
                doc.Write(ReportInfoTable.Alias, reportInfo.Alias);
                doc.Write(ReportInfoTable.Description, reportInfo.Description);
                doc.CloseSection();
                reportParams.AddRange(reportInfo.ReportParams);
            }
            foreach (WGFRViewerSupport.Entities.ReportParam reportParam in reportParams) {
                doc.OpenSection(ReportParamTable.TableName);
                doc.Write(ReportParamTable.ReportID, reportParam.ReportID.ToString());
                doc.Write(ReportParamTable.Name, reportParam.Name);
                doc.Write(ReportParamTable.Description, reportParam.Description);
                doc.CloseSection();
            }
            doc.Close();
            // The finished XML text is returned as UTF-8 bytes.
            return Encoding.UTF8.GetBytes(doc.XMLDocument);
        }

		/// <summary>
		/// Выполнение запроса к плагину.
		/// </summary>
		/// <param name="settingsManager">
        /// Провайдер настроек плагина.
        /// </param>
        /// <param name="userName">
        /// Имя пользователя.
        /// </param>
        /// <param name="password">
        /// Пароль.
        /// </param>
        /// <returns>
        /// 1 в случае, если пользователь авторизован, в противном случае 0.
        /// </returns>
		public byte[] GetAuthorizationResult(SettingsManager settingsManager, string userName, string password) {
			if (this.IsDisposed) {
                throw new ObjectDisposedException("RequestProcessor");
            }
            if (settingsManager == null) {
                throw new ArgumentNullException("settingsManager");
            }

            int result = 0;
			
			// A missing password yields "0" at once, without looking up the user.
			if (password == null) {
				return Encoding.UTF8.GetBytes(result.ToString());
			}
    
			string defaultPassword = settingsManager.GetUserPassword(userName);

			if (defaultPassword != null) {
				// The answer is the text "1" only when the password exactly matches the stored
				// one, case included. A null stored password gives "0", and so do stored "abc" and
				// sent "ABC".
				result = defaultPassword == password ? 1 : 0;
			}

            return Encoding.UTF8.GetBytes(result.ToString());
		}

        /// <summary>
        /// Перегрузка, используемая для высвобождения управляемых и неуправляемых ресурсов.
        /// </summary>
        public void Dispose() {
            // Removes the folder with everything in it, then clears the shared instance so a later
            // GetInstance recreates both the object and the folder.
            if(Directory.Exists(tempDirName)) {
                Directory.Delete(tempDirName, true);
            }
            instance = null;
            this.isDisposed = true;
        }
    }
}
