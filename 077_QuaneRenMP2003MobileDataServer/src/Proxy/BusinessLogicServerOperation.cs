/*
 * Base for the per-operation handlers that BusinessLogicServer creates, fills with client, station
 * and context identity, and feeds packets through Process. Each instance has a private lock
 * object, exposed to subclasses as Guard, which both Dispose and CheckDisposed take. Because
 * Monitor locks are reentrant, a subclass can hold Guard across a whole Process call and still
 * call CheckDisposed. The Settings table is static, so one assignment serves every operation.
 * After Dispose, the identity accessors and LifeTime throw ObjectDisposedException.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
	/// <summary>
	/// Encapsulates data and methods related to processing one operation
	/// to being asked by client.
    /// Inherited classes should implement Process()
	/// </summary>
	public abstract class BusinessLogicServerOperation : IDisposable
	{
        /// <summary>
        /// Definis LifeTime infinity value.
        /// </summary>
        public static readonly int InfinityLifeTime = -1;

        #region private member
        /// <summary>
        /// Lock object for the dispose state and for subclass work; subclasses reach it through
        /// Guard instead of locking the instance itself.
        /// </summary>
        private object guard = new object();

        // Station ID
        private String stationID;

        // Client ID
        private String clientID;

        private int contextID;

        // Settings
        private static Hashtable settings = null;

        // Is disposed flag
        private bool isDisposed = false;

        // ClientInfo
        private SessionClientIDList.ClientInfo clientInfo;

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        protected BusinessLogicServerOperation()
        {            
        }

		/// <summary>
		/// Process packet recieved from client
		/// </summary>
		/// <param name="packet">Packet</param>
		/// <returns>Result</returns>
		public abstract Byte[] Process(Byte[] packet);

        /// <summary>
        /// Gets lifetime in seconds
        /// </summary>
        public virtual int LifeTime
        {
            get 
            {
                this.CheckDisposed();
                // The base value is 0, the same number BusinessLogicServer reports when it has no
                // operation; subclasses may override it, and InfinityLifeTime is -1.
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets ClientInfo
        /// </summary>
        public SessionClientIDList.ClientInfo ClientInfo
        {
            get
            {
                this.CheckDisposed();
                return clientInfo;
            }
            set
            {
                this.CheckDisposed();
                clientInfo = value;
            }
        }

		/// <summary>
		/// Sets ClientId
		/// </summary>
		public String ClientID
		{
            get 
			{ 
                this.CheckDisposed();
				return this.clientID; 
			}
            set
            {
                this.CheckDisposed();
                this.clientID = value;
            }
		}

        /// <summary>
        /// Sets service station ID
        /// </summary>
        public String StationID
        {
            get
            {
                this.CheckDisposed();
                return this.stationID;
            }
            set
            {
                this.CheckDisposed();
                this.stationID = value;
            }
        }

        /// <summary>
        /// Gets ContextID
        /// </summary>
        public int ContextID
        {
            get
            {
                this.CheckDisposed();
                return this.contextID;
            }
            set
            {
                this.CheckDisposed();
                this.contextID = value;
            }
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
            get { return BusinessLogicServerOperation.settings; }
            // Replacing the table affects all operations, but a subclass that caches an entry, as
            // OperServerProxy does, keeps the entry it read first.
            set { BusinessLogicServerOperation.settings = value; }
        }

        
        /// <summary>
        /// Marks this instance as disposed.
        /// </summary>
        public virtual void Dispose()
        {
            // Only sets the flag; OperServerProxy overrides this to close its connection first and
            // then calls this base version.
            lock (Guard)
            {
                this.isDisposed = true;
            }
        }

        /// <summary>
        /// Returns true if the object has been disposed.
        /// </summary>
        protected virtual bool IsDisposed
        {
            // Read without taking Guard; OperServerProxy reads it while already holding Guard.
            get { return this.isDisposed; }
        }

        protected virtual void CheckDisposed()
        {
            lock (this.Guard)
            {
                if (this.isDisposed)
                {
                    throw new ObjectDisposedException(this.GetType().ToString());
                }
            }
        }
        /// <summary>
        /// Ends cuttrent operation
        /// </summary>
        protected abstract void EndOperation();

        protected object Guard
        {
            get { return this.guard; }
        }
	}
}
