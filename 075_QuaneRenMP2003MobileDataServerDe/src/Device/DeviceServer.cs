/*
 * Abstract listening service. Concrete servers implement Start, Stop, IsServiceRunning and
 * GetState. They call OnAccept for each connected client and OnEnd when their worker thread
 * finishes, which raise AcceptEvent and EndEvent with the server as sender. DeviceManager relies
 * on that sender being the server.
 */
using System;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.Device 
{
    public abstract class DeviceServer
    {
        /// <summary>
        /// Carries the newly accepted client to AcceptEvent subscribers.
        /// </summary>
        public class AcceptEventArgs : System.EventArgs
        {
            protected readonly DeviceClient deviceClient;

            public AcceptEventArgs(DeviceClient deviceClient)
            {
                this.deviceClient = deviceClient;
            }

            public DeviceClient DeviceClient
            {
                get
                {
                    return this.deviceClient;
                }
            }
        }

        public delegate void AcceptEventHandler(object sender, AcceptEventArgs args);
        public event AcceptEventHandler AcceptEvent;

        public delegate void EndEventHandler(object sender, QuaneRen.Globals.Threads.SafeThread.EndEventArgs args);
        public event EndEventHandler EndEvent;


        protected DeviceServer()
        {
        }

        public abstract void Start();

        public abstract void Stop();

        public abstract bool IsServiceRunning
        {
            get;
        }

        /// <summary>
        /// Does nothing when no handler is attached; otherwise calls the handlers on the caller's
        /// thread.
        /// </summary>
        protected virtual void OnAccept(AcceptEventArgs args)
        {
            if (this.AcceptEvent != null)
            {
                this.AcceptEvent(this, args);
            }
        }

        protected virtual void OnEnd(QuaneRen.Globals.Threads.SafeThread.EndEventArgs args)
        {
            if (this.EndEvent != null)
            {
                this.EndEvent(this, args);
            }
        }

        public abstract string GetState();
    }
}
