/*
 * Holds an ordered list of DeviceServer instances, starts, stops and queries them as a group or by
 * index, and relays each server's accept and end events as its own events tagged with the server
 * that raised them. Every list operation locks the list's SyncRoot. Adding, inserting or replacing
 * a server subscribes the manager's handlers and removing unsubscribes them, so only servers in
 * the list reach AcceptEvent and EndDeviceEvent. Handlers run on whatever thread the server raises
 * its event on.
 */
using System;
using System.Net.Sockets;
using System.Collections;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.Device 
{
    public class DeviceManager
    {
        /// <summary>
        /// Adds the DeviceServer that accepted the client, so a subscriber can tell which service
        /// the new client came from.
        /// </summary>
        public class AcceptEventArgs : DeviceServer.AcceptEventArgs
        {
            protected readonly DeviceServer deviceServer;

            public AcceptEventArgs(DeviceClient deviceClient, DeviceServer deviceServer)
                : base(deviceClient)
            {
                this.deviceServer = deviceServer;
            }

            public DeviceServer DeviceServer
            {
                get
                {
                    return this.deviceServer;
                }
            }
        }

        public delegate void AcceptEventHandler(object sender, AcceptEventArgs args);
        public event AcceptEventHandler AcceptEvent;

        /// <summary>
        /// Carries the SafeThread error flag and exception together with the server whose thread
        /// ended.
        /// </summary>
        public class EndDeviceEventArgs : QuaneRen.Globals.Threads.SafeThread.EndEventArgs
        {
            protected readonly DeviceServer deviceServer;

            public EndDeviceEventArgs(bool isErr, System.Exception exception, DeviceServer deviceServer)
                : base(isErr, exception)
            {
                this.deviceServer = deviceServer;
            }

            public DeviceServer DeviceServer
            {
                get
                {
                    return this.deviceServer;
                }
            }
        }

        public delegate void EndDeviceEventHandler(object sender, EndDeviceEventArgs args);
        public event EndDeviceEventHandler EndDeviceEvent;

        private ArrayList deviceList = new ArrayList();

        public DeviceManager()
        {
        }


        /// <summary>
        /// Starts servers in list order while holding the lock. If one throws, as IrDAServer does
        /// when already running, the loop stops and later servers stay unstarted.
        /// </summary>
        public void StartService()
        {
            lock (this.deviceList.SyncRoot)
            {
                foreach (DeviceServer device in this.deviceList)
                {
                    device.Start();
                }
            }
        }


        /// <summary>
        /// An index outside 0..Count-1 throws from the ArrayList indexer before any server is
        /// touched; the other index-based members behave the same.
        /// </summary>
        public void StartService(int serviceIndex)
        {
            DeviceServer device = null;

            lock (this.deviceList.SyncRoot)
            {
                device = (DeviceServer)this.deviceList[serviceIndex];
                device.Start();
            }
        }

        /// <summary>
        /// IrDAServer.Stop waits until its thread ends, so this call blocks until each server in
        /// turn has finished.
        /// </summary>
        public void StopService()
        {
            lock (this.deviceList.SyncRoot)
            {
                foreach (DeviceServer device in this.deviceList)
                {
                    device.Stop();
                }
            }
        }


        public void StopService(int serviceIndex)
        {
            DeviceServer device = null;

            lock (this.deviceList.SyncRoot)
            {
                device = (DeviceServer)this.deviceList[serviceIndex];
                device.Stop();
            }
        }

        public bool IsServiceRunning(int serviceIndex)
        {
            bool result = false;
            DeviceServer device = null;

            lock (this.deviceList.SyncRoot)
            {
                device = (DeviceServer)this.deviceList[serviceIndex];
                result = device.IsServiceRunning;
            }
            return result;
        }

        /// <summary>
        /// The loop condition ends the scan at the first running server; an empty list yields
        /// false.
        /// </summary>
        public bool IsServiceRunning()
        {
            bool result = false;

            lock (this.deviceList.SyncRoot)
            {
                for (int i = 0; (i < this.deviceList.Count) && !result; i++)
                {
                    result = ((DeviceServer)this.deviceList[i]).IsServiceRunning;
                }
            }
            return result;
        }


        /// <summary>
        /// Adding the same server twice subscribes its handlers twice, so each of its events is
        /// then relayed twice.
        /// </summary>
        public void Add(DeviceServer device)
        {
            lock (this.deviceList.SyncRoot)
            {
                this.deviceList.Add(device);
                device.AcceptEvent += new DeviceServer.AcceptEventHandler(this.OnDeviceAccept);
                device.EndEvent += new DeviceServer.EndEventHandler(this.OnEndDeviceEvent);
            }
        }


        public void Insert(int serviceIndex, DeviceServer device)
        {
            lock (this.deviceList.SyncRoot)
            {
                this.deviceList.Insert(serviceIndex, device);
                device.AcceptEvent += new DeviceServer.AcceptEventHandler(this.OnDeviceAccept);
                device.EndEvent += new DeviceServer.EndEventHandler(this.OnEndDeviceEvent);
            }
        }

        public DeviceServer GetAt(int serviceIndex)
        {
            DeviceServer result = null;

            lock (this.deviceList.SyncRoot)
            {
                result = (DeviceServer)this.deviceList[serviceIndex];
            }
            return result;
        }

        /// <summary>
        /// Unsubscribes the old server before its slot is overwritten and subscribes the new one
        /// after, so the replaced server's events stop reaching the manager. Removal with a new
        /// delegate instance works because delegates compare equal by target and method.
        /// </summary>
        public void SetAt(int serviceIndex, DeviceServer device)
        {
            DeviceServer backupDevice = null;

            lock (this.deviceList.SyncRoot)
            {
                backupDevice = (DeviceServer)this.deviceList[serviceIndex];
                backupDevice.AcceptEvent -= new DeviceServer.AcceptEventHandler(this.OnDeviceAccept);
                backupDevice.EndEvent -= new DeviceServer.EndEventHandler(this.OnEndDeviceEvent);
                this.deviceList[serviceIndex] = device;
                device.AcceptEvent += new DeviceServer.AcceptEventHandler(this.OnDeviceAccept);
                device.EndEvent += new DeviceServer.EndEventHandler(this.OnEndDeviceEvent);
            }
        }


        public void RemoveAt(int serviceIndex)
        {
            DeviceServer device = null;

            lock (this.deviceList.SyncRoot)
            {
                device = (DeviceServer)this.deviceList[serviceIndex];
                this.deviceList.RemoveAt(serviceIndex);
                device.AcceptEvent -= new DeviceServer.AcceptEventHandler(this.OnDeviceAccept);
                device.EndEvent -= new DeviceServer.EndEventHandler(this.OnEndDeviceEvent);
            }
        }


        /// <summary>
        /// ArrayList.Remove drops only the first matching entry and does nothing if the server is
        /// absent; removing a handler that is not attached is likewise a no-op.
        /// </summary>
        public void Remove(DeviceServer device)
        {
            lock (this.deviceList.SyncRoot)
            {
                this.deviceList.Remove(device);
                device.AcceptEvent -= new DeviceServer.AcceptEventHandler(this.OnDeviceAccept);
                device.EndEvent -= new DeviceServer.EndEventHandler(this.OnEndDeviceEvent);
            }
        }


        /// <summary>
        /// Unsubscribes every server before emptying the list, since after Clear the references
        /// needed to unsubscribe are gone.
        /// </summary>
        public void Clear()
        {
            lock (this.deviceList.SyncRoot)
            {
                foreach (DeviceServer device in this.deviceList)
                {
                    device.AcceptEvent -= new DeviceServer.AcceptEventHandler(this.OnDeviceAccept);
                    device.EndEvent -= new DeviceServer.EndEventHandler(this.OnEndDeviceEvent);
                }
                this.deviceList.Clear();
            }
        }


        public int Count
        {
            get
            {
                int res = 0;

                lock (this.deviceList.SyncRoot)
                {
                    res = this.deviceList.Count;
                }
                return res;
            }
        }


        /// <summary>
        /// Raises AcceptEvent with this manager as sender; does nothing when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnAccept(AcceptEventArgs args)
        {
            if (this.AcceptEvent != null)
            {
                this.AcceptEvent(this, args);
            }
        }

        protected virtual void OnEndDevice(EndDeviceEventArgs args)
        {
            if (this.EndDeviceEvent != null)
            {
                this.EndDeviceEvent(this, args);
            }
        }

        /// <summary>
        /// The sender is the DeviceServer itself, passed by DeviceServer.OnAccept; the client is
        /// rewrapped together with that server into the manager's argument type.
        /// </summary>
        private void OnDeviceAccept(object sender, DeviceServer.AcceptEventArgs args)
        {
            DeviceServer device = (DeviceServer)sender;
            this.OnAccept(new AcceptEventArgs(args.DeviceClient, device));
        }

        /// <summary>
        /// Same rewrapping for thread end: the error flag and exception are copied and the
        /// originating server is added.
        /// </summary>
        private void OnEndDeviceEvent(object sender, QuaneRen.Globals.Threads.SafeThread.EndEventArgs args)
        {
            DeviceServer device = (DeviceServer)sender;
            this.OnEndDevice(new EndDeviceEventArgs(args.IsErr, args.Exception, device));
        }

    }

}
