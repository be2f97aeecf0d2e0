/*
 * Forwards calls for the account sync service to a remote object reached over TCP remoting and
 * puts a time limit on every call except UnregisterClient. Each public method first gets a remote
 * proxy through RefreshConnection, which only builds a new one while isConnected is false. It then
 * starts the call on a worker through a matching private delegate's BeginInvoke and polls it with
 * Sleep. Sleep gives up after replyTimeout milliseconds, or throws AbortException as soon as the
 * termination callback says so. Socket, remoting and timeout failures clear isConnected, so the
 * next call builds a fresh proxy.
 */
using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals;
using static QuaneRen.MP2003.Globals.LogEventCodes;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// Has the same interface as the remote service, so callers can use this wrapper in its place.
    /// </summary>
    sealed internal class AccountSyncServiceProxy: IAccountSyncService
    {
        /// <summary>
        /// Only stores its settings and connects to nothing. The first method call creates the
        /// proxy. replyTimeout is read by Sleep as a number of milliseconds.
        /// </summary>
        public AccountSyncServiceProxy(string serverLocation,
            int replyTimeout, CheckTerminatedHandler checkTerminatedHandler)
        {
            this.serverLocation = serverLocation;
            this.replyTimeout = replyTimeout;
            this.checkTerminatedHandler = checkTerminatedHandler;
        }

        #region IAccountSyncService Members

        public Guid RegisterClient(Hashtable clientInfo)
        {
            try
            {
                // Throws ProcessingException if the proxy cannot be built. The general catch below
                // logs it and rethrows it, and isConnected stays false.
                RefreshConnection();
                IAsyncResult result = null;
                RegisterClientHandler handler = remoteService.RegisterClient;
                // Runs the remote call on a thread-pool thread, so this thread is free to poll for
                // a timeout or termination.
                result = handler.BeginInvoke(clientInfo, null, null);
                // Sleep returns false when replyTimeout runs out before the call ends. If
                // termination is seen first, Sleep throws AbortException instead.
                if (!Sleep(result))
                    throw new TimeoutException(CultureStrings.RemoteCallTimeout);
                // EndInvoke returns the remote result. If the remote call failed, EndInvoke
                // rethrows that failure here, so it reaches the catch blocks below.
                return handler.EndInvoke(result);
            }
            catch (AbortException ae)
            {
                // An abort is logged and passed on unchanged. isConnected is kept, because the
                // remote side did not fail.
                Log.Write(ae, Log.MessageType.Error, null);
                throw;
            }
            catch (SocketException se)
            {
                // Clearing the flag makes the next call's RefreshConnection build a new proxy
                // instead of reusing this one. The failure then reaches the caller wrapped in a
                // ProcessingException.
                isConnected = false;
                Log.Write(se);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, se);
            }
            catch (RemotingException re)
            {
                isConnected = false;
                Log.Write(re);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, re);
            }
            catch (TimeoutException te)
            {
                // After a timeout the unfinished remote call keeps running in the background. The
                // proxy is marked stale and the TimeoutException reaches the caller unchanged.
                isConnected = false;
                Log.Write(te, Log.MessageType.Error, null);
		        throw;
            }
            catch (Exception e)
            {
                // Any other failure is logged and rethrown, and the proxy is kept. This includes
                // the ProcessingException from RefreshConnection and exceptions the remote method
                // itself threw.
                Log.Write(e);
                throw;
            }
        }

        public void UnregisterClient(Guid regToken)
        {
            try
            {
                RefreshConnection();
                UnregisterClientHandler handler = remoteService.UnregisterClient;
                // Fire and forget: there is no Sleep and no EndInvoke. This method returns at
                // once, and the caller never sees the remote result or any remote exception.
                handler.BeginInvoke(regToken, null, null);
            }
            catch (AbortException ae)
            {
                Log.Write(ae, Log.MessageType.Error, null);
                throw;
            }
            catch (SocketException se)
            {
                isConnected = false;
                Log.Write(se);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, se);
            }
            catch (RemotingException re)
            {
                isConnected = false;
                Log.Write(re);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, re);
            }
            catch (TimeoutException te)
            {
                isConnected = false;
                Log.Write(te, Log.MessageType.Error, null);
		        throw;
		    }
            catch (Exception e)
            {
                Log.Write(e);
                throw;
            }
        }

        public void StartCycle(Guid regToken)
        {
            try
            {
                RefreshConnection();
                IAsyncResult result = null;
                StartCycleHandler handler = remoteService.StartCycle;
                result = handler.BeginInvoke(regToken, null, null);
                if (!Sleep(result))
                    throw new TimeoutException(CultureStrings.RemoteCallTimeout);
                // Nothing comes back, but EndInvoke is still called so that a remote failure
                // surfaces here.
                handler.EndInvoke(result);
            }
            catch (AbortException ae)
            {
                Log.Write(ae, Log.MessageType.Error, null);
                throw;
            }
            catch (SocketException se)
            {
                isConnected = false;
                Log.Write(se);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, se);
            }
            catch (RemotingException re)
            {
                isConnected = false;
                Log.Write(re);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, re);
            }
            catch (TimeoutException te)
            {
                isConnected = false;
                Log.Write(te, Log.MessageType.Error, null);
		        throw;
		    }
            catch (Exception e)
            {
                Log.Write(e);
                throw;
            }
        }

        public void EndCycle(Guid regToken)
        {
            try
            {
                RefreshConnection();
                IAsyncResult result = null;
                EndCycleHandler handler = remoteService.EndCycle;
                result = handler.BeginInvoke(regToken, null, null);
                if (!Sleep(result))
                    throw new TimeoutException(CultureStrings.RemoteCallTimeout);
                // Follows the same timed pattern as StartCycle. EndInvoke only passes on a remote
                // failure.
                handler.EndInvoke(result);
            }
            catch (AbortException ae)
            {
                Log.Write(ae, Log.MessageType.Error, null);
                throw;
            }
            catch (SocketException se)
            {
                isConnected = false;
                Log.Write(se);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, se);
            }
            catch (RemotingException re)
            {
                isConnected = false;
                Log.Write(re);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, re);
            }
            catch (TimeoutException te)
            {
                isConnected = false;
                Log.Write(te, Log.MessageType.Error, null);
		        throw;
		    }
            catch (Exception e)
            {
                Log.Write(e);
                throw;
            }
        }

        public long GetAccountUpdateNum(Guid regToken)
        {
            try
            {
                RefreshConnection();
                IAsyncResult result = null;
                GetAccountUpdateNumHandler handler = remoteService.GetAccountUpdateNum;
                result = handler.BeginInvoke(regToken, null, null);
                if (!Sleep(result))
                    throw new TimeoutException(CultureStrings.RemoteCallTimeout);
                // Returns the number the remote service reports for this registration token.
                return handler.EndInvoke(result);
            }
            catch (AbortException ae)
            {
                Log.Write(ae, Log.MessageType.Error, null);
                throw;
            }
            catch (SocketException se)
            {
                isConnected = false;
                Log.Write(se);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, se);
            }
            catch (RemotingException re)
            {
                isConnected = false;
                Log.Write(re);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, re);
            }
            catch (TimeoutException te)
            {
                isConnected = false;
                Log.Write(te, Log.MessageType.Error, null);
		        throw;
		    }
            catch (Exception e)
            {
                Log.Write(e);
                throw;
            }
        }

        public AccountSyncStatus StartSession(Guid regToken)
        {
            try
            {
                RefreshConnection();
                IAsyncResult result = null;
                StartSessionHandler handler = remoteService.StartSession;
                result = handler.BeginInvoke(regToken, null, null);
                if (!Sleep(result))
                    throw new TimeoutException(CultureStrings.RemoteCallTimeout);
                // Returns the sync status that the remote StartSession produced for this token.
                return handler.EndInvoke(result);
            }
            catch (AbortException ae)
            {
                Log.Write(ae, Log.MessageType.Error, null);
                throw;
            }
            catch (SocketException se)
            {
                isConnected = false;
                Log.Write(se);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, se);
            }
            catch (RemotingException re)
            {
                isConnected = false;
                Log.Write(re);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, re);
            }
            catch (TimeoutException te)
            {
                isConnected = false;
                Log.Write(te, Log.MessageType.Error, null);
		        throw;
		    }
            catch (Exception e)
            {
                Log.Write(e);
                throw;
            }
        }

        public void WriteAccount(Guid regToken, DataTable dirAccount,
            List<KeyValuePair<AccountDocSync, AccountTransSync[]>> accountDocList)
        {
            try
            {
                RefreshConnection();
                IAsyncResult result = null;
                WriteAccountHandler handler = remoteService.WriteAccount;
                // The table and the document list are sent to the remote service as arguments of
                // this one call, so the whole batch must finish within replyTimeout.
                result = handler.BeginInvoke(regToken, dirAccount, accountDocList, null, null);
                if (!Sleep(result))
                    throw new TimeoutException(CultureStrings.RemoteCallTimeout);
                handler.EndInvoke(result);
            }
            catch (AbortException ae)
            {
                Log.Write(ae, Log.MessageType.Error, null);
                throw;
            }
            catch (SocketException se)
            {
                isConnected = false;
                Log.Write(se);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, se);
            }
            catch (RemotingException re)
            {
                isConnected = false;
                Log.Write(re);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, re);
            }
            catch (TimeoutException te)
            {
                isConnected = false;
                Log.Write(te, Log.MessageType.Error, null);
		        throw;
		    }
            catch (Exception e)
            {
                Log.Write(e);
                throw;
            }
        }

        public DataTable ReadAccount(Guid regToken, long updateNumFrom, long updateNumTo)
        {
            try
            {
                RefreshConnection();
                IAsyncResult result = null;
                ReadAccountHandler handler = remoteService.ReadAccount;
                // Both bounds of the update-number range go to the remote side as given. This
                // proxy does not check them or their order.
                result = handler.BeginInvoke(regToken, updateNumFrom, updateNumTo, null, null);
                if (!Sleep(result))
                    throw new TimeoutException(CultureStrings.RemoteCallTimeout);
                return handler.EndInvoke(result);
            }
            catch (AbortException ae)
            {
                Log.Write(ae, Log.MessageType.Error, null);
                throw;
            }
            catch (SocketException se)
            {
                isConnected = false;
                Log.Write(se);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, se);
            }
            catch (RemotingException re)
            {
                isConnected = false;
                Log.Write(re);
                throw new ProcessingException(CultureStrings.RemoteCallFailed, re);
            }
            catch (TimeoutException te)
            {
                isConnected = false;
                Log.Write(te, Log.MessageType.Error, null);
		        throw;
		    }
            catch (Exception e)
            {
                Log.Write(e);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// These delegate types exist only to get BeginInvoke and EndInvoke for each remote method.
        /// Their signatures must match the interface methods they are bound to.
        /// </summary>
        private delegate Guid RegisterClientHandler(Hashtable clientInfo);
        private delegate void UnregisterClientHandler(Guid regToken);
        private delegate void StartCycleHandler(Guid regToken);
        private delegate void EndCycleHandler(Guid regToken);
        private delegate long GetAccountUpdateNumHandler(Guid regToken);
        private delegate AccountSyncStatus StartSessionHandler(Guid regToken);
        private delegate void WriteAccountHandler(Guid regToken, DataTable dirAccount,
            List<KeyValuePair<AccountDocSync, AccountTransSync[]>> accountDocList);
        private delegate DataTable ReadAccountHandler(Guid regToken, long updateNumFrom, long updateNumTo);

        private void RefreshConnection()
        {
            // A proxy built earlier is reused until a failure clears isConnected.
            if (isConnected) return;

            try
            {
                string url = String.Format(
                    "tcp://{0}/{1}", serverLocation, ServiceConst.RemoteAccountSyncServiceName);

                // In .NET Remoting, GetObject only creates a local proxy for the URL and does not
                // contact the server. A server that cannot be reached shows up on the first real
                // call, not here.
                remoteService = (IAccountSyncService)Activator.GetObject(
                    typeof(IAccountSyncService), url);

                // Being connected here only means a proxy exists. It does not mean the server
                // answered.
                isConnected = true;
            }
            catch (SocketException se)
            {
                // Wraps the failure so callers get a ProcessingException with the
                // connection-failure message.
                throw new ProcessingException(CultureStrings.RefreshConnectionFailed, se);
            }
            catch (RemotingException re)
            {
                throw new ProcessingException(CultureStrings.RefreshConnectionFailed, re);
            }
        }

        private bool Sleep(IAsyncResult asyncResult)
        {
            // Sets the deadline in local time. For example, a replyTimeout of 5000 gives about 100
            // checks at 50 ms each. With zero or a negative value the loop does not run at all.
            DateTime finishTime = DateTime.Now +
                new TimeSpan(0, 0, 0, 0, replyTimeout);

            while (!asyncResult.IsCompleted && DateTime.Now < finishTime)
            {
                // Termination is checked on every 50 ms pass, so an abort request is noticed
                // within about 50 ms even while a long remote call is still running.
                if (IsTerminated)
                {
                    Log.Write(CultureStrings.OperationAborted, Log.MessageType.Error, this);
                    throw new AbortException(CultureStrings.OperationAborted);
                }
                System.Threading.Thread.Sleep(50);
            }

            // The result is read again after the loop, so a call that finishes exactly at the
            // deadline still counts as completed.
            return asyncResult.IsCompleted;
        }

        private bool IsTerminated
        {
            // Calls the callback given to the constructor each time the property is read, so the
            // answer is always current.
            get { return checkTerminatedHandler.Invoke(); }
        }

        #region Members

        /// <summary>
        /// Host part of the remoting URL. The service name is appended in RefreshConnection.
        /// </summary>
        string serverLocation;
        /// <summary>
        /// Longest wait for each remote call, in milliseconds.
        /// </summary>
        int replyTimeout;
        /// <summary>
        /// Shows whether remoteService can be reused. Every socket, remoting or timeout failure
        /// sets it to false.
        /// </summary>
        bool isConnected;
        /// <summary>
        /// The proxy currently in use. It is replaced each time RefreshConnection runs while
        /// isConnected is false.
        /// </summary>
        IAccountSyncService remoteService;
        CheckTerminatedHandler checkTerminatedHandler;

        #endregion
    }
}
