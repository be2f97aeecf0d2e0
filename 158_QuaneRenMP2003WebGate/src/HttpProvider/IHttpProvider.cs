/*
 * Declares an HTTP server driver: Start takes a port and an IPAddress filter, Stop and IsRunning
 * control its life, the HttpQuery event reports queries, and its properties set packet size,
 * timeouts and code page.
 */
using System;
using System.Net;

namespace QuaneRen.MP2003.WebGate.HttpProvider
{
  public interface IHttpProvider
  {
    //service methods
    event EventHandler < HttpQueryEventArgs > HttpQuery;
    //info properies
    string DriverID { get; }
    string DriverFriendlyName { get; }

    //services for server controlling
    void Start(int port, IPAddress[] ipFilter);
    void Stop();
    bool IsRunning { get; }

    //sevices for server configuring
    int ClientPacketMaxSize { get; set; }
    int Port { get; }
    IPAddress[] IPFilter { get; }
    int ClientQueryTimeout { get; set; }
    Version ProtocolVersion { get; }
    int SocketActivityTime { set; get; }
    int CodePage { get; set; }
  }
}
