/*
 * Exposes a remoting endpoint that accepts print templates and hands each one to a per-printer
 * worker that owns a file-backed queue. StartService loads settings, opens a TCP server channel on
 * the configured port, builds one worker per registered printer and starts each one. StopService
 * unregisters the channel and stops the workers. Print finds the target printer by name under a
 * lock, wraps the template with a fresh id and creation time, and enqueues it on a pool thread.
 * The printer list is rebuilt on every start, so Print finds printers only after StartService has
 * run.
 */
namespace QuaneRen.PrintService {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Tcp;

    using QuaneRen.Globals;
    using QuaneRen.Globals.PrintService;
    using QuaneRen.PrintService.Globals;

    public class PrintService : MarshalByRefObject, IPrintService, IPrintServiceControll {
        private delegate void MethodInvoker();

        private IChannel channel;
        /// <summary>
        /// Serializes Print calls from concurrent remote clients; lookup and dispatch happen under
        /// it, but the queue write runs later on a pool thread.
        /// </summary>
        private object syncObject;
        private SettingsManager settingsManager;
        private IApplicationParameters applicationParametersManager;
        private IPrinterParametersManager printerParametersManager;
        private IList<PrinterEntity> printerEntitys;
        private string queuesDirectory;

        public PrintService() {
            this.channel = null;
            this.syncObject = new object();
            // The settings file and the queue directory are both resolved inside the service's
            // base directory.
            string serviceDir = AppDomain.CurrentDomain.BaseDirectory;
            string serviceParametersFilePath = Path.Combine(serviceDir, Consts.ServiceName + ".xml");
            queuesDirectory = Path.Combine(serviceDir, Consts.QueueFilesDirectoryName);
            settingsManager = new SettingsManager(serviceParametersFilePath, serviceDir);
            // One SettingsManager instance serves both parameter interfaces, so Load in
            // StartService refreshes what both of them return.
            applicationParametersManager = settingsManager;
            printerParametersManager = settingsManager;
            printerEntitys = new List<PrinterEntity>();
        }
    
        void IPrintService.Print(PrintServiceTemplate template) {
            lock(syncObject) {
                // A null template is ignored without any error reaching the remote caller.
                if(template == null) {
                    return;
                }
                    
                PrinterEntity printerEntity = GetPrinterEntityByPrinterName(template.PrinterName);
                // An unknown printer name is logged and thrown back across the remoting boundary
                // as a PrintServiceException.
                if(printerEntity == null) {
                    string message = String.Format(CultureStrings.PrinterWasNotFound, template.PrinterName);
                    Log.Write(message, Log.MessageType.Error, this);
                    throw new PrintServiceException(message);
                }
                // Each request gets a new Guid, which names its template file in the queue
                // directory; the creation time stamped here drives expiry in the worker.
                TemplateInfo templateInfo = new TemplateInfo(template, Guid.NewGuid(), false, false);

                PutTemplateIntoQueue putTemplateIntoQueue = new PutTemplateIntoQueue(PutTemplateIntoPrinterQueue);
                // BeginInvoke runs the enqueue on a thread-pool thread, so Print returns before
                // the template is written to the queue files.
                putTemplateIntoQueue.BeginInvoke(printerEntity, templateInfo, null, null);
            }
        }

        public class DocQueueManagerException: PrintServiceException {
            public DocQueueManagerException() {
            }

            public DocQueueManagerException(string message) : base(message) {
            }

            public DocQueueManagerException(string message, Exception innerException) : base(message, innerException) {
            }
        }

        void IPrintServiceControll.StartService() {
            try {
                Log.Write(CultureStrings.ServiceIsStarting, Log.MessageType.Information, this);
               
                // The directory must exist before workers are built, because each worker's queue
                // file lives inside it.
                if(!Directory.Exists(queuesDirectory)) {
                    Directory.CreateDirectory(queuesDirectory);
                }

                settingsManager.Load();
                CultureInfo appCultureInfo = applicationParametersManager.CultureInfo;

                int remotingChannelPort = applicationParametersManager.RemoteObjectChannelPort;
                // A fresh Guid as the channel name keeps the registration name unique; the port
                // comes from the settings just loaded, so Load must run first.
                this.channel = new TcpServerChannel(Guid.NewGuid().ToString(), remotingChannelPort);
                ChannelServices.RegisterChannel(channel, false);
                
                // Printers are rebuilt from the settings, then each worker receives the expiry
                // period and starts its own scan thread.
                IList<PrinterInfo> printersInfo = printerParametersManager.GetRegisteredPrinters();
                CreatePrinterEntitys(printersInfo);
                
                InitializePrintersEntities(appCultureInfo);
            }
            catch(Exception ex) {
                Log.Write(ex, this);
                // A failed start gives its job port back, so the next start can open it again.
                if(this.channel != null) {
                    ChannelServices.UnregisterChannel(this.channel);
                    this.channel = null;
                }
                throw;
            }
        }

