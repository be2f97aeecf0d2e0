/*
 * Sends HTTP requests to one host over plain http using HttpWebRequest and returns the response
 * body as text or as a raw stream. Every public call first builds its request through
 * NewAutorizationRequest, which joins the host and path and applies the current timeout. The
 * string POST and PATCH send their body over HTTP/1.0. The byte-array POST sends a bitmap body
 * with an explicit length.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;

namespace DrabeRen
{
    internal class SessionData
    {

        public string User { get; set; }
        public string Password { get; set; }
        public string Realm { get; set; }
        public string Nonce { get; set; }
        public string Qop { get; set; }
        public string Cnonce { get; set; }
        public string Opaque { get; set; }
        public int Nc { get; set; }

    }

    public class DrabeRenConnectAPI
    {

        private readonly string _host;
        /// <summary>
        /// Milliseconds; the default 15000 is 15 seconds and applies to both the request timeout
        /// and the read/write timeout.
        /// </summary>
        private int _timeout = 15000;

        /// <summary>
        /// The value is read when each request is created, so a change affects only requests built
        /// after it.
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public DrabeRenConnectAPI(string host, string user, string password, int timeOut)
        {
            _host = "http://" + host;
            _timeout = timeOut * 1000;
        }

        public DrabeRenConnectAPI(string host)
        {
            _host = "http://" + host;
        }

        public void Registration(string user, string password)
        {

        }

        private HttpWebRequest NewAutorizationRequest(string dir)
        {
            var connection = (HttpWebRequest)WebRequest.Create(new Uri(_host + dir));
            connection.Timeout = _timeout;
            connection.ReadWriteTimeout = _timeout;
            return connection;
        }

        public string GET(string dir, int count=0)
        {
            string result;

            var myRequest = NewAutorizationRequest(dir);

            // GetResponse throws WebException on an error status or a timeout, and that exception
            // propagates to the caller.
            var response = myRequest.GetResponse();

            using (var sr = new StreamReader(response.GetResponseStream()))
            {
                result = sr.ReadToEnd();
            }

            return result;
        }

        // get access the stream of return data directly 
        public Stream GETSTREAM(string dir, int count = 0)
        {
            var myRequest = NewAutorizationRequest(dir);

            var response = myRequest.GetResponse();

            // The caller owns the returned stream and must close it; the response stays open until
            // it is closed.
            return response.GetResponseStream();
        }

        public string POST(string dir, string content, int count = 0)
        {
            string result;

            var myRequest = NewAutorizationRequest(dir);

            myRequest.Method = "POST";
            myRequest.ProtocolVersion = HttpVersion.Version10;

            // Disposing the writer closes the request stream, so the body is complete before
            // GetResponse is called.
            using (var sw = new StreamWriter(myRequest.GetRequestStream()))
            {
                sw.Write(content);
            }

            var response = myRequest.GetResponse();

            using (var sr = new StreamReader(response.GetResponseStream()))
            {
                result = sr.ReadToEnd();
            }

            return result;
        }

        public string POST(string dir, byte[] content, int count = 0)
        {
            string result;

            var myRequest = NewAutorizationRequest(dir);
            myRequest.Method = "POST";
            // Turning off Expect: 100-continue sends the body together with the headers instead of
            // waiting for an interim reply from the server.
            myRequest.ServicePoint.Expect100Continue = false;
            myRequest.ContentType = "image/bmp";
            myRequest.Headers.Add("UA-CPU", "x86");
            // This length must equal the number of bytes written below.
            myRequest.ContentLength = content.Length;

            var rs = myRequest.GetRequestStream();
            rs.Write(content, 0, content.Length);

            var response = myRequest.GetResponse();

            using (var sr = new StreamReader(response.GetResponseStream()))
            {
                result = sr.ReadToEnd();
            }

            return result;
        }

        public string PATCH(string dir, string content, int count = 0)
        {
            string result;
            var myRequest = NewAutorizationRequest(dir);

            // The request goes out as POST, and the X-HTTP-Method-Override header asks the server
            // to treat it as PATCH.
            myRequest.Method = "POST";
            myRequest.Headers.Add("X-HTTP-Method-Override", "PATCH");
            myRequest.ProtocolVersion = HttpVersion.Version10;

            using (var sw = new StreamWriter(myRequest.GetRequestStream()))
            {
                sw.Write(content);
            }

            var response = myRequest.GetResponse();

            using (var sr = new StreamReader(response.GetResponseStream()))
            {
                result = sr.ReadToEnd();
            }

            return result;
        }

    }
}
