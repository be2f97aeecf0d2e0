/*
 * Maps the reader component's COM event interface onto .NET events. IRegulaReaderEvents is the
 * dispatch interface the connection point calls. IRegulaReaderEvents_Event exposes each of its
 * methods as an event with a matching delegate. The event provider's add and remove accessors
 * forward to add_ and remove_ methods defined in the other part of the partial class. Finalize
 * unadvises every sink helper in its list and then releases the connection point.
 */
namespace READERDEMO
{
    using System;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The outgoing (event) interface of the READERDEMO RegulaReader component, as the sink helper
    /// implements it and the connection point calls it. Its IID is the one the event provider asks
    /// the component for.
    /// </summary>
    [ComImport]
    [Guid("A29CB624-DE17-4848-8757-0E60105D48F2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface IRegulaReaderEvents
    {
        /// <summary>
        /// Calls arrive by DISPID through IDispatch, so each DispId must stay the same as the
        /// component's; reordering the methods changes nothing, but renumbering breaks delivery.
        /// </summary>
        [DispId(1)]
        void OnNotificationOptical(int a, int b);
        
        [DispId(2)]
        void OnNotificationRFID(int a, int b);
        
        [DispId(3)]
        void OnResultReady(int a);
        
        /// <summary>
        /// Parameters typed object receive VARIANT values as marshalled by the runtime, so handlers
        /// must check and cast them themselves.
        /// </summary>
        [DispId(4)]
        void OnPassiveAuthentication(object a, object b, object c);
        
        [DispId(5)]
        void OnTerminalAuthentication(int a, object b, object c);
        
        [DispId(6)]
        void OnProcessingFinished();
        
        [DispId(7)]
        void OnRFIDRequest(object a);
        
        [DispId(8)]
        void OnResultReadyXML(int a, object b);
        
        [DispId(9)]
        void OnProcessingStarted();
        
        [DispId(10)]
        void OnImageReady(int a, int b);
        
        [DispId(11)]
        void OnVideoDetectionFrame(int a, object b, object c);
        
        [DispId(12)]
        void OnExtPortraitRequest();
    }
    
    /// <summary>
    /// Each delegate has the same signature as one interface method, so a call can be passed on
    /// without converting its arguments.
    /// </summary>
    public delegate void IRegulaReaderEvents_OnNotificationOpticalEventHandler(int a, int b);
    
    public delegate void IRegulaReaderEvents_OnNotificationRFIDEventHandler(int a, int b);
    
    public delegate void IRegulaReaderEvents_OnResultReadyEventHandler(int a);
    
    public delegate void IRegulaReaderEvents_OnPassiveAuthenticationEventHandler(object a, object b, object c);
    
    public delegate void IRegulaReaderEvents_OnTerminalAuthenticationEventHandler(int a, object b, object c);
    
    public delegate void IRegulaReaderEvents_OnProcessingFinishedEventHandler();
    
    public delegate void IRegulaReaderEvents_OnRFIDRequestEventHandler(object a);
    
    public delegate void IRegulaReaderEvents_OnResultReadyXMLEventHandler(int a, object b);
    
    public delegate void IRegulaReaderEvents_OnProcessingStartedEventHandler();
    
    public delegate void IRegulaReaderEvents_OnImageReadyEventHandler(int a, int b);
    
    public delegate void IRegulaReaderEvents_OnVideoDetectionFrameEventHandler(int a, object b, object c);
    
    public delegate void IRegulaReaderEvents_OnExtPortraitRequestEventHandler();
    
    /// <summary>
    /// The component's events as .NET events; the event provider joins each handler to the
    /// component's connection point.
    /// </summary>
    [ComEventInterface(typeof(IRegulaReaderEvents), typeof(IRegulaReaderEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface IRegulaReaderEvents_Event
    {
        /// <summary>
        /// Event names match the interface method names one for one.
        /// </summary>
        event IRegulaReaderEvents_OnNotificationOpticalEventHandler OnNotificationOptical;
        
        event IRegulaReaderEvents_OnNotificationRFIDEventHandler OnNotificationRFID;
        
        event IRegulaReaderEvents_OnResultReadyEventHandler OnResultReady;
        
        event IRegulaReaderEvents_OnPassiveAuthenticationEventHandler OnPassiveAuthentication;
        
        event IRegulaReaderEvents_OnTerminalAuthenticationEventHandler OnTerminalAuthentication;
        
        event IRegulaReaderEvents_OnProcessingFinishedEventHandler OnProcessingFinished;
        
        event IRegulaReaderEvents_OnRFIDRequestEventHandler OnRFIDRequest;
        
        event IRegulaReaderEvents_OnResultReadyXMLEventHandler OnResultReadyXML;
        
        event IRegulaReaderEvents_OnProcessingStartedEventHandler OnProcessingStarted;
        
        event IRegulaReaderEvents_OnImageReadyEventHandler OnImageReady;
        
        event IRegulaReaderEvents_OnVideoDetectionFrameEventHandler OnVideoDetectionFrame;
        
        event IRegulaReaderEvents_OnExtPortraitRequestEventHandler OnExtPortraitRequest;
    }
    
    internal sealed partial class IRegulaReaderEvents_EventProvider
    {
        /// <summary>
        /// Each explicit event does nothing itself; adding or removing a handler goes to the
        /// matching add_ or remove_ method in the other part of the class.
        /// </summary>
        event IRegulaReaderEvents_OnNotificationOpticalEventHandler IRegulaReaderEvents_Event.OnNotificationOptical
        {
            add { this.add_OnNotificationOptical(value); }
            remove { this.remove_OnNotificationOptical(value); }
        }
        
        event IRegulaReaderEvents_OnNotificationRFIDEventHandler IRegulaReaderEvents_Event.OnNotificationRFID
        {
            add { this.add_OnNotificationRFID(value); }
            remove { this.remove_OnNotificationRFID(value); }
        }
        
        event IRegulaReaderEvents_OnResultReadyEventHandler IRegulaReaderEvents_Event.OnResultReady
        {
            add { this.add_OnResultReady(value); }
            remove { this.remove_OnResultReady(value); }
        }
        
        event IRegulaReaderEvents_OnPassiveAuthenticationEventHandler IRegulaReaderEvents_Event.OnPassiveAuthentication
        {
            add { this.add_OnPassiveAuthentication(value); }
            remove { this.remove_OnPassiveAuthentication(value); }
        }
        
        event IRegulaReaderEvents_OnTerminalAuthenticationEventHandler IRegulaReaderEvents_Event.OnTerminalAuthentication
        {
            add { this.add_OnTerminalAuthentication(value); }
            remove { this.remove_OnTerminalAuthentication(value); }
        }
        
        event IRegulaReaderEvents_OnProcessingFinishedEventHandler IRegulaReaderEvents_Event.OnProcessingFinished
        {
            add { this.add_OnProcessingFinished(value); }
            remove { this.remove_OnProcessingFinished(value); }
        }
        
        event IRegulaReaderEvents_OnRFIDRequestEventHandler IRegulaReaderEvents_Event.OnRFIDRequest
        {
            add { this.add_OnRFIDRequest(value); }
            remove { this.remove_OnRFIDRequest(value); }
        }
        
        event IRegulaReaderEvents_OnResultReadyXMLEventHandler IRegulaReaderEvents_Event.OnResultReadyXML
        {
            add { this.add_OnResultReadyXML(value); }
            remove { this.remove_OnResultReadyXML(value); }
        }
        
        event IRegulaReaderEvents_OnProcessingStartedEventHandler IRegulaReaderEvents_Event.OnProcessingStarted
        {
            add { this.add_OnProcessingStarted(value); }
            remove { this.remove_OnProcessingStarted(value); }
        }
        
        event IRegulaReaderEvents_OnImageReadyEventHandler IRegulaReaderEvents_Event.OnImageReady
        {
            add { this.add_OnImageReady(value); }
            remove { this.remove_OnImageReady(value); }
        }
        
        event IRegulaReaderEvents_OnVideoDetectionFrameEventHandler IRegulaReaderEvents_Event.OnVideoDetectionFrame
        {
            add { this.add_OnVideoDetectionFrame(value); }
            remove { this.remove_OnVideoDetectionFrame(value); }
        }
        
        event IRegulaReaderEvents_OnExtPortraitRequestEventHandler IRegulaReaderEvents_Event.OnExtPortraitRequest
        {
            add { this.add_OnExtPortraitRequest(value); }
            remove { this.remove_OnExtPortraitRequest(value); }
        }
        
        /// <summary>
        /// Disconnects every sink helper still advised and releases the connection point. Dispose
        /// calls it directly.
        /// </summary>
        public void Finalize()
        {
            // Taking the lock on this instance keeps the helper list and the connection point
            // unchanged while they are torn down.
            System.Threading.Monitor.Enter(this);
            try
            {
                // A null connection point means teardown has already run, so a second call does
                // nothing.
                if ((this.m_ConnectionPoint != null))
                {
                    // Each helper is unadvised with the cookie stored when it was advised.
                    int c = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < c); index = (index + 1))
                    {
                        READERDEMO.IRegulaReaderEvents_SinkHelper helper = ((READERDEMO.IRegulaReaderEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    // The list is cleared and the connection point released only after every
                    // helper in the list has been unadvised.
                    this.m_aEventSinkHelpers = null;
                    // ReleaseComObject drops this wrapper's reference to the connection point; the
                    // field is set to null afterward so it cannot be used again.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // The lock is released in finally, so it is freed even when teardown throws.
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
