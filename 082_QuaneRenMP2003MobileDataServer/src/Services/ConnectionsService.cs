/*
 * Wraps a session manager running in mobile data server mode and applies device connection and
 * client changes to it. Start passes the system id in a settings table, starts the session
 * manager, then registers and starts every configured connection; Stop reverses this and empties
 * the device list. Single-connection start and stop calls log failures instead of throwing, so one
 * failing device does not prevent the others from being handled. Session manager events are
 * exposed by forwarding add and remove straight to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Settings.Connections;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;
using QuaneRen.MP2003.MobileDataServer.Service;
using System.Collections.ObjectModel;
using static QuaneRen.MP2003.MobileDataServer.ProxyManager.SessionClientIDList;

namespace QuaneRen.MP2003.MobileDataServer.Services
{
    internal sealed class ConnectionsService
    {
        private SessionManager sessionManager;

        internal ConnectionsService()
        {
            this.sessionManager = new SessionManager(ProxyManager.SessionManagerModeEnum.eMobileDataServer);
        }

        internal void Start(ReadOnlyCollection<BaseConnectionSettings> tempConnections,int systemId)
        {
            if (tempConnections == null)
                throw new ArgumentNullException("tempConnections");

            // The settings table is keyed by the object's full type name, which
            // GetType().ToString() returns.
            Hashtable hashSettings = new Hashtable();

            Service.Common.ServiceSettingsCommon serviceSettings =
                new Service.Common.ServiceSettingsCommon(systemId);
            hashSettings[serviceSettings.GetType().ToString()] = serviceSettings;

            sessionManager.Settings = hashSettings;
            sessionManager.Start();
           
            // Clearing after the start leaves only the connections passed in registered.
            this.sessionManager.DeviceManager.Clear();
            

            for (int i = 0; i < tempConnections.Count; i++)
            {
                // Each connection is added even if its start then fails, so it can still be
                // started later through StartDeviceConnection.
                this.AddDeviceConnection(tempConnections[i]);
                this.StartDeviceConnection(tempConnections[i]);
            }            
        }

        internal void AddDeviceConnection(BaseConnectionSettings connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            this.sessionManager.DeviceManager.Add(connection.DeviceServer);            
        }

        internal void StartDeviceConnection(BaseConnectionSettings connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            try
            {
                // DeviceServer.Start runs only when the settings object's StartDeviceConnection
                // returns true. Failures are logged and not rethrown, so callers get no error.
                if(connection.StartDeviceConnection())
                    connection.DeviceServer.Start();
                
            }
            catch(Exception e)
            {
                Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));                    
            }
        }

        internal void StartAllDeviceConnections(ReadOnlyCollection<BaseConnectionSettings> tempConnections)
        {
            if (tempConnections == null)
                throw new ArgumentNullException("tempConnections");

            foreach (BaseConnectionSettings c in tempConnections)
                this.StartDeviceConnection(c);
        }

        internal void Stop(ReadOnlyCollection<BaseConnectionSettings> tempConnections)
        {
            if (tempConnections == null)
                throw new ArgumentNullException("tempConnections");

            // The session manager is stopped before the individual device connections.
            this.sessionManager.Stop();
            
            foreach(BaseConnectionSettings c in tempConnections)
                this.StopDeviceConnection(c);

            this.sessionManager.DeviceManager.Clear();
        }

        internal void RemoveDeviceConnection(BaseConnectionSettings connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            // A started connection must be stopped before it can be removed.
            if (connection.DeviceConnectionState == DeviceConnectionState.Started)
                throw new MDSException(CultureStrings.DeviceConnectionStarted);

            this.sessionManager.DeviceManager.Remove(connection.DeviceServer); 
        }

        internal void StopDeviceConnection(BaseConnectionSettings connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            try
            {
                // Connections not in the Started state are skipped, and DeviceServer.Stop runs
                // only when the settings object's StopDeviceConnection returns true.
                if (connection.DeviceConnectionState == DeviceConnectionState.Started && connection.StopDeviceConnection())
                    connection.DeviceServer.Stop();
            }
            catch(Exception e)
            {
                Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));                            
            }
        }

        internal void StopAllDeviceConnections(ReadOnlyCollection<BaseConnectionSettings> tempConnections)
        {
            if (tempConnections == null)
                throw new ArgumentNullException("tempConnections");

            foreach (BaseConnectionSettings c in tempConnections)
                this.StopDeviceConnection(c);
        }

        #region NotificationsServices

        internal event SessionManager.EndDeviceEventHandler EndDevice
        {
            add
            {
                this.sessionManager.EndDeviceEvent += value;
            }
            remove
            {
                this.sessionManager.EndDeviceEvent -= value;
            }
        }

        internal void AddClient(string clientId, int sArea)
        {
            // An empty id is also rejected with ArgumentNullException, not only null.
            if (string.IsNullOrEmpty(clientId))
                throw new ArgumentNullException("clientId");

            this.sessionManager.SessionClientIDList[clientId] =
                new ClientInfo(sArea);
        }

        internal bool ClientExists(string clientId)
        {
            if (string.IsNullOrEmpty(clientId))
                throw new ArgumentNullException("clientId");

            return this.sessionManager.SessionClientIDList.Contains(clientId);
        }

        internal void RemoveClient(string clientId)
        {
            if (string.IsNullOrEmpty(clientId))
                throw new ArgumentNullException("clientId");

            // Unlike AddClient, an unknown id throws MDSException here.
            if (!this.ClientExists(clientId))
                throw new MDSException(CultureStrings.ClientDoesNotExists);

            this.sessionManager.SessionClientIDList.Remove(clientId);
        }

        internal event SessionServer.RegisterClientEventHandler ClientSessionStarted
        {
            add
            {
                this.sessionManager.RegisterClientEvent += value;
            }
            remove
            {
                this.sessionManager.RegisterClientEvent -= value;
            }
        }

        internal event SessionManager.EndSessionEventHandler ClientSessionEnded
        {
            add
            {
                this.sessionManager.EndSessionEvent += value;                
            }
            remove
            {
                this.sessionManager.EndSessionEvent -= value;                
            }
        }

        #endregion
        
    }
}
