/*
 * Runs one device connection as a SafeThread session, reading length-prefixed packets from the
 * device stream and writing one reply per request. ThreadProc picks one of two loops by mode: the
 * data-server loop checks CRC, packet order and resend requests, while the proxy loop passes each
 * packet straight to the business logic. In both loops the first packet binds the session to a
 * BusinessLogicServer found through BusinessLogicManager, and later packets must repeat the same
 * client, station and context IDs. Any rule broken goes through ProcessErr, which writes an error
 * packet and throws. The loop's finally block then captures the state text, releases the business
 * logic and closes the stream and device.
 */
using System;
using System.Text;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;
using QuaneRen.Globals.Threads;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using QuaneRen.MP2003.MobileDataServer.Proxy;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;

namespace QuaneRen.MP2003.MobileDataServer.ProxyManager {
    /// <summary>
    /// Class SessionServer is derived from SafeThread class
    /// </summary>
    public class SessionServer : SafeThread
    {
        #region RegisterClientEventHandler delegate 
        /// <summary>
        /// Signature of RegisterClientEvent, which is raised once per session after the first
        /// packet has bound a business logic object.
        /// </summary>
        public delegate void RegisterClientEventHandler(object sender, RegisterClientEventArgs args);

        /// <summary>
        /// Carries the three IDs from the packet that bound the session, together with the
        /// DeviceClient, so a handler can tie the connection to that client.
        /// </summary>
        public class RegisterClientEventArgs : EventArgs
        {
            protected readonly string clientID;
            protected readonly string stationID;
            protected readonly int contextID;
            protected readonly DeviceClient device;

            public RegisterClientEventArgs(
                string clientID, string stationID, int contextID, DeviceClient device)
            {
                this.clientID = clientID;
                this.stationID = stationID;
                this.contextID = contextID;
                this.device = device;
            }

            public string ClientID  { get { return this.clientID; } }
            public string StationID { get { return this.stationID; } }
            public int ContextID   { get { return this.contextID; } }
            public DeviceClient Device { get { return this.device; } }
        }
        #endregion

        #region EndEventHandler
        /// <summary>
        /// Class EndEventArgs is derived from SafeThread.EndEventArgs class
        /// </summary>
        public class EndEventArgs : SafeThread.EndEventArgs
        {
            /// <summary>
            /// IDs reported when the thread ends; they come from the last packet read, not
            /// necessarily the packet that bound the session.
            /// </summary>
            protected readonly string clientID;
            protected readonly string stationID;
            protected readonly int contextID;

            /// <summary>
            /// The error flag and exception go to the base class; this class only adds the three
            /// IDs.
            /// </summary>
            public EndEventArgs(string clientID, string stationID, int contextID, bool isErr, Exception exception) : base(isErr, exception) 
            {
                this.clientID = clientID;
                this.stationID = stationID;
                this.contextID = contextID;
            }

            public string ClientID  { get { return this.clientID; } }
            public string StationID { get { return this.stationID; } }
            /// <summary>
            /// ContecxtID is the property name handlers must use to read the context ID.
            /// </summary>
            public int ContecxtID   { get { return this.contextID; } }
        }
        #endregion

        public event RegisterClientEventHandler RegisterClientEvent;

        /// <summary>
        /// Reused header buffer sized by CommonPacketParser.PacketLenSize(); each ReadPacket
        /// overwrites it and then copies it to the front of the packet it returns.
        /// </summary>
        private readonly byte[] bytePacketLength = new byte[CommonPacketParser.PacketLenSize()];
        private readonly SessionManagerModeEnum mode;
        /// <summary>
        /// Text captured by FillState when a session loop ends and returned by EndComment and
        /// ErrComment; it is null until then.
        /// </summary>
        private string state = null;
        private DeviceClient deviceClient = null;
        private BusinessLogicManager businessLogicManager = null;
        private SessionClientIDList sessionClientIDList = null;
        /// <summary>
        /// Null until the first packet is accepted, then fixed for the session; the finally block
        /// sets it back to null.
        /// </summary>
        private BusinessLogicServer businessLogic = null;

        /// <summary>
        /// In data-server mode this is the ID the next business packet must carry, raised by one
        /// after each reply. In proxy mode it is copied from every packet read. FillState reports
        /// it in either mode.
        /// </summary>
        private int packetID = 0;
        /// <summary>
        /// strClientID, strStationID and contextID are overwritten from each packet before it is
        /// validated, so a rejected packet's values are the ones reported at the end.
        /// </summary>
        private string strClientID = "";
        private string strStationID = "";
        private int contextID = 0;
        /// <summary>
        /// The last packet buffer allocated; it is returned again when the next packet has the same
        /// length, so an array from ReadPacket is overwritten by a later read of equal size.
        /// </summary>
        private byte[] packetBuff = null;

