/*
 * Holds one client session and routes each incoming packet to a BusinessLogicServerOperation
 * instance that it creates and keeps. In Mobile Data Server mode, the packet's operation type
 * picks the class that handles it. That class is found by scanning the DLLs in the application's
 * base directory for an exported subclass that carries a matching ServerOperationAttribute, and
 * the result is cached in a static table shared by every session. In Mobile Proxy mode every
 * packet goes to OperServerProxy. The session's client, station, context and ClientInfo values are
 * copied into each new operation before its first Process call. After Dispose, the accessors,
 * GetState and Process throw ObjectDisposedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;
using QuaneRen.MP2003.MobileDataServer.ProxyDomains.ProxyDomain;
using QuaneRen.MP2003.MobileDataServer.Proxy;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{    
	/// <summary>
	/// Contain BusinessLogicServerOperation asked by client selected operation
	/// </summary>
	public sealed class BusinessLogicServer : IDisposable
	{
        /// <summary>
        /// Backing delegates for the public SessionFinished and OperationFailed events; they are
        /// null while no handler is attached, which the invokers check before calling.
        /// </summary>
        event EventHandler sessionFinished;
        event EventHandler operationFailed;

        #region Private members
        /// <summary>
        /// This class only stores this value and returns it through CurrLifeTime; any counting or
        /// comparison against LifeTime happens in code that sets it.
        /// </summary>
        private int currLifeTime = 0;

        // Client ID
        private String clientId;
        
        // Station ID
        private String stationID;

        // Execution context ID
        private int contextID;

        // ClientInfo
        private SessionClientIDList.ClientInfo clientInfo;

        // Is disposed flag
        private bool isDisposed = false;

        // Working mode of the session
        private readonly SessionManagerModeEnum mode;

        // Current operation
        private BusinessLogicServerOperation businessLogicOperation;

        // Flag to clear actual data
        private ManualResetEvent clearFlag = new ManualResetEvent(false);
        #endregion

        /// <summary>
        /// Static cache from operation type to implementing Type, shared by all sessions and locked
        /// during lookup; only successful lookups are stored, so an operation type that matched
        /// zero or several classes is scanned again on every request.
        /// </summary>
        private static Hashtable /*<PacketOperEnum, Type>*/ cashedTypes =
            new Hashtable();

		/// <summary>
		/// Default constructor
		/// </summary>
        public BusinessLogicServer(
            SessionManagerModeEnum mode,
            String clientId, String stationID, int contextID,
            SessionClientIDList.ClientInfo clientInfo)
        {
            // The values are only stored here and reach an operation when Process creates one; the
            // ClientInfo is passed by reference, so a later change to its SAreaID is seen by this
            // session and its operations alike.
            this.mode = mode;
            this.clientId = clientId;
            this.stationID = stationID;
            this.contextID = contextID;
            this.clientInfo = clientInfo;
        }

        #region Events Declaration
        public event EventHandler SessionFinished
        {
            add
            {
                sessionFinished += value;
            }
            remove
            {
                sessionFinished -= value;
            }
        }
        public event EventHandler OperationFailed
        {
            add
            {
                operationFailed += value;
            }
            remove
            {
                operationFailed -= value;
            }
        }
        #endregion
        #region Processing
		/// <summary>
		/// Process packet from client
		/// </summary>
        /// <param name="packet">Packet</param>
        /// <returns>Result</returns>
        public Byte[] Process(Byte[] packet)
        {
            Byte[] result = null;
            try
            {
                // A disposed session throws here, inside the try, so OperationFailed is raised for
                // that case as well.
                CheckDisposed();

                // Only this mode can switch operation mid-session: when the packet's type maps to
                // a different class than the current operation, the old instance is disposed and
                // dropped so the block below builds the new one; e.g. a session running the class
                // for type A that receives a type B packet disposes A's instance and creates B's.
                // Proxy mode keeps one OperServerProxy for the whole session.
                if (this.mode == SessionManagerModeEnum.eMobileDataServer)
                {
                    PacketOperEnum operationType =
                        (PacketOperEnum)DataCommonPackParser.GetOperationType(packet).Value;

                    if (this.businessLogicOperation != null
                        && this.businessLogicOperation.GetType() != this.BusinessLogicOperType(operationType)
                        )
                    {
                        this.businessLogicOperation.Dispose();
                        this.businessLogicOperation = null;
                    }                    
                }                

                // Reached on the first packet, or after the mode check above cleared the
                // operation; Activator.CreateInstance needs the chosen type to have a public
                // parameterless constructor.
                if (this.businessLogicOperation == null)
                {
                    PacketOperEnum operationType =
                        (PacketOperEnum)DataCommonPackParser.GetOperationType(packet).Value;

                    Type businessLogicType =
                        this.BusinessLogicOperType(operationType);
          
                    this.businessLogicOperation =
                        (BusinessLogicServerOperation)Activator.CreateInstance(businessLogicType);

                    // Identity must be assigned before Process, since the operation gets nothing
                    // else from this session.
                    this.businessLogicOperation.ClientID = this.clientId;
                    this.businessLogicOperation.StationID = this.stationID;
                    this.businessLogicOperation.ContextID = this.contextID;
                    this.businessLogicOperation.ClientInfo = this.clientInfo;
                                        
                }

                // Later packets of the same operation reuse this instance, so any state it keeps
                // between packets lasts until it is replaced or the session is disposed.
                result = this.businessLogicOperation.Process(packet);

            }
            catch (Exception)
            {
                // Any failure, whether in type lookup, creation or the operation's own Process,
                // notifies listeners and is then rethrown unchanged; the current operation is not
                // disposed here.
                OnOperationFailed();
                throw;
            }       

            return result;
        }
        #endregion        

        /// <summary>
        /// Gets line with more detail information about session
        /// </summary>
        public String GetState()
        {
            CheckDisposed();

            // The text is the localized client-ID label followed by the ID, plus the operation
            // label and the operation's full type name when an operation exists.
            StringBuilder buff = new StringBuilder();

            buff.Append(CultureStrings.ClientID);
            buff.Append(clientId);

            if (this.businessLogicOperation != null)
            {
                buff.Append(" ");
                buff.Append(CultureStrings.Operation);
                buff.Append(this.businessLogicOperation.GetType().ToString());                         
            }

            return buff.ToString();
        }

        /// <summary>
        /// Sets BusinessLogicServerOperation settings.
        /// </summary>
        /// <remarks>
        /// Settings passed to BusinessLogicServerOperation
        /// to access special methods.
        /// </remarks>
        /// <value>Settings to set.</value>
        public static Hashtable Settings
        {
            set
            {
                // Write-only forwarder to the static settings shared by all operations of every
                // session; OperServerProxy reads its entry from there once.
                BusinessLogicServerOperation.Settings = value;
            }
        }

        /// <summary>
        /// Gets object to clear actual data
        /// </summary>
        public ManualResetEvent ClearFlag
        {
            get
            {
                CheckDisposed();
                // This class never sets or resets the event; signaling it is up to whoever holds
                // the reference.
                return clearFlag;
            }
        }

        #region Operation LiferTime.
        /// <summary>
        /// Gets LifeTime in seconds
        /// </summary>
        public int LifeTime
        {
            get
            {
                CheckDisposed();

                // Before the first packet there is no operation, so 0 is reported; otherwise the
                // operation's own value is returned, where the base class gives 0 and defines
                // InfinityLifeTime as -1.
                if (this.businessLogicOperation == null)
                {
                    return 0;
                }

                return this.businessLogicOperation.LifeTime;
            }
        }

        /// <summary>
        /// Gets or sets current lifetime in seconds
        /// </summary>
        public int CurrLifeTime
        {
            get
            {
                CheckDisposed();
                return this.currLifeTime;
            }
            set
            {
                CheckDisposed();
                this.currLifeTime = value;
            }
        }
        #endregion
        #region Gets
        /// <summary>
        /// Gets client ID
        /// </summary>
        public String ClientId
        {
            get
            {
                CheckDisposed();
                return clientId;
            }
        }

        /// <summary>
        /// Gets service station ID
        /// </summary>
        public String StationID
        {
            get
            {
                CheckDisposed();
                return stationID;
            }
        }

        /// <summary>
        /// Gets ContextID
        /// </summary>
        public int ContextID
        {
            get
            {
                CheckDisposed();
                return contextID;
            }
        }

        /// <summary>
        /// Gets ClientInfo
        /// </summary>
        public SessionClientIDList.ClientInfo ClientInfo
        {
            get
            {
                CheckDisposed();
                return clientInfo;
            }
        }
        #endregion

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // The disposed flag is set in finally, so the session ends up disposed even if the
            // operation's Dispose throws; the operation reference is kept, so a second Dispose
            // calls the operation's Dispose again.
            try
            {
                if (this.businessLogicOperation != null)
                {
                    this.businessLogicOperation.Dispose();
                }
            }
            finally
            {
                isDisposed = true;
            }
        }

        #region event invokers

        /// <summary>
        /// Invokes event
        /// </summary>
        public void OnSessionFinished()
        {
            // Public so session management code can raise the event; it does no disposed check and
            // still works after Dispose.
            if (sessionFinished != null)
            {
                sessionFinished(this, new EventArgs());
            }
        }

        private void OnOperationFailed()
        {
            if (operationFailed != null)
            {
                operationFailed(this, new EventArgs());
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Selects the implementing type by session mode; an unrecognized mode throws
        /// BusinessLogicException, which Process reports as a failed operation.
        /// </summary>
        private Type BusinessLogicOperType(PacketOperEnum operationType)
        {
            switch (this.mode)
            {
                case SessionManagerModeEnum.eMobileDataServer:
                    return this.BusLogicOperTypeMobDataSrvMode(operationType);

                case SessionManagerModeEnum.eMobileProxy:
                    return this.BusLogicOperTypeProxyMode();

                default:
                    throw new BusinessLogicException(CultureStrings.UnknownSessionMode);

            }
          
        }

        private Type BusLogicOperTypeMobDataSrvMode(PacketOperEnum operationType)
        {
            // The whole scan runs under the lock, so concurrent sessions asking for uncached types
            // wait, and later callers get the cached result without loading any assemblies.
            lock (cashedTypes)
            {
                if (cashedTypes.ContainsKey(operationType))
                {
                    return (Type)cashedTypes[operationType];
                }
                
                List<Type> types = new List<Type>();
                // Every *.dll in the base directory is a candidate; files that fail to load, or
                // whose exported types cannot be listed, are skipped silently by the outer catch.
                DirectoryInfo directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                FileInfo [] dllFiles = directory.GetFiles("*.dll");
                Type operType = typeof(BusinessLogicServerOperation);
                foreach (FileInfo fileInfo in dllFiles)
                {
                    try
                    {
                        Assembly assembly = Assembly.LoadFile(fileInfo.FullName);
                        Type[] definedTypes = assembly.GetExportedTypes();
                        foreach (Type dt in definedTypes)
                        {
                            try
                            {
                                // IsSubclassOf also accepts indirect subclasses; the attribute
                                // lookup passes false, so an attribute declared only on a base
                                // class does not count.
                                if (!dt.IsSubclassOf(operType))
                                {
                                    continue;
                                }

                                ServerOperationAttribute attr =
                                    (ServerOperationAttribute)Attribute.GetCustomAttribute(
                                    dt, typeof(ServerOperationAttribute), false);

                                if (attr == null || attr.Operation != operationType)
                                {
                                    continue;
                                }

                                types.Add(dt);
                            }
                            catch (System.Exception)
                            {
                            }
                            
                        }
                    }
                    catch (System.Exception)
                    {
                        
                    }                
                }

                // Exactly one match is required; finding none and finding several both throw, and
                // neither outcome is cached.
                if (types.Count == 0)
                {
                    throw new BusinessLogicException(String.Format(
                        CultureStrings.InvalidOperation2, operationType));
                }
                else if (types.Count > 1)
                {
                    throw new BusinessLogicException(String.Format(
                        CultureStrings.FoundMultipleOperations, operationType));
                }

                cashedTypes[operationType] = types[0];
                return types[0];
            }

        }

        /// <summary>
        /// Proxy mode ignores the operation type and always forwards through OperServerProxy.
        /// </summary>
        private Type BusLogicOperTypeProxyMode()
        {
            return typeof(OperServerProxy);
        }

        private void CheckDisposed()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().ToString());
            }
        }

        #endregion
        
	}
}
