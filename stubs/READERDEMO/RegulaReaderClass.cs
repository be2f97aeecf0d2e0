// Stand-in for the READERDEMO RegulaReader COM component (the Regula document reader's software; no COM and no
// reader here). It is built into 051's interop assembly in the place of the component class. What the reader would
// recognise is given by hand: an XML file dropped into the folder named by READERDEMO_RESULTS (by default
// READERDEMO under the temporary folder) whose name starts with the result type, such as 15.xml, becomes that
// result of a new document once a handler listens; the component then raises OnResultReady and OnResultReadyXML
// on every handler that 051's event provider has advised on its connection point.
namespace READERDEMO
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    public class RegulaReaderClass : RegulaReader, IConnectionPointContainer, IConnectionPoint
    {
        private readonly object sync = new object();
        private readonly Dictionary<int, IRegulaReaderEvents> sinks = new Dictionary<int, IRegulaReaderEvents>();
        private readonly Dictionary<int, List<string>> results = new Dictionary<int, List<string>>();
        private readonly IRegulaReaderEvents_EventProvider events;
        private readonly string folder;
        private readonly Timer timer;
        private int nextCookie = 1;

        public RegulaReaderClass()
        {
            events = new IRegulaReaderEvents_EventProvider(this);
            folder = Environment.GetEnvironmentVariable("READERDEMO_RESULTS");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Path.GetTempPath(), "READERDEMO");
            }
            Directory.CreateDirectory(folder);
            timer = new Timer(ReadDroppedResults, null, 200, 200);
        }

        private void ReadDroppedResults(object state)
        {
            lock (sync)
            {
                // A document waits in the folder until a handler listens.
                if (sinks.Count == 0)
                {
                    return;
                }
            }
            string[] files = Directory.GetFiles(folder, "*.xml");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file);
                int digits = 0;
                while (digits < name.Length && char.IsDigit(name[digits]))
                {
                    digits++;
                }
                string xml;
                try
                {
                    xml = File.ReadAllText(file);
                    File.Delete(file);
                }
                catch (IOException)
                {
                    continue;
                }
                if (digits == 0)
                {
                    continue;
                }
                int type = int.Parse(name.Substring(0, digits));
                List<IRegulaReaderEvents> advised;
                lock (sync)
                {
                    results.Clear();
                    results[type] = new List<string> { xml };
                    advised = new List<IRegulaReaderEvents>(sinks.Values);
                }
                foreach (IRegulaReaderEvents sink in advised)
                {
                    sink.OnResultReady(type);
                    sink.OnResultReadyXML(type, xml);
                }
            }
        }

        public int IsReaderResultTypeAvailable(int AType)
        {
            lock (sync)
            {
                List<string> list;
                return results.TryGetValue(AType, out list) ? list.Count : 0;
            }
        }

        public object CheckReaderResultXML(int AType, int AIndex, int AOutput)
        {
            lock (sync)
            {
                List<string> list;
                return results.TryGetValue(AType, out list) && AIndex >= 0 && AIndex < list.Count ? list[AIndex] : null;
            }
        }

        #region Connection point of IRegulaReaderEvents
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(IRegulaReaderEvents).GUID)
            {
                // CONNECT_E_NOCONNECTION
                throw new COMException("No connection point for this interface", unchecked((int)0x80040200));
            }
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (sync)
            {
                pdwCookie = nextCookie++;
                sinks.Add(pdwCookie, (IRegulaReaderEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (sync)
            {
                sinks.Remove(dwCookie);
            }
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(IRegulaReaderEvents).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = this;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Events, through 051's event provider
        /// <summary>
        /// This stub only ever raises OnResultReady and OnResultReadyXML, from the dropped files,
        /// and never fires this event or any of the other ones declared below. The Regula reader,
        /// by contrast, raises OnProcessingStarted and OnProcessingFinished around each document it
        /// processes.
        /// </summary>
        public event IRegulaReaderEvents_OnNotificationOpticalEventHandler OnNotificationOptical
        {
            add { events.add_OnNotificationOptical(value); }
            remove { events.remove_OnNotificationOptical(value); }
        }

        public event IRegulaReaderEvents_OnNotificationRFIDEventHandler OnNotificationRFID
        {
            add { events.add_OnNotificationRFID(value); }
            remove { events.remove_OnNotificationRFID(value); }
        }

        public event IRegulaReaderEvents_OnResultReadyEventHandler OnResultReady
        {
            add { events.add_OnResultReady(value); }
            remove { events.remove_OnResultReady(value); }
        }

        public event IRegulaReaderEvents_OnPassiveAuthenticationEventHandler OnPassiveAuthentication
        {
            add { events.add_OnPassiveAuthentication(value); }
            remove { events.remove_OnPassiveAuthentication(value); }
        }

        public event IRegulaReaderEvents_OnTerminalAuthenticationEventHandler OnTerminalAuthentication
        {
            add { events.add_OnTerminalAuthentication(value); }
            remove { events.remove_OnTerminalAuthentication(value); }
        }

        public event IRegulaReaderEvents_OnProcessingFinishedEventHandler OnProcessingFinished
        {
            add { events.add_OnProcessingFinished(value); }
            remove { events.remove_OnProcessingFinished(value); }
        }

        public event IRegulaReaderEvents_OnRFIDRequestEventHandler OnRFIDRequest
        {
            add { events.add_OnRFIDRequest(value); }
            remove { events.remove_OnRFIDRequest(value); }
        }

        public event IRegulaReaderEvents_OnResultReadyXMLEventHandler OnResultReadyXML
        {
            add { events.add_OnResultReadyXML(value); }
            remove { events.remove_OnResultReadyXML(value); }
        }

        public event IRegulaReaderEvents_OnProcessingStartedEventHandler OnProcessingStarted
        {
            add { events.add_OnProcessingStarted(value); }
            remove { events.remove_OnProcessingStarted(value); }
        }

        public event IRegulaReaderEvents_OnImageReadyEventHandler OnImageReady
        {
            add { events.add_OnImageReady(value); }
            remove { events.remove_OnImageReady(value); }
        }

        public event IRegulaReaderEvents_OnVideoDetectionFrameEventHandler OnVideoDetectionFrame
        {
            add { events.add_OnVideoDetectionFrame(value); }
            remove { events.remove_OnVideoDetectionFrame(value); }
        }

        public event IRegulaReaderEvents_OnExtPortraitRequestEventHandler OnExtPortraitRequest
        {
            add { events.add_OnExtPortraitRequest(value); }
            remove { events.remove_OnExtPortraitRequest(value); }
        }
        #endregion
    }
}
