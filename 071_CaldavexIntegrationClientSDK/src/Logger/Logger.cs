/*
 * Wraps log4net in one shared static instance. GetLogger builds that instance from a config file
 * path, from an XmlDocument or from built-in defaults, or reuses the one that exists. LogEvent
 * then writes each event to a file chosen for that call. Both GetLogger overloads overwrite the
 * static LogEnabled and LogPath, which every caller shares. LogEvent needs an appender named
 * FileAppender in the default repository, added either by the defaults or by the supplied
 * configuration.
 */
namespace Caldavex.Integration.ClientSDK.Logger
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;
    using Helpers;
    using log4net;
    using log4net.Appender;
    using log4net.Config;
    using log4net.Core;
    using log4net.Layout;
    using log4net.Repository.Hierarchy;
    using System.Xml;

    internal class Logger
    {
        private const string FileAppenderName = "FileAppender";

        private const string RootXmlElementName = "CaldavexDeviceApiClientSettings";

        private const string LoggerXmlElementName = "log4net";

        private static Logger logger;

        private static readonly object LogSyncRoot = new object();

        private Logger(string configFilePath)
        {
            // ConfigureAndWatch keeps watching the file, so edits to it are applied again while
            // the process runs.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(configFilePath));
            this.Log = LogManager.GetLogger(typeof(DeviceApiClient));
        }

        private Logger()
        {
            this.Log = SetDefaultConfig();
        }

        private Logger(XmlDocument xmlConfig)
        {
            // The document is saved to a memory stream and rewound to position 0, because
            // Configure reads from the stream's current position.
            var stream = new MemoryStream();
            xmlConfig.Save(stream);
            stream.Flush();
            stream.Position = 0;

            this.Log = LogManager.GetLogger(typeof(DeviceApiClient));
            log4net.Config.XmlConfigurator.Configure(this.Log.Logger.Repository, stream);
        }

        public static bool LogEnabled { get; private set; }

        public static string LogPath { get; private set; }

        private ILog Log { get; set; }

        public static Logger GetLogger(string configFilePath, bool loggingEnabled, string loggingPath)
        {
            // These are set first, so the warning logged below already follows the new flag and
            // path.
            LogEnabled = loggingEnabled;
            LogPath = loggingPath;

            if (string.IsNullOrEmpty(configFilePath))
            {
                // With no file, the default instance is built only once, and later calls with an
                // empty path keep whatever instance exists.
                if (logger == null)
                {
                    logger = new Logger();
                    logger.LogEvent(EventSource.ClientConfiguration, EventType.Warning, "Инициализация логера", "Файл конфигурации не найден. Приняты параметры по умолчанию.");
                }
            }
            else
            {
                var config = new XmlDocument();
                config.Load(configFilePath);

                // If the document has the log4net section, this clears the cached instance so that
                // the return below builds a new one from the file. If it does not, the existing
                // instance is kept and the file's settings are not applied.
                InitializeDefaultLogger(config);
            }

            return logger ?? (logger = new Logger(configFilePath));
        }

        public static Logger GetLogger(XmlDocument xmlConfig, bool loggingEnabled, string loggingPath)
        {
            LogEnabled = loggingEnabled;
            LogPath = loggingPath;

            InitializeDefaultLogger(xmlConfig);

            return logger ?? (logger = new Logger(xmlConfig));
        }

        public void LogEvent(string source, EventType type, string description, string text)
        {
            if (!LogEnabled)
            {
                return;
            }

            // The entry holds the ThreadKeeper id of the calling thread, then the description,
            // then the text, each on its own line.
            var message = new StringBuilder();
            message.Append(ThreadKeeper.GetId(Thread.CurrentThread)).AppendLine()
                .AppendLine(description)
                .AppendLine(text);

            var folder = DateTime.Now.ToString("yyyy-MM-dd");

            // For example, source Common and type Warning go to LogPath/<current
            // yyyy-MM-dd>/Common_Warning.log.
            string filePath = string.Format("{0}_{1}.log", source, type);
            FileAppender appender = null;

            // Each call points the single shared appender at a new file, so the retargeting and
            // the write happen under one lock. Without the lock, a concurrent call could redirect
            // the file between ActivateOptions and the write.
            lock (LogSyncRoot)
            {
            foreach (var currAppender in LogManager.GetRepository().GetAppenders())
            {
                if (currAppender.Name == FileAppenderName)
                {
                    appender = currAppender as FileAppender;
                }
            }

            appender = (appender ?? throw new Exception($"Не задан Appender для логирования в файл с именем {FileAppenderName}"));
            appender.File = Path.Combine(LogPath, folder, filePath);
            // ActivateOptions makes the appender open the new File value; setting File alone does
            // not switch the output.
            appender.ActivateOptions();

            switch (type)
            {
                case EventType.Info:
                    this.Log.Info(message.ToString());
                    break;
                case EventType.Debug:
                    this.Log.Debug(message.ToString());
                    break;
                case EventType.Warning:
                    this.Log.Warn(message.ToString());
                    break;
                case EventType.Error:
                    this.Log.Error(message.ToString());
                    break;
                case EventType.Fatal:
                    this.Log.Fatal(message.ToString());
                    break;
                default:
                    // An EventType outside the five handled values throws instead of being
                    // ignored.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
            }
        }

        public void LogFatal(Exception exception, string reason = null)
        {
            // The exception's Source becomes the description and ToInfo(reason) becomes the text.
            this.LogEvent(EventSource.Common, EventType.Fatal, exception.Source, exception.ToInfo(reason));
        }

        /// <summary>
        /// Builds the default configuration: every level is enabled, each entry is stamped to the
        /// millisecond and followed by a blank line, and output goes through a rolling appender
        /// named FileAppender.
        /// </summary>
        private static ILog SetDefaultConfig()
        {
            var log = LogManager.GetLogger(typeof(DeviceApiClient));

            var hierarchyLogger = (log4net.Repository.Hierarchy.Logger)log.Logger;
            hierarchyLogger.Level = log4net.Core.Level.All;

            var layout = new PatternLayout
            {
                ConversionPattern = "%date{yyyy-MM-dd HH:mm:ss.fff} %message%newline%newline"
            };

            layout.ActivateOptions();

            // File starts empty because LogEvent sets the real path before every write. Composite
            // rolling splits files by date and by size and keeps at most 20 backups.
            var infoAppender = new RollingFileAppender
            {
                Name = FileAppenderName,
                File = string.Empty,
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Composite,
                DatePattern = "yyyy-MM-dd",
                PreserveLogFileNameExtension = true,
                MaxSizeRollBackups = 20,
                Encoding = Encoding.UTF8,
                Layout = layout
            };
            infoAppender.ActivateOptions();

            hierarchyLogger.AddAppender(infoAppender);
            hierarchyLogger.Repository.Configured = true;
            return log;
        }

        private static void InitializeDefaultLogger(XmlDocument xmlConfig)
        {
            // Looks for CaldavexDeviceApiClientSettings/log4net at the document root.
            var loggerConfig = xmlConfig.SelectSingleNode(RootXmlElementName + "/" + LoggerXmlElementName);
            if (loggerConfig != null)
            {
                // Setting the field to null is what lets the caller's null-coalescing return build
                // a logger from the new configuration; without the section, a warning goes to the
                // current or a newly built default logger.
                logger = null;
            }
            else
            {
                string message = "Элемент <" + LoggerXmlElementName + "> не найден в конфигурации.";

                if (logger == null)
                {
                    logger = new Logger();
                }

                logger.LogEvent(EventSource.ClientConfiguration, EventType.Warning,"Инициализация логера", message + " Параметры логера не изменены.");
            }
        }
    }
}
