/*
 * Exchanges pipe-delimited ASCII messages with a proxy over short-lived TCP connections.
 * GetClientInfo requests client data, saves the XML reply to a file and deserializes it.
 * SendPurchaseInfo serializes a redeem object to a file and sends it. When a send fails, the
 * response file is copied to an unsent location and a timer is started. The timer's handler
 * resends queued files one by one, deleting each file set after success, and restarts the timer on
 * any error. GetClientInfo drains that queue first and returns null while a retry is still
 * pending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Timers;
using System.Xml.Serialization;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Entities;
using Timer = System.Timers.Timer;

namespace CustomDiscount.SymeRen
{

    public static class Messager
    {
        /// <summary>
        /// Its running state doubles as a flag that unsent data may be waiting, which GetClientInfo
        /// checks before any lookup.
        /// </summary>
        private static readonly Timer SenderTimer;

        /// <summary>
        /// A one-character string with code 6 that ends every outgoing message and marks the end of
        /// a reply.
        /// </summary>
        private static readonly string EndMessageSymbol;

        static Messager()
        {
            EndMessageSymbol = char.ToString((char)6);

            // The interval is configured in seconds, so a setting of 30 becomes 30000 ms.
            SenderTimer = new Timer(ConfigManager.SenderInterval * 1000);
            SenderTimer.Elapsed += SenderTimer_Elapsed;
        }

        public static void StartSenderTimer()
        {
            SenderTimer.Start();
        }
       
        private static Socket GetConnectedSocket()
        {
            var endPoint = new IPEndPoint(IPAddress.Parse(ConfigManager.PorxyIp), ConfigManager.PortNumber);
            Socket senderSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The connection waits at most ReceiveTimeout.
            IAsyncResult ar = senderSocket.BeginConnect(endPoint, null, null);
            
            // WaitOne returning false means the connect did not finish in time, so the loop body
            // throws at once and never repeats. EndConnect then raises any error from the connect
            // itself.
            while (!ar.AsyncWaitHandle.WaitOne(ConfigManager.ReceiveTimeout, true))
            {
                throw new Exception("Timeout error!");
            }
            senderSocket.EndConnect(ar);
            return senderSocket;
        }

        private static void SenderTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps further Elapsed events from re-entering while files are being
            // sent. Only the catch blocks start the timer again, so a failure schedules a retry
            // after one more interval.
            SenderTimer.Stop();
            try
            {
                do
                {
                    Log.Write("StartSenderTimer", Log.MessageType.Debug, "SenderTimer_Elapsed");

                    using (Socket senderSocket = GetConnectedSocket())
                    {
                        // The returned name is used as the client id for all three file paths,
                        // matching how SendPurchaseInfo names its files.
                        string fileName = FileHelper.IsFileForSend();
                        string f = File.ReadAllText(FileHelper.GetNonSendedFileXmlPath(fileName));
                        // Uses the same layout as SendPurchaseInfo: operation, id, XML text, end
                        // marker.
                        byte[] responseMessage = Encoding.ASCII.GetBytes(string.Format("{0}|{1}|{2}|{3}",
                                                                            SymeRenOperationType.ResponseOnClient,
                                                                            fileName, f, EndMessageSymbol));
                        if (senderSocket != null)
                        {
                            senderSocket.Send(responseMessage);
                            senderSocket.Shutdown(SocketShutdown.Both);
                        }

                        // The files are deleted only after Send has returned, so a failure leaves
                        // them queued for the next attempt.
                        File.Delete(FileHelper.GetNonSendedFileXmlPath(fileName));
                        File.Delete(FileHelper.GetRequestXmlPath(fileName));
                        File.Delete(FileHelper.GetResponseXmlPath(fileName));

                    }
                } while (FileHelper.IsFileForSend() != null);
                SenderTimer.Stop();
                Log.Write("File was correctly sended", Log.MessageType.Debug, "SenderTimer_Elapsed");
            }
            catch (SocketException exception)
            {
                Log.Write(exception, Log.MessageType.Error, "SenderTimer_Elapsed");
                SenderTimer.Start();
            }
            catch (Exception exception)
            {
                Log.Write(exception, Log.MessageType.Error, "SenderTimer_Elapsed");
                SenderTimer.Start();
            }
        }

        private static string ReceiveMessageFromSocet(Socket senderSocket)
        {
            // Each Receive fills this 1000-byte buffer from the start, while the list gathers
            // every byte read so far.
            Byte[] receiveMessageByte = new Byte[1000];
            List<byte> receiveMessageArray = new List<byte>(1000);
            // Each Receive waits at most ReceiveTimeout milliseconds, after which a
            // SocketException goes to the caller.
            senderSocket.ReceiveTimeout = ConfigManager.ReceiveTimeout;

            // This is the read budget: after twenty reads without the end marker, the next read is
            // followed by an exception.
            int counter = 20;

            do
            {
                int recived = senderSocket.Receive(receiveMessageByte);

                for (int i = 0; i < recived; i++)
                {
                    receiveMessageArray.Add(receiveMessageByte[i]);
                }

                if (counter == 0)
                {
                    throw new Exception("Can't get message");
                }

                counter = counter - 1;

            } while (!Encoding.ASCII.GetString(receiveMessageByte).Contains(EndMessageSymbol));

            Log.Write("ReceiveMessageFromSocet",Log.MessageType.Debug, "ReceiveMessageFromSocet");

            // Returns the whole gathered reply, marker included, for GetClientInfo to split on
            // '|'.
            return Encoding.ASCII.GetString(receiveMessageArray.ToArray());
        }

        public static selected GetClientInfo(string clientId, int tradePlace, int terminalId)
        {
            // A running timer means a resend is pending, so it is run synchronously here. If that
            // run failed and restarted the timer, the lookup is abandoned with null.
            if (SenderTimer.Enabled)
            {
                SenderTimer_Elapsed(null, null);
                if (SenderTimer.Enabled)
                {
                    return null;
                }
            }

            try
            {
                using (Socket senderSocket = GetConnectedSocket())
                {
                    Log.Write("Socket connected to" + senderSocket.RemoteEndPoint, Log.MessageType.Debug, "GetClientInfo");
                   
                    byte[] getClientInfoMessage = Encoding.ASCII.GetBytes(
                        string.Format("{0}|{1}|{2}|{3}|{4}", SymeRenOperationType.RequestOnClient, clientId,
                                      tradePlace, terminalId, EndMessageSymbol));

                    Log.Write(string.Format("{0}|{1}|{2}|{3}|{4}", SymeRenOperationType.RequestOnClient, clientId,
                                      tradePlace, terminalId, EndMessageSymbol),Log.MessageType.Debug);

                    senderSocket.Send(getClientInfoMessage);
                    var recivedMessage = ReceiveMessageFromSocet(senderSocket);

                    senderSocket.Shutdown(SocketShutdown.Both);

                    Log.Write("ListnerRun, message='" + recivedMessage + "'", Log.MessageType.Debug, "GetClientInfo");

                    // Reply format is "<response>|<xml>|<end>". Field 0 must be a
                    // SymeRenProxyResponse name, or Enum.Parse throws.
                    if ((SymeRenProxyResponse)Enum.Parse(typeof(SymeRenProxyResponse), recivedMessage.Split('|')[0]) == SymeRenProxyResponse.NoClient)
                    {
                        // A NoClient reply ends the lookup with null and writes no file.
                        return null;
                    }

                    if (File.Exists(FileHelper.GetRequestXmlPath(clientId)))
                    {
                        File.Delete(FileHelper.GetRequestXmlPath(clientId));
                    }

                    // The XML is stored under the client id and read back by
                    // SerializeClientInfoFile after the socket is disposed.
                    File.WriteAllText(FileHelper.GetRequestXmlPath(clientId), recivedMessage.Split('|')[1]);
                }

                return SerializeClientInfoFile(clientId);
                
            }
            catch (SocketException exception)
            {
                Log.Write(exception, Log.MessageType.Error, "GetClientInfo");
            }
            catch (Exception exception)
            {
                Log.Write(exception, Log.MessageType.Error, "GetClientInfo");
            }
            // Any socket or other error is logged and reported as no client.
            return null;
        }

        public static void SendPurchaseInfo(redeem message, string clientId)
        {
            
            try
            {
                // The response file is written before connecting, so it already exists for the
                // copy into the unsent location if sending fails.
                var responseText = CreateFileToResponse(message, clientId);

                using (Socket senderSocket = GetConnectedSocket())
                {

                    Log.Write("Socket connected to" + senderSocket.RemoteEndPoint,Log.MessageType.Debug, "Messager");

                    byte[] responseMessage = Encoding.ASCII.GetBytes(string.Format("{0}|{1}|{2}|{3}",
                                                                            SymeRenOperationType.ResponseOnClient,
                                                                            clientId, responseText, EndMessageSymbol));
                    senderSocket.Send(responseMessage);
                }
                // After a successful send, the request and response files for this client are no
                // longer needed.
                File.Delete(FileHelper.GetRequestXmlPath(clientId));
                File.Delete(FileHelper.GetResponseXmlPath(clientId));
                
            }
            catch (SocketException exception)
            {
                Log.Write(exception, Log.MessageType.Error, "Message");
                // Queues the response file that was already written, for SenderTimer_Elapsed to
                // resend.
                File.Copy(FileHelper.GetResponseXmlPath(clientId), FileHelper.GetNonSendedFileXmlPath(clientId));
                SenderTimer.Start();
            }
            catch (Exception e)
            {
                Log.Write(e, Log.MessageType.Error, "Messager");
                File.Copy(FileHelper.GetResponseXmlPath(clientId), FileHelper.GetNonSendedFileXmlPath(clientId));
                SenderTimer.Start();
            }
           
        }

        private static string CreateFileToResponse(redeem message, string clientId)
        {
            try
            {
                XmlSerializer xmlSer = new XmlSerializer(typeof(redeem));
                using (TextWriter writer = new StreamWriter(FileHelper.GetResponseXmlPath(clientId)))
                {
                    xmlSer.Serialize(writer, message);
                }
                // The text sent is read back from the file just written, so the file and the
                // message match.
                return File.ReadAllText(FileHelper.GetResponseXmlPath(clientId));
            }
            catch (Exception exception)
            {
                Log.Write(exception, Log.MessageType.Error, "CreateFileToResponse");
                // Any serialization or file error is rethrown as a plain Exception, which the
                // general catch in SendPurchaseInfo handles.
                throw new Exception("Can't create or read file with response");
            }
           
        }

        /// <summary>
        /// Deserializes the client XML that GetClientInfo saved under this id. A missing file or
        /// invalid XML is logged and gives null.
        /// </summary>
        public static selected SerializeClientInfoFile(string cliendId)
        {
            selected clInfo = null;
            try
            {
                XmlSerializer xmlSer = new XmlSerializer(typeof(selected));
                using (var stream = new FileStream(FileHelper.GetRequestXmlPath(cliendId), FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    clInfo = (selected)xmlSer.Deserialize(stream);
                }
            }
            catch (Exception exception)
            {
                Log.Write(exception, Log.MessageType.Error, "SerializeClientInfoFile");
                return clInfo;
            }
           return clInfo;
        }
        
    }
}
