/*
 * Connects a COM object's connection-point events to .NET delegates. A caller builds
 * IRegulaReaderEvents_EventProvider around an object that exposes IConnectionPointContainer. The
 * first handler added looks up the connection point for the event interface. Each added handler
 * then gets its own IRegulaReaderEvents_SinkHelper, which is advised on that point and keeps the
 * cookie it returns. When the source raises an event it calls every advised sink, and each sink
 * forwards only to the single delegate it holds. Removing the last handler releases the connection
 * point, so a later add starts again from Init.
 */
namespace READERDEMO
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    ///IRegulaReaderEvents_SinkHelper
    ///</summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class IRegulaReaderEvents_SinkHelper : IRegulaReaderEvents
    {
        
        /// <summary>
        /// Delegate slots. A sink built by the provider fills exactly one of these twelve fields,
        /// so an incoming event is forwarded only by the sink whose slot matches and is ignored by
        /// all the others.
        /// </summary>
        public READERDEMO.IRegulaReaderEvents_OnNotificationOpticalEventHandler m_OnNotificationOpticalDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnNotificationRFIDEventHandler m_OnNotificationRFIDDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnResultReadyEventHandler m_OnResultReadyDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnPassiveAuthenticationEventHandler m_OnPassiveAuthenticationDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnTerminalAuthenticationEventHandler m_OnTerminalAuthenticationDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnProcessingFinishedEventHandler m_OnProcessingFinishedDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnRFIDRequestEventHandler m_OnRFIDRequestDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnResultReadyXMLEventHandler m_OnResultReadyXMLDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnProcessingStartedEventHandler m_OnProcessingStartedDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnImageReadyEventHandler m_OnImageReadyDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnVideoDetectionFrameEventHandler m_OnVideoDetectionFrameDelegate;
        
        public READERDEMO.IRegulaReaderEvents_OnExtPortraitRequestEventHandler m_OnExtPortraitRequestDelegate;
        
        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise for this sink. The remove methods pass it to
        /// Unadvise to detach exactly this sink. It stays 0 until the provider stores the real
        /// value right after Advise.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Called by the COM source with two integers. It passes them unchanged to the stored
        /// delegate and does nothing when this sink was created for a different event.
        /// </summary>
        public void OnNotificationOptical(int a, int b)
        {
            if ((this.m_OnNotificationOpticalDelegate != null))
            {
                this.m_OnNotificationOpticalDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// Same forwarding as the optical notification, through the RFID slot. In a sink created
        /// for any other event this slot stays null and the call is dropped.
        /// </summary>
        public void OnNotificationRFID(int a, int b)
        {
            if ((this.m_OnNotificationRFIDDelegate != null))
            {
                this.m_OnNotificationRFIDDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// Forwards the single integer argument. With two result handlers added, the source calls
        /// two sinks, so each handler runs once per event.
        /// </summary>
        public void OnResultReady(int a)
        {
            if ((this.m_OnResultReadyDelegate != null))
            {
                this.m_OnResultReadyDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// All three arguments arrive as object and are handed on without conversion or inspection,
        /// so the handler must know their runtime types.
        /// </summary>
        public void OnPassiveAuthentication(object a, object b, object c)
        {
            if ((this.m_OnPassiveAuthenticationDelegate != null))
            {
                this.m_OnPassiveAuthenticationDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// Mixed signature: an integer first, then two objects passed through as received.
        /// </summary>
        public void OnTerminalAuthentication(int a, object b, object c)
        {
            if ((this.m_OnTerminalAuthenticationDelegate != null))
            {
                this.m_OnTerminalAuthenticationDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// Parameterless event. The delegate is simply invoked when this sink was created for it.
        /// </summary>
        public void OnProcessingFinished()
        {
            if ((this.m_OnProcessingFinishedDelegate != null))
            {
                this.m_OnProcessingFinishedDelegate();
                return;
            }
        }
        
        /// <summary>
        /// Passes one object argument on unchanged to the handler stored in this sink.
        /// </summary>
        public void OnRFIDRequest(object a)
        {
            if ((this.m_OnRFIDRequestDelegate != null))
            {
                this.m_OnRFIDRequestDelegate(a);
                return;
            }
        }
        
        /// <summary>
        /// Forwards an integer and an object in the same order the source supplies them.
        /// </summary>
        public void OnResultReadyXML(int a, object b)
        {
            if ((this.m_OnResultReadyXMLDelegate != null))
            {
                this.m_OnResultReadyXMLDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// Parameterless, like the finished notification. A sink created for another event ignores
        /// it.
        /// </summary>
        public void OnProcessingStarted()
        {
            if ((this.m_OnProcessingStartedDelegate != null))
            {
                this.m_OnProcessingStartedDelegate();
                return;
            }
        }
        
        /// <summary>
        /// Forwards two integers unchanged to the stored handler.
        /// </summary>
        public void OnImageReady(int a, int b)
        {
            if ((this.m_OnImageReadyDelegate != null))
            {
                this.m_OnImageReadyDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// Same argument shape as the terminal authentication event: one integer followed by two
        /// objects.
        /// </summary>
        public void OnVideoDetectionFrame(int a, object b, object c)
        {
            if ((this.m_OnVideoDetectionFrameDelegate != null))
            {
                this.m_OnVideoDetectionFrameDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// Last of the twelve callbacks. It takes no arguments and forwards only when its slot is
        /// set.
        /// </summary>
        public void OnExtPortraitRequest()
        {
            if ((this.m_OnExtPortraitRequestDelegate != null))
            {
                this.m_OnExtPortraitRequestDelegate();
                return;
            }
        }
        
        /// <summary>
        /// Internal, so sinks are created only within this assembly; here the provider's add
        /// methods create them. The constructor starts with cookie 0 and every slot null, so each
        /// callback is a no-op until the provider assigns one delegate.
        /// </summary>
        internal IRegulaReaderEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnNotificationOpticalDelegate = null;
            this.m_OnNotificationRFIDDelegate = null;
            this.m_OnResultReadyDelegate = null;
            this.m_OnPassiveAuthenticationDelegate = null;
            this.m_OnTerminalAuthenticationDelegate = null;
            this.m_OnProcessingFinishedDelegate = null;
            this.m_OnRFIDRequestDelegate = null;
            this.m_OnResultReadyXMLDelegate = null;
            this.m_OnProcessingStartedDelegate = null;
            this.m_OnImageReadyDelegate = null;
            this.m_OnVideoDetectionFrameDelegate = null;
            this.m_OnExtPortraitRequestDelegate = null;
        }
    }
    
    /// <summary>
    ///IRegulaReaderEvents_EventProvider
    ///</summary>
    internal sealed partial class IRegulaReaderEvents_EventProvider : READERDEMO.IRegulaReaderEvents_Event, IDisposable
    {
        /// <summary>
        /// Container supplied to the constructor. Only Init uses it, to look up the connection
        /// point.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Sinks currently advised, one per added handler, in the order they were added. It is null
        /// before the first add and again after the last removal.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Connection point shared by every sink. A null value means "not initialized", which each
        /// add method tests before calling Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for the event interface by the IID built from the sixteen
        /// bytes below, stores it, and starts an empty sink list. It runs under the caller's lock,
        /// on the first add and again after a full reset.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            System.Guid g = new System.Guid(new byte[] {
                        36,
                        182,
                        156,
                        162,
                        23,
                        222,
                        72,
                        72,
                        135,
                        87,
                        14,
                        96,
                        16,
                        93,
                        72,
                        242});
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out pCP);
            this.m_ConnectionPoint = ((IConnectionPoint)(pCP));
            // The list is created here rather than in the constructor, so it exists exactly while
            // a connection point is held.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Locks, initializes lazily, creates a new sink, advises it, then records its cookie and
        /// delegate and stores it. Adding the same delegate twice yields two sinks and two
        /// advisories, so it runs twice per event until it is removed twice.
        /// </summary>
        public void add_OnNotificationOptical(READERDEMO.IRegulaReaderEvents_OnNotificationOpticalEventHandler a)
        {
            // The monitor on the provider instance serializes every add and remove, so Init and
            // the list changes never interleave. The finally block releases it even when Advise
            // throws.
            System.Threading.Monitor.Enter(this);
            try
            {
                // A null connection point means either no handler was ever added or the last one
                // was removed. Either way, Init restores both shared fields.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                h.m_OnNotificationOpticalDelegate = a;
                // If Advise threw, this line is never reached. The list therefore only holds sinks
                // that were advised and have a cookie.
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Scans the sinks in order and detaches the first one whose optical slot equals a.
        /// Delegate equality compares target and method, so an equivalent delegate created later
        /// also matches. An unknown handler leaves everything unchanged.
        /// </summary>
        public void remove_OnNotificationOptical(READERDEMO.IRegulaReaderEvents_OnNotificationOpticalEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // Before any add, or after the last removal, the list is null and removal is a
                // silent no-op.
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The count before removal serves as both the loop bound and the test for
                    // whether this is the last sink.
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnNotificationOpticalDelegate != null) 
                                    && helper.m_OnNotificationOpticalDelegate.Equals(a)))
                        {
                            // The break right after RemoveAt means the shifted indexes of later
                            // elements are never read.
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise with the stored cookie tells the source to stop calling
                            // this sink. The list entry is already gone at this point.
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Example: with one RFID sink and one optical sink, c is 2, so
                            // removing the optical handler keeps the connection point for the RFID
                            // one. Removing that one next sees c = 1 and triggers the release.
                            if ((c <= 1))
                            {
                                // Drops the runtime wrapper's reference to the connection point.
                                // Nulling both fields makes the next add call Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same sequence as the optical add, but it fills the RFID slot. Sinks for different events
        /// share one connection point and one list.
        /// </summary>
        public void add_OnNotificationRFID(READERDEMO.IRegulaReaderEvents_OnNotificationRFIDEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // Only this slot is set, so the sink answers RFID notifications and ignores the
                // other eleven callbacks.
                h.m_OnNotificationRFIDDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Matches on the RFID slot only. A sink created for another event never matches here, even
        /// if its own slot holds the same delegate.
        /// </summary>
        public void remove_OnNotificationRFID(READERDEMO.IRegulaReaderEvents_OnNotificationRFIDEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnNotificationRFIDDelegate != null) 
                                    && helper.m_OnNotificationRFIDDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise runs after RemoveAt. If it throws, the sink is already out
                            // of the list, but the lock is still released.
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((c <= 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a result handler. The connection point is found once and reused by every later add
        /// until the last handler is removed.
        /// </summary>
        public void add_OnResultReady(READERDEMO.IRegulaReaderEvents_OnResultReadyEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // A sink holds one delegate. Multicast combining is never used here; each handler
                // is registered separately with the source.
                h.m_OnResultReadyDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes at most one result sink per call, the first equal match in add order.
        /// </summary>
        public void remove_OnResultReady(READERDEMO.IRegulaReaderEvents_OnResultReadyEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnResultReadyDelegate != null) 
                                    && helper.m_OnResultReadyDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // The last-sink test uses the count of all sinks, not only result
                            // sinks. Removing the only result handler while other events still
                            // have handlers keeps the connection point.
                            if ((c <= 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a handler for the three-object event using the same lazy Init and per-handler
        /// advisory.
        /// </summary>
        public void add_OnPassiveAuthentication(READERDEMO.IRegulaReaderEvents_OnPassiveAuthenticationEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                // The cookie comes back through the out parameter and is stored on the sink so
                // that the matching remove can Unadvise it.
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                h.m_OnPassiveAuthenticationDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Searches only the passive authentication slot of each sink.
        /// </summary>
        public void remove_OnPassiveAuthentication(READERDEMO.IRegulaReaderEvents_OnPassiveAuthenticationEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnPassiveAuthenticationDelegate != null) 
                                    && helper.m_OnPassiveAuthenticationDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((c <= 1))
                            {
                                // Example: if this is the sole sink, c = 1, so the connection
                                // point is released and the list becomes null even though the loop
                                // has just run over it.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a handler for the integer-plus-two-objects event. Each call costs one Advise on the
        /// shared connection point.
        /// </summary>
        public void add_OnTerminalAuthentication(READERDEMO.IRegulaReaderEvents_OnTerminalAuthenticationEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // The delegate is stored after the cookie, which matches the order in every other
                // add.
                h.m_OnTerminalAuthenticationDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same removal logic, keyed on the terminal authentication slot.
        /// </summary>
        public void remove_OnTerminalAuthentication(READERDEMO.IRegulaReaderEvents_OnTerminalAuthenticationEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnTerminalAuthenticationDelegate != null) 
                                    && helper.m_OnTerminalAuthenticationDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((c <= 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a parameterless handler. Nothing is invoked during registration itself.
        /// </summary>
        public void add_OnProcessingFinished(READERDEMO.IRegulaReaderEvents_OnProcessingFinishedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // The sink will respond only to the finished notification.
                h.m_OnProcessingFinishedDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removal for the parameterless finished event. Delegate equality works the same as for
        /// events with arguments.
        /// </summary>
        public void remove_OnProcessingFinished(READERDEMO.IRegulaReaderEvents_OnProcessingFinishedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnProcessingFinishedDelegate != null) 
                                    && helper.m_OnProcessingFinishedDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((c <= 1))
                            {
                                // Releasing here is the only place the provider gives up the
                                // connection point apart from Dispose.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a handler for the single-object request event.
        /// </summary>
        public void add_OnRFIDRequest(READERDEMO.IRegulaReaderEvents_OnRFIDRequestEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // The object argument of later calls reaches this delegate unchanged through the
                // sink.
                h.m_OnRFIDRequestDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first sink whose request slot equals a. Later duplicates stay advised.
        /// </summary>
        public void remove_OnRFIDRequest(READERDEMO.IRegulaReaderEvents_OnRFIDRequestEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnRFIDRequestDelegate != null) 
                                    && helper.m_OnRFIDRequestDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Detaches only this one sink; other sinks for the same event keep
                            // receiving calls.
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((c <= 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a handler for the integer-and-object result event.
        /// </summary>
        public void add_OnResultReadyXML(READERDEMO.IRegulaReaderEvents_OnResultReadyXMLEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // This sink is independent of any plain result sink, so both kinds of handler can
                // be registered at once.
                h.m_OnResultReadyXMLDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Searches only the XML result slot, so removing a plain result handler never affects this
        /// event.
        /// </summary>
        public void remove_OnResultReadyXML(READERDEMO.IRegulaReaderEvents_OnResultReadyXMLEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnResultReadyXMLDelegate != null) 
                                    && helper.m_OnResultReadyXMLDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((c <= 1))
                            {
                                // Once released, the connection point is not used again until Init
                                // finds it anew.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a parameterless started handler with the same locking and lazy setup as the other
        /// adds.
        /// </summary>
        public void add_OnProcessingStarted(READERDEMO.IRegulaReaderEvents_OnProcessingStartedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // The sink ignores every callback except the started notification.
                h.m_OnProcessingStartedDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removal keyed on the started slot. The lock is held for the whole scan and unadvise.
        /// </summary>
        public void remove_OnProcessingStarted(READERDEMO.IRegulaReaderEvents_OnProcessingStartedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnProcessingStartedDelegate != null) 
                                    && helper.m_OnProcessingStartedDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((c <= 1))
                            {
                                // Example: adding started and finished handlers, then removing
                                // finished (c = 2) and started (c = 1), releases the point only on
                                // the second call.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a handler for the two-integer image event.
        /// </summary>
        public void add_OnImageReady(READERDEMO.IRegulaReaderEvents_OnImageReadyEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // Each image handler gets its own sink, so the source calls each one separately
                // per event.
                h.m_OnImageReadyDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first image sink whose delegate equals a.
        /// </summary>
        public void remove_OnImageReady(READERDEMO.IRegulaReaderEvents_OnImageReadyEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnImageReadyDelegate != null) 
                                    && helper.m_OnImageReadyDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Any error from Unadvise propagates to the caller after the finally
                            // block exits the monitor.
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((c <= 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a handler for the video frame event (integer plus two objects).
        /// </summary>
        public void add_OnVideoDetectionFrame(READERDEMO.IRegulaReaderEvents_OnVideoDetectionFrameEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // The object arguments of later frames are passed through this delegate without
                // conversion.
                h.m_OnVideoDetectionFrameDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same search and cleanup as the other removes, keyed on the video frame slot.
        /// </summary>
        public void remove_OnVideoDetectionFrame(READERDEMO.IRegulaReaderEvents_OnVideoDetectionFrameEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnVideoDetectionFrameDelegate != null) 
                                    && helper.m_OnVideoDetectionFrameDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // A count of 1 means this frame sink was the only sink of any kind
                            // still advised.
                            if ((c <= 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a parameterless handler, the last of the twelve add accessors.
        /// </summary>
        public void add_OnExtPortraitRequest(READERDEMO.IRegulaReaderEvents_OnExtPortraitRequestEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                READERDEMO.IRegulaReaderEvents_SinkHelper h = new READERDEMO.IRegulaReaderEvents_SinkHelper();
                int dwCookie = 0;
                this.m_ConnectionPoint.Advise(h, out dwCookie);
                h.m_dwCookie = dwCookie;
                // The sink answers only the external portrait request callback.
                h.m_OnExtPortraitRequestDelegate = a;
                this.m_aEventSinkHelpers.Add(h);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removal for the external portrait request slot. A null or unknown handler finds no match
        /// and changes nothing.
        /// </summary>
        public void remove_OnExtPortraitRequest(READERDEMO.IRegulaReaderEvents_OnExtPortraitRequestEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int c = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (
                    ; (index < c); 
                    index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnExtPortraitRequestDelegate != null) 
                                    && helper.m_OnExtPortraitRequestDelegate.Equals(a)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((c <= 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // After this, the list is null, so a further remove returns at
                                // once until a new add calls Init.
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Only stores the container; no COM call is made until the first add. The cast throws
        /// InvalidCastException when a is a non-null object that does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public IRegulaReaderEvents_EventProvider(object a)
        {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(a));
        }
        
        /// <summary>
        /// Runs the finalization logic directly, then tells the garbage collector not to run it
        /// again for this object.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    ///CDocFormat
    ///</summary>
    [System.Runtime.InteropServices.GuidAttribute("62D935BE-53CB-48BF-8A2E-58B9E5759956")]
    public enum CDocFormat
    {
        /// <summary>
        ///dfID1
        ///</summary>
        dfID1 = 0,
        
        /// <summary>
        ///dfID2
        ///</summary>
        dfID2 = 1,
        
        /// <summary>
        ///dfID3
        ///</summary>
        dfID3 = 2,
        
        /// <summary>
        ///dfNON
        ///</summary>
        dfNON = 3,
        
        /// <summary>
        ///dfA4
        ///</summary>
        dfA4 = 4,
        
        /// <summary>
        ///dfID3_x2
        ///</summary>
        dfID3_x2 = 5,
        
        /// <summary>
        ///dfID1_90
        ///</summary>
        dfID1_90 = 10,
        
        /// <summary>
        ///dfID1_180
        ///</summary>
        dfID1_180 = 11,
        
        /// <summary>
        ///dfID1_270
        ///</summary>
        dfID1_270 = 12,
        
        /// <summary>
        ///dfID2_180
        ///</summary>
        dfID2_180 = 13,
        
        /// <summary>
        ///dfID3_180
        ///</summary>
        dfID3_180 = 14,
        
        /// <summary>
        ///dfCustom
        ///</summary>
        dfCustom = 1000,
        
        /// <summary>
        ///dfPhoto
        ///</summary>
        dfPhoto = 1001,
        
        /// <summary>
        ///dfFlexible
        ///</summary>
        dfFlexible = 1002,
    }
}
