/*
 * Appends timestamped lines to one log file and empties that file on a timer. The static
 * constructor places the file in the application base directory with a clearing interval of 10080
 * minutes. InitiateLog can later move the file and replace the timer. Every write and the timer's
 * clearing share one lock, so a clear cannot interleave with an append.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Timers;

namespace DorsaLor.Services.Utilities
{
    public class IxterenLogger
    {
        private static object syncObject = new object();
        private static string _logPath = @"C:\";
        private static System.Timers.Timer clearLogTimer;

        static IxterenLogger()
        {
            InitiateLog(10080, AppDomain.CurrentDomain.BaseDirectory);
        }

        private static void ClearLogTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            lock (syncObject)
            {
                // Runs on a timer thread; deleting and recreating the file under the lock leaves
                // an empty log.
                new FileInfo(_logPath).Delete();
                File.Create(_logPath).Close();
            }
        }

        /// <summary>
        /// The interval is in minutes: 10080 gives 10080 × 60 × 1000 = 604,800,000 ms. The folder
        /// is joined to the file name with no separator, so it needs a trailing one; an empty
        /// folder selects a file at the root of drive C.
        /// </summary>
        public static void InitiateLog(int clearLogTimerInterval, string pathFolder = "")
        {
            lock (syncObject)
            {
                if (String.IsNullOrEmpty(pathFolder))
                {
                    _logPath = "C:\\IXTERENLog.log";
                }
                else
                {
                    _logPath = pathFolder + "IXTERENLog.log";
                }

                if (!File.Exists(_logPath))
                {
                    File.Create(_logPath).Close();
                }
                else
                {
                    FileInfo fileInfo = new FileInfo(_logPath);
                    // At initialization, an existing file larger than 50 × 1024 × 1024 =
                    // 52,428,800 bytes is recreated empty.
                    if (fileInfo.Length > 50 * 1024 * 1024)
                    {
                        fileInfo.Delete();
                        File.Create(_logPath).Close();
                    }
                }

                // The old timer is stopped and disposed before the new one starts, so repeated
                // calls leave a single timer clearing the file.
                if (clearLogTimer != null)
                {
                    clearLogTimer.Stop();
                    clearLogTimer.Dispose();
                    clearLogTimer = null;
                }

                clearLogTimer = new System.Timers.Timer(clearLogTimerInterval * 60 * 1000);
                clearLogTimer.Elapsed += ClearLogTimerElapsed;
                clearLogTimer.Start();
            }
        }

        public static void WriteInfo(string info)
        {
            lock (syncObject)
            {
                // Each line begins with the local date and time and ends with CRLF.
                File.AppendAllText(_logPath, DateTime.Now.ToString("yyyy/MM/dd | HH:mm:ss |") + info + "\r\n");
            }
        }

        public static void WriteError(string info, string e)
        {
            lock (syncObject)
            {
                File.AppendAllText(_logPath, DateTime.Now.ToString("yyyy/MM/dd | HH:mm:ss |") + info + " | \r\n" + e + "\r\n");
            }
        }

        public static void WriteExceptionInfo(string info, Exception e)
        {
            lock (syncObject)
            {
                File.AppendAllText(_logPath, DateTime.Now.ToString("yyyy/MM/dd | HH:mm:ss | ") + info + " | \r\n"
                                             + e.Message + " |\r\n" + e.StackTrace + "\r\n");
            }
        }
    }
}
