/*
 * Opens a serial or network link to the scale and exchanges one request packet for one reply over
 * it. Open must run before SendPacket can work. For COM it configures and opens a ComPort. For
 * Ethernet it first sends a UDP poll packet, then opens an EthernetDataIO to the same address and
 * port. SendPacket writes the serialized frame, reads the reply and parses it, retrying on
 * DeviceException.
 */
using System;
using System.Net.Sockets;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.Devices.IO;
using QuaneRen.Devices.IO.COMPort;

namespace QuaneRen.Devices.Scales.MassaK.MassaKVPM
{
    internal class MassaKVPMScaleProtocol
    {
        #region Поля для хранения

        private IDataIO connect = null;
        /// <summary>
        /// Number of retries after the first attempt, so a packet is sent at most four times.
        /// </summary>
        private const int sendPacketCount = 3;
        private Port port;

        #endregion

        #region Публичные функции

        /// <summary>
        /// Rejects any port type other than COM or Ethernet with ScaleException before storing the
        /// port, which OpenConnect reads afterwards.
        /// </summary>
        public void Open(Port port)
        {
            if (port.Type != PortType.COM && port.Type != PortType.Ethernet)
            {
                throw new ScaleException(CultureStrings.PortTypeCorrupt);
            }

			this.port = port;

            switch (port.Type)
            {
				case PortType.COM:
					#region Try to Connect into port COM
					
					ComPort comPort = new ComPort();

					ConfigureComPort(comPort);

					comPort.Open(port.ToString());

					connect = comPort;

					break;
				#endregion

                case PortType.Ethernet:
					#region Try to Bind into port Ethernet

					connect = new EthernetDataIO(port.IPAddress, port.Number);
					
					OpenConnect();
					
					break;
					#endregion
			}
        }
        
        /// <summary>
        /// Does nothing if Open never assigned a connection.
        /// </summary>
        public void Close()
        {
            if (this.connect != null)
            {
                this.connect.Close();
            }
        }

        /// <summary>
        /// Only DeviceException causes a retry: the counter goes from 0 to 3, and a failure while
        /// it equals 3 is rethrown after four attempts in all. Any other exception propagates at
        /// once.
        /// </summary>
        public MassaKVPMScalePacket SendPacket(MassaKVPMScalePacket packet)
        {
			int sendpacketNumber = 0;
            byte[] recived;
			MassaKVPMScalePacket massaKVMPScalePacket;
			
            while (true)
            {
                try 
			    {
				    connect.Reset();
                    connect.Write(packet.PacketData);
				
                    recived = connect.Read();
				
                    // An empty read becomes a DeviceException, so it is logged and retried like a
                    // malformed reply.
                    if (recived.Length == 0)
                    {
                        throw new DeviceException(CultureStrings.AnswerNotRecived);
                    }

                    massaKVMPScalePacket = new MassaKVPMScalePacket(recived);
			    }			
			    catch (DeviceException e)
			    {
				    Log.Write(e, this);
				    if (sendpacketNumber == sendPacketCount) 
				    {
                       throw;
                    }

                    sendpacketNumber++; 
                    continue;
			    }

                break;
            }
			
			return massaKVMPScalePacket;
        }
        #endregion

        #region Приватные поля

        /// <summary>
        /// The UDP poll frame carries only command byte 0x00 and no payload; it is sent before the
        /// EthernetDataIO connection is opened.
        /// </summary>
        private void OpenConnect()
        {
            if (port.Type == PortType.Ethernet)
            {
                // Посылаем UDP пакет для того чтобы установить IP реле, в котором указать наш IP и порт
                MassaKVPMScalePacket request = new MassaKVPMScalePacket(MassaKVPMScaleCommand.UDPPoll, 0, MassaKVPMScaleFiles.None);
                
				UdpClient udpConnect = new UdpClient(port.IPAddress, port.Number);
                udpConnect.Send(request.PacketData, request.PacketData.Length);
                udpConnect.Close();
            }

            connect.Open();
        }

        private void ConfigureComPort(ComPort comPort)
        {
            ComPortSettings config = new ComPortSettings();

            config.baudrate = (uint)57600;
            config.databits = 8;
            config.flowControl = FlowControl.NONE;
            config.parity = Parity.NONE;
            config.stopbits = StopBits.ONE;
            config.timeouts = new SerialTimeouts(0, 0, 3000, 0, 3000);

            comPort.Init(config);
        
        }

        #endregion
    }
    
}
