/*
 * Moves saved request files, called cheques, between folders. SaveCheque writes them to a
 * per-login temp folder. QueueCheque moves them into a per-login folder under the queue path.
 * RemoveCheque deletes a file that was sent, or moves a rejected one to the fail folder. Every
 * path comes from the OfflineConfiguration of the shared ClientConfiguration, and target
 * directories are created when needed.
 */
namespace Caldavex.Integration.ClientSDK.OfflineMode
{
    using Caldavex.Integration.ClientSDK.Logger;
    using System;
    using System.IO;
    using System.Xml;
    using Configuration;
    using Infrastructure;

    internal class ChequeManager
    {
        private readonly ClientConfiguration config;
        private Caldavex.Integration.ClientSDK.Logger.Logger logger;

        public ChequeManager(Caldavex.Integration.ClientSDK.Logger.Logger logger, ClientConfiguration config)
        {
            this.logger = logger;
            this.config = config;
        }

        public void SaveCheque(string login, XmlDocument xmlCheque, string fileName)
        {
            var tempTimePath = Path.Combine(config.OfflineConfiguration.ChequePathTemp, login);
            Directory.CreateDirectory(tempTimePath);
            // Saving overwrites any existing file with the same name.
            xmlCheque.Save(Path.Combine(tempTimePath, fileName));
        }

        //помещаем чек в очередь
        public void QueueCheque(string filePath, string login)
        {
            var filename = Path.GetFileName(filePath);

            // Path.GetFileName returns null only for a null path, so a null argument does nothing.
            if (!(filename is null))
            {
                string pathToWrite = Path.Combine(this.GetPathVerifyDirectoryExists(), login);

                Directory.CreateDirectory(pathToWrite);

                var destinationFilePathOffline = Path.Combine(pathToWrite, filename);

                // File.Move throws when the target exists, so an older copy of the same cheque is
                // deleted first and the newer one wins.
                if (File.Exists(destinationFilePathOffline))
                {
                    File.Delete(destinationFilePathOffline);
                }

                File.Move(filePath, destinationFilePathOffline);
            }
        }

        //обработка чеков
        //1. Если чек отправлен успешно, то удаляем.
        //2. Если чек отвергнут, то перемещаем чек в отдельную папку.
        public void RemoveCheque(string filePath, State state)
        {
            var filename = Path.GetFileName(filePath);
            if (!(filename is null))
            {
                switch (state)
                {
                    case State.Success:
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                        break;
                    case State.Failed:
                        // Rejected files all go directly into FailChequePath, without the login
                        // subfolder that the queue uses.
                        var pathWriteRequest = this.config.OfflineConfiguration.FailChequePath;
                        Directory.CreateDirectory(pathWriteRequest);

                        var destinationFilePathOffline = Path.Combine(pathWriteRequest, filename);

                        if (File.Exists(destinationFilePathOffline))
                        {
                            File.Delete(destinationFilePathOffline);
                        }

                        File.Move(filePath, destinationFilePathOffline);
                        this.logger.LogEvent(EventSource.OfflineModeCommon, EventType.Error, "При попытке отправки запроса произошла ошибка, файл перемещен в папку " + pathWriteRequest, string.Empty);
                        break;
                }
            }
        }

        public string GetPathVerifyDirectoryExists()
        {
            // ChequePath is used as a composite format string with DateTime.Now as argument {0}.
            // For example, a value containing {0:yyyy-MM-dd} gives a new queue folder each day.
            string pathVerifyDirectory = string.Format(this.config.OfflineConfiguration.ChequePath, DateTime.Now);
            Directory.CreateDirectory(pathVerifyDirectory);
            return pathVerifyDirectory;
        }

        //Получить путь для offline чека
        public string GetOfflinePath()
        {
            // Unlike GetPathVerifyDirectoryExists, this returns the setting unformatted and does
            // not create the folder.
            string chequePath = this.config.OfflineConfiguration.ChequePath;
            return chequePath;
        }
    }
}
