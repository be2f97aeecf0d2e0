/*
 * Drives one fiscal printer from its persistent template queue on a background thread.
 * StartWorking launches a thread-pool loop that opens the device and then, every two seconds,
 * peeks at the queue head. TreatTemplate decides whether to print, drop or keep that head, and the
 * loop dequeues it when told to. StopWorking raises a flag that the loop polls, blocks until the
 * loop reports it has ended, and then closes the device. The two bool flags are the only handshake
 * between the caller thread and the scan thread.
 */
namespace QuaneRen.PrintService {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;

    using QuaneRen.Globals;
    using QuaneRen.Devices;
    using QuaneRen.Devices.IO;
    using QuaneRen.Devices.Printers;
    using QuaneRen.Globals.PrintService;
    using QuaneRen.PrintService.Globals;

    internal class PrinterWorker {
        private PrinterInfo printerInfo;

        private TemplateQueueManager templateQueueManager;

        /// <summary>
        /// Set by StopWorking and read by the scan loop and InitializePrinter; once it is true, no
        /// new device open is attempted.
        /// </summary>
        private bool stopScanQueue;

        /// <summary>
        /// Set only in ScanQueue's finally block; StopWorking polls it to learn that the loop has
        /// exited.
        /// </summary>
        private bool scanningStoped;

        /// <summary>
        /// Ids whose print threw an unclassified exception; the list is kept in memory only, so
        /// every new worker starts with it empty.
        /// </summary>
        private List<Guid> failedPrintedTemplateIds;

        private TimeSpan templateLifeTime;

        private CultureInfo cultureInfo;

        public PrinterWorker(PrinterInfo printerInfo, string queueDir) {
            this.printerInfo = printerInfo;
            // For a printer named P1 the queue file is <queueDir>\P1, and template files go into
            // the same directory.
            string queueName = queueDir + @"\" + printerInfo.Name;
            templateQueueManager = new TemplateQueueManager(queueName, new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter());
            failedPrintedTemplateIds = new List<Guid>();
            templateLifeTime = new TimeSpan(0, 60, 0);
            stopScanQueue = false;
            scanningStoped = false;
        }

        #region public methods
        private delegate void MethodInvoker();

        public void StartWorking(CultureInfo cultureInfo) {
            this.cultureInfo = cultureInfo;
            stopScanQueue = false;
            scanningStoped = false;
            MethodInvoker method = new MethodInvoker(this._StartWorking);
            // Runs _StartWorking on a thread-pool thread, so this returns before the device is
            // opened.
            method.BeginInvoke(null, null);
        }

        public void _StartWorking() {
            scanningStoped = false;

            // The device is opened before scanning; a failure here is logged inside
            // InitializePrinter, and the loop still starts.
            InitializePrinter();

            CultureInfo prevCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            try {
                // The configured UI culture applies only to this thread while it scans, and the
                // previous culture is restored when the loop ends.
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
                ScanQueue();
            }
            finally {
                System.Threading.Thread.CurrentThread.CurrentUICulture = prevCulture;
            }
        }

        public void StopWorking() {
            stopScanQueue = true;
            // Polls every 100 ms; the wait can last through a print in progress plus the
            // two-second pause, and ends only when ScanQueue's finally block runs.
            while(!scanningStoped) {
                Thread.Sleep(100);
            }
            // The device is closed only after the loop has stopped, so no print can still be using
            // it.
            UninitializePrinter();
        }

        public void PutTemplateIntoQueue(TemplateInfo template) {
            templateQueueManager.EnqueueTemplate(template);
            string message = 
                String.Format(CultureStrings.DocumentWasEnqueued, printerInfo.Name, template.TemplateId.ToString());
            Log.Write(message, Log.MessageType.Information, this);
        }
        #endregion

