/*
 * Runs a background thread that removes registered clients that have stopped responding. About
 * every 10 seconds it locks the shared client list and finds each client whose time since its last
 * activity has reached its limit, then removes those clients. An exception ends the thread after
 * it is logged.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections;
using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    sealed internal class ClientActivityThread
    {
        #region Properties

        public void Start(ClientInfoList clientInfoList)
        {
            if (IsRunning)
                throw new ProcessingException(CultureStrings.ClientActivityThreadAlreadyRunning);

            this.clientInfoList = clientInfoList;
            isTerminated = false;

            // The thread is a background thread, so it does not keep the process alive.
            thread = new Thread(new ThreadStart(ThreadProc));
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (!IsRunning) return;
            // Stop waits for the thread to notice the flag, which takes at most about one second
            // of the current one-second sleep step.
            isTerminated = true;
            while (IsRunning)
            {
                Thread.Sleep(100);
            }
        }

        public bool IsRunning
        {
            get { return thread != null && thread.IsAlive; }
        }

        #endregion

        #region Implementation

        #region MainThread

        private void ThreadProc()
        {
            try
            {
                while (true)
                {
                    // Sleep returns early when Stop sets isTerminated, and this check then ends
                    // the loop before another scan.
                    Sleep(10 * 1000); //check clients every 10 seconds
                    if (isTerminated)
                        break;

                    // Locks the same object that ClientInfoList locks internally, so no one can
                    // add or remove a client while the table is being enumerated.
                    lock (clientInfoList.SyncObject)
                    {
                        List<Guid> endofLifeClients = new List<Guid>();

                        foreach (DictionaryEntry entry in clientInfoList)
                        {
                            ClientInfo clientInfo = (ClientInfo) entry.Value;

                            TimeSpan lastActivityDelay = DateTime.Now - clientInfo.LastActivityTime;

                            // The limit is the larger of three ping intervals and the reply
                            // timeout, in milliseconds. For example, PingTime 5000 and
                            // ReplyTimeout 20000 give 15000 against 20000, so the limit is 20000
                            // ms.
                            int maxTimeout = clientInfo.PingTime * 3;
                            if (clientInfo.ReplyTimeout > clientInfo.PingTime * 3)
                                maxTimeout = clientInfo.ReplyTimeout;

                            if (lastActivityDelay.TotalMilliseconds >= maxTimeout)
                                endofLifeClients.Add(clientInfo.RegToken);
                        }

                        // Expired tokens are collected first and removed afterwards, because
                        // changing a Hashtable while enumerating it throws. Remove takes the same
                        // lock again, which Monitor allows.
                        foreach (Guid regToken in endofLifeClients)
                        {
                            clientInfoList.Remove(regToken);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the thread after it is logged. IsRunning then reports false.
                Log.Write(e);
            }
        }
        private void Sleep(int time)
        {
            DateTime finishTime = DateTime.UtcNow +
                new TimeSpan(0, 0, 0, 0, time);

            // Polls in one-second steps, so a termination request is noticed within about a
            // second.
            while (!isTerminated && DateTime.UtcNow < finishTime)
            {
                Thread.Sleep(1000);
            }
        }

        #endregion

        #endregion

        #region Members

        Thread thread;
        bool isTerminated;
        ClientInfoList clientInfoList;

        #endregion
    }
}
