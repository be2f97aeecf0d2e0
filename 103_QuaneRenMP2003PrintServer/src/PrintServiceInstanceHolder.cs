/*
 * Holds a single process-wide print service and one holder object in static fields, so Initialize
 * must run exactly once before Instance is read, and Instance throws otherwise. Start, Stop and
 * Print forward to the wrapped service through its control and print interfaces. A static running
 * flag blocks a second start or stop and makes Print refuse work while stopped. Failures are
 * logged and rethrown unchanged. Dispose stops a running service and then clears both statics,
 * after which Initialize can succeed again.
 */
namespace QuaneRen.MP2003.PrintServer {
    using System;
    using System.Globalization;
    using QuaneRen.Globals;
    using QuaneRen.Globals.PrintService;
    using QuaneRen.PrintService.Globals;


    internal sealed class PrintServiceInstanceHolder : MarshalByRefObject, IPrintService, IDisposable {
        private static PrintServiceInstanceHolder instance;
        private static bool isRunning;
        private static PrintService.PrintService printService;

        private PrintServiceInstanceHolder() {
        }

        public static void Initialize() {
            // Either field being set means an earlier Initialize already ran, so a second call
            // throws instead of replacing the running service.
            if (instance != null || printService != null) {
                throw new InvalidOperationException(CultureStrings.ServerWasAlreadyinitialized);
            }
            instance = new PrintServiceInstanceHolder();
            printService = new PrintService.PrintService();
        }

        public static PrintServiceInstanceHolder Instance {
            get {
                if (instance == null || printService == null) {
                    throw new InvalidOperationException(CultureStrings.ServerWasNotInitialized);
                }
                return instance;
            }
        }

        public void Start(CultureInfo cultureInfo) {
            if (isRunning) {
                throw new InvalidOperationException(CultureStrings.ServerAlreadyRunning);
            }
            try {
                var controll = (IPrintServiceControll)printService;
                controll.StartService();
            } catch (Exception exception) {
                // The flag is set only after StartService returns, so a failed start leaves the
                // holder reporting not running.
                isRunning = false;
                Log.Write(exception, this);
                throw;
            }

            isRunning = true;
        }

        public void Stop() {
            if (!isRunning) {
                throw new InvalidOperationException(CultureStrings.ServerAlreadyStopped);
            }
            try {
                // The flag is cleared before StopService runs, so even when stopping throws, the
                // holder reports stopped and a later Stop call throws.
                isRunning = false;
                var controll = (IPrintServiceControll)printService;
                controll.StopService();
            } catch (Exception exception) {
                Log.Write(exception, this);
                throw;
            }
        }

        public bool IsRunning {
            get {
                return isRunning;
            }
        }

        public void Print(PrintServiceTemplate template) {
            if (!isRunning) {
                throw new InvalidOperationException(CultureStrings.ServerIsNotRunning);
            }
            try {
                var serviceBase = (IPrintService)printService;
                serviceBase.Print(template);
            } catch (Exception exception) {
                Log.Write(exception, this);
                throw;
            }
        }

        public void Dispose() {
            // Stop is skipped when not running, because it would throw; the statics are cleared in
            // both cases.
            if (isRunning) {
                Stop();
            }
            printService = null;
            instance = null;
        }
    }
}
