using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace _x3ex
{
    /// <summary>
    /// Receives the game server's UDP messages on a background thread and hands each one to
    /// SBData.paser.
    /// </summary>
    public class cReceiver
    {
        private SBData Feed;
        private int Port;
        private UdpClient Client;

        /// <summary>
        /// The receiver for this SBData, listening on this port of any address once started.
        /// </summary>
        public cReceiver(SBData Feed, int Port)
        {
            this.Feed = Feed;
            this.Port = Port;
        }

        /// <summary>
        /// Opens the socket and starts the receiving thread.
        /// </summary>
        public void Start()
        {
            Client = new UdpClient(new IPEndPoint(IPAddress.Any, Port));
            Thread ReceiveThread = new Thread(Receive);
            ReceiveThread.IsBackground = true;
            ReceiveThread.Start();
        }

        /// <summary>
        /// Closes the socket, which ends the receiving thread.
        /// </summary>
        public void Stop()
        {
            Client.Close();
        }

        private void Receive()
        {
            IPEndPoint From = null;
            while (true)
            {
                byte[] Message;
                try
                {
                    Message = Client.Receive(ref From);
                }
                catch (Exception)
                {
                    // The socket was closed by Stop.
                    return;
                }

                try
                {
                    Feed.paser(Encoding.UTF8.GetString(Message));
                }
                catch (Exception)
                {
                    // A message that paser cannot read is skipped.
                }
            }
        }
    }
}