        void IPrintServiceControll.StopService() {
            try {
                Log.Write(CultureStrings.ServiceStopped, Log.MessageType.Information, this);

                // The channel is unregistered only if one was opened; each worker's stop then
                // blocks until that printer's scan loop exits.
                if(this.channel != null) {
                    ChannelServices.UnregisterChannel(this.channel);
                }
                UninitializePrintersEntities();
            }
            catch(Exception ex) {
                Log.Write(ex, this);
                throw;
            }
        }

        private void CreatePrinterEntitys(IList<PrinterInfo> printersInfo) {
            // Clearing first keeps a restart from doubling the list; each worker's queue file is
            // queuesDirectory\<printer name>.
            printerEntitys.Clear();
            for(int i = 0; i < printersInfo.Count; i++) {
                PrinterInfo printerInfo = printersInfo[i];
                PrinterWorker printerWorker = new PrinterWorker(printerInfo, queuesDirectory);
                printerEntitys.Add(new PrinterEntity(printerInfo, printerWorker));
            }
        }

        private void InitializePrintersEntities(CultureInfo cultureInfo) {
            for(int i = 0; i < printerEntitys.Count; i++) {
                PrinterEntity printerEntity = printerEntitys[i];
                InitializePrinterEntity(printerEntity, cultureInfo);
            }
        }

        private void InitializePrinterEntity(PrinterEntity printerEntity, CultureInfo cultureInfo) {
            PrinterWorker printerWorker = printerEntity.PrinterWorker;
            // The lifetime is assigned before the scan thread starts, so the first scans already
            // use it instead of the 60-minute default.
            printerWorker.DocumentLifeTime = applicationParametersManager.TaskExpirationPeriod;
            printerWorker.StartWorking(cultureInfo);
        }

        private void UninitializePrintersEntities() {
            for(int i = 0; i < printerEntitys.Count; i++) {
                PrinterEntity printerEntity = printerEntitys[i];
                UnitializePrinterEntity(printerEntity);
            }
        }

        private void UnitializePrinterEntity(PrinterEntity printerEntity) {
            PrinterWorker printerWorker = printerEntity.PrinterWorker;
            printerWorker.StopWorking();
        }

        private void PutTemplateIntoPrinterQueue(PrinterEntity printerEntity, TemplateInfo templateInfo) {
            printerEntity.PrinterWorker.PutTemplateIntoQueue(templateInfo);
        }

        /// <summary>
        /// Linear search with a case-sensitive, culture-aware comparison; if names repeat, the
        /// first matching entry wins, and no match yields null.
        /// </summary>
        private PrinterEntity GetPrinterEntityByPrinterName(string printerName) {
            for(int i = 0, count = printerEntitys.Count; i < count; i++) {
                PrinterEntity printerEntity = printerEntitys[i];
                if(String.Compare(printerEntity.PrinterInfo.Name, printerName, false) == 0) {
                    return printerEntity;
                }
            }
            return null;
        }

        /// <summary>
        /// Returning null gives the marshalled object an infinite remoting lease, so it is not
        /// released between client calls.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }

        /// <summary>
        /// Pairs a printer's settings with the worker that owns its queue and device.
        /// </summary>
        private class PrinterEntity {
            private PrinterInfo printerInfo;
            private PrinterWorker printerWorker;
        
            public PrinterEntity(PrinterInfo printerInfo, PrinterWorker printerWorker) {
                this.printerInfo = printerInfo;
                this.printerWorker = printerWorker;
            }

            #region properties
            public PrinterInfo PrinterInfo {
                get {
                    return printerInfo;
                }
            }

            public PrinterWorker PrinterWorker {
                get {
                    return printerWorker;
                }
            }
            #endregion
        }

        #region delegates
        /// <summary>
        /// Its signature matches PutTemplateIntoPrinterQueue, so Print can run that method
        /// asynchronously through BeginInvoke.
        /// </summary>
        private delegate void PutTemplateIntoQueue(PrinterEntity printerEntity, TemplateInfo templateInfo);
        #endregion
    }
}
