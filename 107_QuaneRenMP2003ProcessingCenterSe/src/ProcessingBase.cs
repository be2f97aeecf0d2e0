/*
 * Base for the processing services. It holds three subscriber lists (info, cycle start and cycle
 * stop) whose add and remove run under one lock, and derived classes raise them through the
 * protected On* methods. It also offers the shared static setup of the .NET Remoting TCP server
 * channel that derived Start methods call before starting their services.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// Processing service actions implementation
    /// </summary>
    internal abstract class ProcessingBase
    {
        #region Для потокобезопасности
        /// <summary>
        /// Serialises subscription changes on all three events, so concurrent += and -= calls do
        /// not lose handlers.
        /// </summary>
        private readonly object eventGuard = new object();
        #endregion

        /// <summary>
        /// A fixed channel name lets UnRegisterServerChannel find and remove the channel registered
        /// earlier.
        /// </summary>
        private const string TcpServerChannelName = "7FC6FFC3-5B04-4843-8C09-6C618D08AB24";


        #region Events Handlers fields
        private EventHandler<ProcessingInfoEventArgs> infoEventHandler;
        private EventHandler<ProcessingStartCycleEventArgs> startCycleEventHandler;
        private EventHandler<ProcessingStopCycleEventArgs> stopCycleEventHandler;
        #endregion

        #region Events
        /// <summary>
        /// События вызываемые сервисами.
        /// </summary>
        public event EventHandler<ProcessingInfoEventArgs> ProcessingInfo
        {
            add { lock (eventGuard) { infoEventHandler += value; } }
            remove { lock (eventGuard) { infoEventHandler -= value; } }
        }
        public event EventHandler<ProcessingStartCycleEventArgs> ProcessingStartCycle
        {
            add { lock (eventGuard) { startCycleEventHandler += value; } }
            remove { lock (eventGuard) { startCycleEventHandler -= value; } }
        }
        public event EventHandler<ProcessingStopCycleEventArgs> ProcessingStopCycle
        {
            add { lock (eventGuard) { stopCycleEventHandler += value; } }
            remove { lock (eventGuard) { stopCycleEventHandler -= value; } }
        }
        #endregion

        /// <summary>
        /// The base version returns an empty list. Derived classes may override it.
        /// </summary>
        public virtual List<ProcessingSyncInfo> CreateProcessingSyncClientsList()
        {
            return new List<ProcessingSyncInfo>();

        }

        public abstract void Start();
        public abstract void Stop();

        public abstract bool IsRunning { get; }
        public abstract bool IsRoot { get; }

        /// <summary>
        /// Copies the delegate to a local before the null check, so a concurrent unsubscribe cannot
        /// empty it between the check and the call. Handlers receive this object as sender.
        /// </summary>
        protected virtual void OnInfoEvent(object sender, ProcessingInfoEventArgs args)
        {
            EventHandler<ProcessingInfoEventArgs> handler = infoEventHandler;
            if (handler != null)
                handler(this, args);
        }

        protected virtual void OnStartCycleEvent(object sender, ProcessingStartCycleEventArgs args)
        {
            EventHandler<ProcessingStartCycleEventArgs> handler = startCycleEventHandler;
            if (handler != null)
                handler(this, args);
        }

        protected virtual void OnStopCycleEvent(object sender, ProcessingStopCycleEventArgs args)
        {
            EventHandler<ProcessingStopCycleEventArgs> handler = stopCycleEventHandler;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Custom remoting errors are turned off only once per process. The TCP channel is replaced
        /// only when the port differs from the last one, so a repeated call with the same port does
        /// nothing. Since prevPort starts at 0, a first call with port 0 registers no channel.
        /// </summary>
        protected static void RegisterServerChannel(int port)
        {
            if (!isConfigured)
            {
                RemotingConfiguration.CustomErrorsMode = CustomErrorsModes.Off;
                RemotingConfiguration.CustomErrorsEnabled(false);
                isConfigured = true;
            }
            if (prevPort != port)
            {
                // Removes any channel with the same name first, because registering a second
                // channel under the same name would clash.
                UnRegisterServerChannel();
                ChannelServices.RegisterChannel(new TcpServerChannel(TcpServerChannelName, port), false);
            }
            prevPort = port;
        }

        private static void UnRegisterServerChannel()
        {
            IChannel channel = ChannelServices.GetChannel(TcpServerChannelName);
            if (channel != null)
                ChannelServices.UnregisterChannel(channel);
        }

        /// <summary>
        /// Resets the static flags, so the first RegisterServerChannel call always configures
        /// remoting.
        /// </summary>
        static ProcessingBase()
        {
            isConfigured = false;
            prevPort = 0;
        }

        private static bool isConfigured;
        private static int prevPort;
    }
}
