// Stand-in for the game server: TCP on 127.0.0.1 (a free port). It does not know the message
// format: the host hands it the frame reader (InterMsg's ByteArray.ReadFrame). It records every
// frame body it receives and writes the frames the host pushes to the connected clients. It
// decides nothing of the game. While it runs, frames keep pace with real time (UnityHost.busy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Stubs
{
    public class GameServer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Func<Stream, byte[]> readFrame;
        readonly List<TcpClient> clients = new List<TcpClient>();

        /// <summary>Every frame body received, in order.</summary>
        public readonly List<byte[]> Received = new List<byte[]>();

        public int Port { get; private set; }

        /// <summary>Clients connected now.</summary>
        public int Connections { get { lock (clients) return clients.Count; } }

        /// <summary>readFrame reads one frame from the stream and returns its body, null at the end.</summary>
        public GameServer(Func<Stream, byte[]> readFrame)
        {
            this.readFrame = readFrame;
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Interlocked.Increment(ref UnityHost.busy);
            new Thread(Accept) { IsBackground = true }.Start();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (clients) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                byte[] body;
                while ((body = readFrame(client.GetStream())) != null)
                    lock (Received) Received.Add(body);
            }
            catch (Exception) { }
            lock (clients) clients.Remove(client);
            client.Close();
        }

        /// <summary>Writes a whole frame to every connected client.</summary>
        public void Push(byte[] frame)
        {
            lock (clients)
                foreach (TcpClient client in clients)
                    client.GetStream().Write(frame, 0, frame.Length);
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients)
                foreach (TcpClient client in clients)
                    client.Close();
            Interlocked.Decrement(ref UnityHost.busy);
        }
    }
}
