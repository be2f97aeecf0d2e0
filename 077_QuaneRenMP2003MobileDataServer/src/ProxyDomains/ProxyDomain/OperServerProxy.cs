/*
 * Forwards each client packet unchanged to a remote service and returns the remote reply; it is
 * the operation used in Mobile Proxy mode. The connection is opened lazily on the first Process
 * call, using the SettingsProxy found in the shared operation settings, and is kept open for later
 * packets. It is closed when the remote side answers with an END_OF_SESSION_APPROVED service
 * packet, or when the instance is disposed. Process and Dispose both run under the base Guard
 * lock, so they never overlap on one instance.
 */
using System;
using System.Threading;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using static QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice.SocketClient;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;
using QuaneRen.MP2003.MobileDataServer.Proxy;

namespace QuaneRen.MP2003.MobileDataServer.ProxyDomains.ProxyDomain
{    
	/// <summary>
	/// Operation reads MSG_OP_PROCESS from client and pass it to remote server
	/// </summary>
    internal sealed class OperServerProxy: BusinessLogicServerOperation
	{
        #region private members

        // Encapsulates device client
        private DeviceClient deviceClient;

        // Encapsulates device stream
        private DeviceStream deviceStream;

        /// <summary>
        /// Reply buffer, reused while consecutive replies have the same length; a returned array
        /// can be the same instance that the next equal-length read overwrites.
        /// </summary>
        private Byte [] packetBuff;

        // Timeout for I/O operation
        private const Int32 readTimeout = 60000000;        
        // Timeout for I/O operation
        private const Int32 writeTimeout = 60000000;
        /// <summary>
        /// Resolved once and shared by all proxy operations; settSyncObj guards its first lookup.
        /// </summary>
        private static SettingsProxy settProxy = null;
        private static Object settSyncObj = new Object();
        #endregion
        /// <summary>
        /// Sends packet to the remote service and waits for the answer
        /// </summary>
        /// <param name="packet">Packet to process</param>
        /// <returns>Result packet</returns>
        public override Byte[] Process(Byte[] packet)
        {
            lock (Guard)
            {
                CheckDisposed();
                // Runs before connecting because the connection parameters come from the cached
                // settings; it throws if none are configured.
                InitSettings();

                if (deviceStream == null)
                {
                    // Closes any client left from an earlier attempt that created a client but
                    // never got a stream, before a new one is built.
                    this.EndOperation();

                    this.deviceClient = 
                        DeviceClientFactory.Instance(settProxy.SrvParams);
                    this.deviceClient.Connect();
                    this.deviceStream = deviceClient.GetStream();        
                }

                // Sends packet for remote service
                deviceStream.Write(packet, 0, packet.Length, writeTimeout);

                // Reads answer
                Byte[] result = this.ReadPacket(deviceStream);

                // Reads the answer's packet type and, for service packets, its service code; on
                // END_OF_SESSION_APPROVED the connection is closed, but the reply is still
                // returned, and the next Process call reconnects.
                if (CommonPacketParser.GetPacketType(result).Value == PacketTypeEnum.SERVICE &&
                    SrvPackParser.GetServiceCode(result).Value == ServiceCodeEnum.END_OF_SESSION_APPROVED)
                    EndOperation();

                // Returns result
                return result;
            }
        }

        /// <summary>
        /// Dispose this instance
        /// </summary>
        public override void Dispose()
        {
            lock (Guard)
            {
                // Repeated Dispose calls return here without closing anything twice.
                if (this.IsDisposed)
                {
                    return;
                }

                this.EndOperation();

                base.Dispose();
            }
        }
        
        /// <summary>
        /// Ends this process
        /// </summary>
        protected override void EndOperation()
        {
            // Closes the stream before its client and nulls both, so calling it again does nothing
            // and Process knows a new connection is needed.
            if (this.deviceStream != null)
            {
                this.deviceStream.Close();
                this.deviceStream = null;
            }

            if (this.deviceClient != null)
            {
                this.deviceClient.Close();
                this.deviceClient = null;
            }

        }

        private void InitSettings()
        {            
            lock (settSyncObj)
            {
                // A failed lookup leaves settProxy null, so the next Process tries again; once it
                // is set, later changes to Settings are not seen.
                if (settProxy == null)
                {
                    if (BusinessLogicServerOperation.Settings == null)
	                {
                        throw new BusinessLogicException(CultureStrings.SettingsNotDefined);
	                }

                    // The key is the full type name of SettingsProxy, which whatever fills
                    // Settings must use.
                    String key = typeof(SettingsProxy).ToString();
                    settProxy = (SettingsProxy)BusinessLogicServerOperation.Settings[key];

                    if (settProxy == null)
                    {
                        throw new BusinessLogicException(CultureStrings.SettingsNotDefined);
                    }
                }
            }
        }

        /// <summary>
        /// Receives the length header of each reply; its size comes from the packet parser.
        /// </summary>
        private Byte [] bytePacketLength = new Byte[CommonPacketParser.PacketLenSize()];

        /// <summary>
        /// Read packet
        /// </summary>
        /// <param name="stream"></param>
        /// <returns>packet</returns>
        private Byte[] ReadPacket(DeviceStream stream)
        {
            // Reads the header first; the parsed length covers the whole packet, header included,
            // so the header is copied to the front of the result and only the rest is read. For
            // example, a 4-byte header announcing 20 bytes leads to reading 16 bytes into
            // positions 4 to 19.
            deviceStream.Read(this.bytePacketLength, 0, this.bytePacketLength.Length, readTimeout);
            PacketLength packetLength =
                CommonPacketParser.GetPacketLength(this.bytePacketLength);

            Byte[] result = null;

            if (
                this.packetBuff == null
                || this.packetBuff.Length != packetLength.Value
                )
            {
                result = new Byte[packetLength.Value];
                this.packetBuff = result;
            }
            else
            {
                result = this.packetBuff;
            }

            this.bytePacketLength.CopyTo(result, 0);

            this.deviceStream.Read(result, this.bytePacketLength.Length
                , result.Length - this.bytePacketLength.Length, readTimeout);

            return result;
        }
    }
}