        /// <summary>
        /// 60 * 1000 * 1000 = 60,000,000, passed as the timeout on every DeviceStream.Read;
        /// writeTimeout has the same value for Write.
        /// </summary>
        private const int readTimeout = 60 * 1000 * 1000;
        private const int writeTimeout = 60 * 1000 * 1000;
        /// <summary>
        /// The number of resend requests sent for one packet with a bad CRC, so a packet is read at
        /// most four times before the session fails.
        /// </summary>
        private const int repeatMaxAmount = 3;

        /// <summary>
        /// Internal SessionServer constructor.
        /// </summary>
        /// <param name="mode">Session processing mode</param>
        /// <param name="device">Client of the session device</param>
        /// <param name="businessLogicManager">Business logic manager instance</param>
        /// <param name="sessionClientIDList">List of known client IDs</param>
        internal SessionServer(SessionManagerModeEnum mode, DeviceClient device, BusinessLogicManager businessLogicManager, SessionClientIDList sessionClientIDList)
        {
            this.mode = mode;
            this.deviceClient = device;
            this.businessLogicManager = businessLogicManager;
            this.sessionClientIDList = sessionClientIDList;
        }

        /// <summary>
        /// Starts from the device's state and appends the business logic's state after a space only
        /// while a session is bound.
        /// </summary>
        public string GetState()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(deviceClient.GetState());
            if (businessLogic != null)
            {
                sb.Append(" ");
                sb.Append(businessLogic.GetState());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Nothing is raised when no handler is attached.
        /// </summary>
        protected virtual void OnRegisterClient(RegisterClientEventArgs args)
        {
            if (RegisterClientEvent != null)
            {
                RegisterClientEvent(this, args);
            }
        }

        /// <summary>
        /// OnEnd function - event send
        /// </summary>
        /// <param name="args">End event arguments with error flag and exception</param>
        protected override void OnEnd(SafeThread.EndEventArgs args)
        {
            // Replaces the base arguments with this class's EndEventArgs, keeping the error flag
            // and exception. If the session ended before any packet was read, the IDs are the
            // empty strings and 0 that each loop sets at its start.
            base.OnEnd(new EndEventArgs(strClientID, strStationID, contextID, args.IsErr, args.Exception));
        }

        protected override void ThreadProc()
        {
            // Any other mode throws SessionException before the stream is opened.
            switch (mode)
            {
                case SessionManagerModeEnum.eMobileDataServer:
                    ThreadProcMobileDataServerMode();
                    return;
                case SessionManagerModeEnum.eMobileProxy:
                    ThreadProcMobileProxyMode();
                    return;
                default:
                    throw new SessionException(CultureStrings.UnknownSessionMode);
            }
        }

        protected void ThreadProcMobileDataServerMode()
        {
            DeviceStream stream = null;

            // Clears values left by an earlier run, so the end event and state text cannot report
            // a previous session.
            businessLogic = null;
            strClientID = "";
            strStationID = "";
            contextID = 0;
            try
            {
                stream = deviceClient.GetStream();
                packetID = 0;
                // The last reply written, kept so a REPSNSE_REQ can resend it unchanged; it stays
                // null until the first business reply.
                byte[] repeatRspBuff = null;

                while (true)
                {
                    byte[] buff = null;
                    int repeatAmount = 0;
                    bool isValidCrc;

                    // Trace: bad CRC with repeatAmount 0, 1 and 2 sends a resend request and
                    // counts up to 3. A fourth bad read calls ProcessErr, which throws and leaves
                    // the loop.
                    do
                    {
                        buff = ReadPacket(stream);
                        isValidCrc = CommonPacketParser.CheckCrc16(buff);
                        if (!isValidCrc)
                        {
                            if (repeatAmount < repeatMaxAmount)
                            {
                                // The resend request carries empty IDs and the packet ID the
                                // server currently expects.
                                SendSrvPacket(stream, "", "", 0, packetID, ServiceCodeEnum.REPSNSE_REQ);
                                repeatAmount++;
                            }
                            else
                            {
                                ProcessErr(stream, CultureStrings.InvalidCrc);
                            }

                        }
                    }
                    while (!isValidCrc);

                    // An error packet from the device ends the session at once by throwing its
                    // message; no error packet is sent back.
                    if (CommonPacketParser.GetPacketType(buff).Value == PacketTypeEnum.ERROR)
                    {
                        string errMdessage = ((FieldString)ErrPackParser.GetErrMessage(buff)).Value;

                        throw new SessionException(errMdessage);
                    }

                    PDTID packetPDTID           = CommonPacketParser.GetPacketPDTID(buff);
                    StationID packetSTATIONID   = CommonPacketParser.GetPacketStationID(buff);
                    ContextID packetCONTEXTID   = CommonPacketParser.GetPacketContextID(buff);
                    strClientID = ((FieldString)packetPDTID).Value;
                    strStationID = ((FieldString)packetSTATIONID).Value;
                    contextID = ((Field32)packetCONTEXTID).Value;
                    // Binding: the client ID must be in sessionClientIDList, and the list's entry
                    // for it is passed to Find. A null result from Find is reported with the
                    // PdtIdDoubling message. Each check throws through ProcessErr, so the event
                    // below is raised only after a successful bind.
                    if (businessLogic == null)
                    {
                        if (!sessionClientIDList.Contains(((FieldString)packetPDTID).Value))
                        {
                            ProcessErr(stream, string.Format(CultureStrings.UnknownPdtId, strClientID));
                        }
                        businessLogic = businessLogicManager.Find
                            (strClientID, strStationID, contextID, sessionClientIDList[((FieldString)packetPDTID).Value]);
                        if (businessLogic == null)
                        {
                            ProcessErr(stream, string.Format(CultureStrings.PdtIdDoubling, strClientID));
                        }
                        OnRegisterClient(new RegisterClientEventArgs
                            (((FieldString)packetPDTID).Value, ((FieldString)packetSTATIONID).Value, ((Field32)packetCONTEXTID).Value, deviceClient));
                    }
                    else
                    {
                        // After binding, every packet must carry exactly the bound client, station
                        // and context IDs.
                        if (businessLogic.ClientId != strClientID)
                        {
                            ProcessErr(stream, string.Format(CultureStrings.InvalidPdtId, strClientID));
                        }
                        if (businessLogic.StationID != strStationID)
                        {
                            ProcessErr(stream, string.Format(CultureStrings.InvalidPdtStationId, strClientID, businessLogic.StationID, strStationID));
                        }
                        if (businessLogic.ContextID != contextID)
                        {
                            ProcessErr(stream, string.Format(CultureStrings.InvalidContextId, contextID));
                        }
                    }

                    // A resend request is accepted only after a reply exists and only for the
                    // packet just answered. Example: after replying to packet 4, packetID is 5, so
                    // the request must carry 4. packetID is not advanced here.
                    if (CommonPacketParser.GetPacketType(buff).Value == PacketTypeEnum.SERVICE && 
                        SrvPackParser.GetServiceCode(buff).Value == ServiceCodeEnum.REPSNSE_REQ)
                    {
                        if (repeatRspBuff == null)
                        {
                            ProcessErr(stream, CultureStrings.InvalidRepeatPackReq);
                        }
                        if (((Field32)CommonPacketParser.GetPacketID(buff)).Value != packetID - 1)
                        {
                            ProcessErr(stream, CultureStrings.InvalidRepeatPackID);
                        }
                        WritePacket(stream, repeatRspBuff);
                    }
                    else
                    {
                        // All other packets must arrive in strict order starting at 0; a gap or
                        // repeat fails the session.
                        if (packetID != ((Field32)CommonPacketParser.GetPacketID(buff)).Value)
                        {
                            ProcessErr(stream, string.Format(CultureStrings.InvalidPacketId, ((Field32)CommonPacketParser.GetPacketID(buff)).Value));
                        }

                        // The approval is sent with the current packetID, and break leaves the
                        // loop so the finally block closes everything.
                        if (CommonPacketParser.GetPacketType(buff).Value == PacketTypeEnum.SERVICE && 
                            SrvPackParser.GetServiceCode(buff).Value == ServiceCodeEnum.END_OF_SESSION)
                        {
                            //Response on End Of Session request
                            SendSrvPacket(stream, ((FieldString)packetPDTID).Value, ((FieldString)packetSTATIONID).Value, ((Field32)packetCONTEXTID).Value, packetID, ServiceCodeEnum.END_OF_SESSION_APPROVED);
                            break;
                        }
                        else
                        {
                            // The reply is kept in repeatRspBuff before it is stamped and written,
                            // so a later resend request sends the same bytes.
                            repeatRspBuff = businessLogic.Process(buff);
                            
                            // The stop event is polled without waiting, after Process has run and
                            // before its reply is written, so a stopping server answers with an
                            // error packet instead.
                            if (stopEvent.WaitOne(0, false))
                            {
                                ProcessErr(stream, CultureStrings.ServerStopSession);
                            }

                            // Sets the reply's header to the request's IDs, the current packetID
                            // and the BUSNESS_LOGIC_RSP type, whatever Process returned in those
                            // fields.
                            CommonPacketParser.Fill(repeatRspBuff,
                                packetPDTID, packetSTATIONID, packetCONTEXTID, new PacketID(packetID), new PacketType(PacketTypeEnum.BUSNESS_LOGIC_RSP));
                            WritePacket(stream, repeatRspBuff);
                            // The expected ID moves on only after a reply has been written.
                            packetID++;
                        }
                    }
                }
            }
            finally
            {
                // Runs on a normal end and after every ProcessErr throw. FillState comes first so
                // the captured text still includes the business logic's state.
                FillState();

                if (businessLogic != null)
                {
                    // The business logic is told the session is over, then dropped so GetState
                    // reports the device alone.
                    businessLogic.OnSessionFinished();
                    businessLogic = null;
                }
                if (stream != null)
                {
                    stream.Close();
                }
                deviceClient.Close();
            }
        }

        /// <summary>
        /// Proxy loop: there is no CRC check, no known-ID check and no packet-order check. Find
        /// gets null instead of a list entry, and the reply is written exactly as Process returns
        /// it.
        /// </summary>
        protected void ThreadProcMobileProxyMode()
        {
            DeviceStream stream = null;

            businessLogic = null;
            strClientID = "";
            strStationID = "";
            contextID = 0;
            try
            {
                stream = deviceClient.GetStream();
                packetID = 0;
                do
                {
                    byte[] buff = ReadPacket(stream);
                    // The packet ID is taken from each packet, so FillState reports the last ID
                    // received.
                    packetID = ((Field32)CommonPacketParser.GetPacketID(buff)).Value;

                    PDTID packetPDTID         = CommonPacketParser.GetPacketPDTID(buff);
                    StationID packetSTATIONID = CommonPacketParser.GetPacketStationID(buff);
                    ContextID packetCONTEXTID = CommonPacketParser.GetPacketContextID(buff);
                    strClientID = ((FieldString)packetPDTID).Value;
                    strStationID = ((FieldString)packetSTATIONID).Value;
                    contextID = ((Field32)packetCONTEXTID).Value;
                    if (businessLogic == null)
                    {
                        businessLogic = businessLogicManager.Find(strClientID, strStationID, contextID, null);
                        if (businessLogic == null)
                        {
                            ProcessErr(stream, string.Format(CultureStrings.PdtIdDoubling, strClientID));
                        }
                        OnRegisterClient(new RegisterClientEventArgs
                            (((FieldString)packetPDTID).Value, ((FieldString)packetSTATIONID).Value, ((Field32)packetCONTEXTID).Value, deviceClient));
                    }
                    else
                    {
                        if (businessLogic.ClientId != strClientID)
                        {
                            ProcessErr(stream, string.Format(CultureStrings.InvalidPdtId, strClientID));
                        }
                        if (businessLogic.StationID != strStationID)
                        {
                            ProcessErr(stream, string.Format(CultureStrings.InvalidPdtStationId, strClientID, businessLogic.StationID, strStationID));
                        }
                        if (businessLogic.ContextID != contextID)
                        {
                            ProcessErr(stream, string.Format(CultureStrings.InvalidContextId, contextID));
                        }
                    }

                    byte[] answerPacket = businessLogic.Process(buff);

                    if (stopEvent.WaitOne(0, false))
                    {
                        ProcessErr(stream, CultureStrings.ServerStopSession);
                    }

                    WritePacket(stream, answerPacket);

                    // The loop ends only after writing a reply that is END_OF_SESSION_APPROVED or
                    // an ERROR packet, so the business logic's answer decides when the session
                    // ends.
                    if (
                        (CommonPacketParser.GetPacketType(answerPacket).Value == PacketTypeEnum.SERVICE &&
                        SrvPackParser.GetServiceCode(answerPacket).Value == ServiceCodeEnum.END_OF_SESSION_APPROVED))
                    {
                        break;
                    }
                    if (CommonPacketParser.GetPacketType(answerPacket).Value == PacketTypeEnum.ERROR)
                    {
                        break;
                    }
                }
                while (true);
            }
            finally
            {
                FillState();

                if (businessLogic != null)
                {
                    businessLogic.OnSessionFinished();
                    businessLogic = null;
                }
                if (stream != null)
                {
                    stream.Close();
                }
                deviceClient.Close();
            }
        }

        /// <summary>
        /// Read packet from device stream.
        /// </summary>
        /// <param name="stream">Device stream instance</param>
        protected byte[] ReadPacket(DeviceStream stream)
        {
            // Reads the fixed-size length header first. The length counts the header too: with a
            // header of N bytes and a length of 20, the second Read fetches 20 - N bytes.
            stream.Read(this.bytePacketLength, 0, this.bytePacketLength.Length, readTimeout);
            PacketLength packetLength = CommonPacketParser.GetPacketLength(this.bytePacketLength);
            byte[] packet = null;

            // A length shorter than the header itself is rejected; ProcessErr throws, so the code
            // below never sees it.
            if (((Field32)packetLength).Value < this.bytePacketLength.Length)
            {
                ProcessErr(stream, "Invalid packet length");
            }

            if (packetBuff == null || packetBuff.Length != ((Field32)packetLength).Value)
            {
                packet = new byte[((Field32)packetLength).Value];
                packetBuff = packet;
            }
            else
            {
                packet = packetBuff;
            }

            // The header goes to the front so the packet is complete, as CheckCrc16 and the
            // parsers read it whole.
            this.bytePacketLength.CopyTo(packet, 0);
            stream.Read(packet, bytePacketLength.Length, packet.Length - bytePacketLength.Length, readTimeout);

            return packet;
        }

        /// <summary>
        /// Write packet to device stream.
        /// </summary>
        /// <param name="stream">Device stream instance</param>
        protected void WritePacket(DeviceStream stream, byte[] packet)
        {
            stream.Write(packet, 0, packet.Length, writeTimeout);
        }

        /// <summary>
        /// Builds a service packet from the given fields and writes it. It returns the bytes,
        /// though the callers here ignore them.
        /// </summary>
        protected byte[] SendSrvPacket(DeviceStream stream, string clientID, string stationID, int contextID, int packetID, ServiceCodeEnum serviceCode)
        {
            byte[] srvPacket = SrvPackParser.CreatePacket(
                new PDTID(clientID), 
                new StationID(stationID), 
                new ContextID(contextID), 
                new PacketID(packetID), 
                new ServiceCode(serviceCode));
            WritePacket(stream, srvPacket);

            return srvPacket;
        }

        /// <summary>
        /// Writes an error packet with default-constructed header fields and then throws
        /// SessionException, so this method never returns normally. Callers rely on that to skip
        /// the rest of a rejected packet. If the write itself throws, that exception propagates
        /// instead.
        /// </summary>
        protected void ProcessErr(DeviceStream stream, string errMessage)
        {
            byte[] errPacket = ErrPackParser.CreatePacket(
                new PDTID(), 
                new StationID(), 
                new ContextID(), 
                new PacketID(), 
                new ErrMessage(errMessage));
            WritePacket(stream, errPacket);
            throw new SessionException(errMessage);
        }

        /// <summary>
        /// Joins ServerSessionStarted and the current state with a space.
        /// </summary>
        protected override string StartComment()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(CultureStrings.ServerSessionStarted);
            sb.Append(" ");
            sb.Append(GetState());

            return sb.ToString();
        }

        /// <summary>
        /// Uses the text captured by FillState rather than calling GetState, because the finally
        /// block clears the business logic right after that capture.
        /// </summary>
        protected override string EndComment()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(CultureStrings.ServerSessionEnded);
            sb.Append(" ");
            sb.Append(state);

            return sb.ToString();
        }

        protected override string ErrComment()
        {
            return state;
        }

        /// <summary>
        /// Builds the session summary as GetState() followed by CultureStrings.Packet and packetID.
        /// For example, device text "A", business text "B" and packetID 7 give "A B", then the
        /// Packet text, then "7".
        /// </summary>
        protected void FillState()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(GetState());
            sb.Append(CultureStrings.Packet);
            sb.Append(packetID.ToString());
            state = sb.ToString();
        }
    }
}
