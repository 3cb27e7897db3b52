using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Controller
{
    /// <summary>
    /// Listens on all addresses at the port and serves one client on a background thread. Each
    /// message read is handed to the TxtController and its reply written back. When the client
    /// closes, the controller restarts the server for the next one.
    /// </summary>
    public class TcpServer
    {
        private Logger _logger = SingletonBase<Logger>.Instance;
        private TxtController _controller;
        private TcpListener _listener;
        private TcpClient _client;
        private NetworkStream _stream;
        private volatile bool _shutDown = false;

        public TcpServer(int port, TxtController controller)
        {
            this._controller = controller;
            this._listener = new TcpListener(IPAddress.Any, port);
            this._listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// This machine's IPv4 address, for the IP text.
        /// </summary>
        public string GetLocalIPAddress()
        {
            IPAddress[] addresses = Dns.GetHostAddresses(Dns.GetHostName());
            IPAddress address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))
                ?? addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return (address ?? IPAddress.Loopback).ToString();
        }

        public void SendMessage(byte[] message)
        {
            NetworkStream stream = this._stream;
            if (stream == null)
            {
                return;
            }
            lock (stream)
            {
                stream.Write(message, 0, message.Length);
            }
        }

        /// <summary>
        /// Closes the client and the listener, so that the port can be listened on again at once.
        /// </summary>
        public void ShutDown()
        {
            this._shutDown = true;
            this._client?.Close();
            this._listener.Stop();
        }

        private void Serve()
        {
            try
            {
                this._client = this._listener.AcceptTcpClient();
                this._stream = this._client.GetStream();
                byte[] buffer = new byte[4096];
                int length;
                while ((length = this._stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] reply;
                    try
                    {
                        reply = this._controller.HandleInteraction(buffer.Take(length).ToArray());
                    }
                    catch (Exception e)
                    {
                        // the message gets no reply, and the connection goes on
                        this._logger.CombinedLog(e.Message, LogLevel.Error);
                        continue;
                    }
                    this.SendMessage(reply);
                }
            }
            catch (Exception) when (this._shutDown)
            {
                return;
            }
            catch (Exception e)
            {
                this._logger.CombinedLog(e.Message, LogLevel.Warn);
            }
            if (!this._shutDown)
            {
                this._controller.RestartServer();
            }
        }
    }
}