        #region properties
        public TimeSpan DocumentLifeTime {
            set {
                this.templateLifeTime = value;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Scans for new tasks to be printed.
        /// </summary>
        private void ScanQueue() {
            string message = String.Format(CultureStrings.ScanLoopStarted, printerInfo.Name);
            Log.Write(message, Log.MessageType.Information, this);
            
            int templateScanDelay = 2 * 1000;
            try {
                while(!stopScanQueue) {
                    TemplateInfo templateInfo = templateQueueManager.PeekTemplate();
                    bool dequeueTemplate = TreatTemplate(templateInfo);
                    // Only a true result removes the head; false leaves it in place to be retried
                    // on the next pass.
                    if(dequeueTemplate) {
                        templateQueueManager.DequeueTemplate();
                    }
                    // Rechecked after each item so that a stop request skips the pause.
                    if(stopScanQueue) {
                        break;
                    }
                    Thread.Sleep(templateScanDelay);
                }
            }
            catch(Exception ex) {
                // Any exception, such as a TemplateQueueManagerException from Peek, ends the loop;
                // the worker stays idle until StartWorking is called again.
                Log.Write(ex, this);
            }
            finally {
                scanningStoped = true;

                message = String.Format(CultureStrings.ScanLoopStopped, printerInfo.Name);
                Log.Write(message, Log.MessageType.Information, this);
            }
        }

        /// <summary>
        /// Returns true when the queue head should be dequeued, and false to keep it at the head.
        /// </summary>
        private bool TreatTemplate(TemplateInfo templateInfo) {
            // An empty queue or a missing template file yields null here, and nothing is removed.
            if(templateInfo == null) {
                return false;
            }
            // Deleted or expired entries are dropped unprinted; with the default 60-minute
            // lifetime, a template created at time T is discarded once T plus 60 minutes is
            // reached.
            if(templateInfo.ToDelete || (templateInfo.CreationTime + templateLifeTime) <= DateTime.Now) {
                return true;
            }

            // An id already in the failed list is enqueued again at the tail and true is returned,
            // so the caller removes the head entry instead of printing it again.
            if(this.failedPrintedTemplateIds.Contains(templateInfo.TemplateId)) {
                templateQueueManager.EnqueueTemplate(templateInfo);
                return true;
            }
            
            string message;

            try {
                // template can be printed from this time
                message = String.Format(CultureStrings.DocumentPrinting, printerInfo.Name, templateInfo.TemplateId.ToString());
                Log.Write(message, Log.MessageType.Information, this);

                PrintTemplate(templateInfo.Template);
                
                message = String.Format(CultureStrings.DocumentWasPrinted, printerInfo.Name, templateInfo.TemplateId);
                Log.Write(message, Log.MessageType.Information, this);
                return true;
            }
            catch(COMPortException ex) {
                Log.Write(ex, this);
                
                message = String.Format(CultureStrings.DocumentWasNotPrinted, printerInfo.Name, templateInfo.TemplateId, ex.Message);
                Log.Write(message, Log.MessageType.Information, this);
            }
            catch(DeviceException ex) {
                Log.Write(ex, this);

                message = String.Format(CultureStrings.DocumentWasNotPrinted, printerInfo.Name, templateInfo.TemplateId, ex.Message);
                Log.Write(message, Log.MessageType.Information, this);
            }
            catch(Exception ex) {
                Log.Write(ex, this);

                message = String.Format(CultureStrings.DocumentWasNotPrinted, printerInfo.Name, templateInfo.TemplateId, ex.Message);
                Log.Write(message, Log.MessageType.Information, this);
              
                this.failedPrintedTemplateIds.Add(templateInfo.TemplateId);
                templateInfo.PrintFailed = true;
                templateQueueManager.EnqueueTemplate(templateInfo);
            }
            return false;
        }

        private void PrintTemplate(PrintServiceTemplate template) {
            InitializePrinter();
            IFiscalPrinter printer = printerInfo.Printer;
            printer.Reset(false);
            try {
                printer.PrintTemplate(template.Template);
                // The cash drawer is opened BellsCount times, one second apart; a count of 2 adds
                // about two seconds after printing.
                for(int i = 0; i < template.Template.BellsCount; i++) {
                    printer.OpenDrawer();
                    Thread.Sleep(1000 * 1);
                }
            }
            catch {
                // Any failure cancels the open receipt and then rethrows, so TreatTemplate can
                // classify the error.
                printer.CancelReceipt();
                throw;
            }
        }

        private void InitializePrinter() {
            // Skips when the worker is stopping or the device is already open, so calling this
            // before every print costs little.
            if(stopScanQueue || printerInfo.Printer.IsOpened) {
                return;
            }
            string message;
            message = 
                String.Format(CultureStrings.PrinterInitialization, printerInfo.Name, printerInfo.PrinterFriendlyName, printerInfo.Port.ToString());
            Log.Write(message, Log.MessageType.Information, this);
            try {
                printerInfo.Printer.Open(printerInfo.Port);
                printerInfo.Printer.Init(new string[0], new string[0], new string[0], new string[0], "", "", PrinterOptions.None);
                message = String.Format(CultureStrings.PrinterWasInitialized, printerInfo.Name, printerInfo.PrinterFriendlyName);
                Log.Write(message, Log.MessageType.Information, this);
            }
            catch(Exception ex) {
                Log.Write(ex, this);

                message = 
                    String.Format(CultureStrings.PrinterWasNotInitialized, printerInfo.Name, printerInfo.PrinterFriendlyName, ex.Message);
                Log.Write(message, Log.MessageType.Error, this);
                // A failure is logged and the device closed rather than rethrown, so the next call
                // attempts a full open again.
                printerInfo.Printer.Close();
            }
        }

        private void UninitializePrinter() {
            string message;
            message = String.Format(CultureStrings.PrinterUninitialization, printerInfo.Name);
            Log.Write(message, Log.MessageType.Information, this);
            try {
                printerInfo.Printer.Close();
                message = 
                    String.Format(CultureStrings.PrinterWasUninitialized, printerInfo.Name, printerInfo.PrinterFriendlyName);
                Log.Write(message, Log.MessageType.Information, this);
            }
            catch(Exception ex) {
               Log.Write(ex, this);
            }
        }
        #endregion
    }
}
