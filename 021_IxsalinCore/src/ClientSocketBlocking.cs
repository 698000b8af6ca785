using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Timers;

namespace Ixsalin.Core
{
    /// <summary>
    /// A client socket that uses blocking sockets.
    /// </summary>
    public class ClientSocketBlocking : IManageableIxsalinSocket
    {
        /// <summary>
        /// The thread that runs the connection, for both receiving and sending data.
        /// </summary>
        private SocketThread socketThread;

        /// <summary>
        /// Whether this is currently connected or not.
        /// </summary>
        private SmartHandlerHolder<bool> isConnected;

        /// <summary>
        /// The bytes received event.
        /// </summary>
        public event BytesHandler BytesReceived;

        /// <summary>
        /// Whether the socket is currently connected or not.
        /// </summary>
        public ISmartHandler<bool> IsConnected
        {
            get { return isConnected; }
        }

        /// <summary>
        /// Creates the socket.
        /// </summary>
        public ClientSocketBlocking()
        {
            isConnected = new SmartHandlerHolder<bool>(false);
        }

        /// <summary>
        /// Shuts down the socket.
        /// </summary>
        public void Shutdown()
        {
            Stop();
            isConnected.Clear();
        }

        /// <summary>
        /// Starts the client socket.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        public void Start(string host, int port)
        {
            Stop();
            socketThread = new SocketThread(host, port, delegate(IArray<byte> bytes)
            {
                BytesHandlerHelper.FireHandler(BytesReceived, bytes);
            });
            isConnected.SetHandler(socketThread.IsConnected);
        }

        /// <summary>
        /// Stops the socket from running, and closes the underlying connection if it is connected.
        /// </summary>
        public void Stop()
        {
            isConnected.Clear();
            if (socketThread == null)
            {
                return;
            }
            socketThread.Stop();
            socketThread = null;
        }

        /// <summary>
        /// Sends bytes to the network. Returns whether the bytes could be sent.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public bool SendBytes(IArray<byte> bytes)
        {
            SocketThread st = socketThread;
            if (st == null)
            {
                return false;
            }
            return st.SendBytes(bytes);
        }

        /// <summary>
        /// A thread that manages a network connection.
        /// </summary>
        private class SocketThread
        {
            /// <summary>
            /// The host to connect to.
            /// </summary>
            private string host;

            /// <summary>
            /// The port to connect to.
            /// </summary>
            private int port;

            /// <summary>
            /// The code to execute when bytes are received.
            /// </summary>
            private Action<IArray<byte>> onBytes;

            /// <summary>
            /// The socket.
            /// </summary>
            private TcpClient socket;

            /// <summary>
            /// The network stream, used for communication.
            /// </summary>
            private NetworkStream stream;

            /// <summary>
            /// The buffer to use when reading data from the connection.
            /// </summary>
            private Byte[] readBuffer;

            /// <summary>
            /// Whether we are currently connected.
            /// </summary>
            private SmartHandlerRWThread<bool> isConnected;

            /// <summary>
            /// The thread we use. Is started automatically.
            /// </summary>
            private Thread thread;

            /// <summary>
            /// Whether the thread should currently be running or not.
            /// </summary>
            private bool isRunning;

            /// <summary>
            /// Creates the thread.
            /// </summary>
            /// <param name="host">The host to connect to.</param>
            /// <param name="port">The port to connect to.</param>
            /// <param name="onBytes">The code to execute when we receive bytes.</param>
            public SocketThread(string host, int port, Action<IArray<byte>> onBytes)
            {
                this.port = port;
                this.host = host;
                this.onBytes = onBytes;
                this.isRunning = true;
                this.isConnected = new SmartHandlerRWThread<bool>(false);

                thread = new Thread(Thread_Main);
                thread.Start();
            }

            /// <summary>
            /// The main code that interacts with the network. Runs until Stop is called, then closes the connection.
            /// </summary>
            private void Thread_Main()
            {
                while (true)
                {
                    if(!isRunning)
                    {
                        if (socket != null)
                        {
                            socket.Close();
                        }
                        return;
                    }
                    try
                    {
                        if (isConnected.Value)
                        {
                            Thread_ReadData();
                        }
                        else
                        {
                            Thread_TryToConnect();
                        }
                    }
                    catch (Exception ex)
                    {
                        CrashReporter.WriteException("ClientSocketBlocking-SocketThread-Thread_Main", ex);
                        isConnected.Value = socket != null && socket.Connected;
                    }
                }
            }

            /// <summary>
            /// Tries to connect to the remote end.
            /// </summary>
            private void Thread_TryToConnect()
            {
                if (socket != null)
                {
                    socket.Close();
                    socket = null;
                }
                socket = new TcpClient();

                socket.ReceiveTimeout = 10;
                socket.ReceiveBufferSize = 1048576;

                if (readBuffer == null)
                {
                    readBuffer = new Byte[socket.ReceiveBufferSize];
                }

                IAsyncResult result = socket.BeginConnect(host, port, null, null);
                Console.WriteLine("Result: {0}", result.IsCompleted);
                if (result.AsyncState != null)
                {
                    Console.WriteLine("State: {0}", result.AsyncState);
                }

                result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(0.2));
                if (socket.Connected)
                {
                    isConnected.Value = true;
                    stream = socket.GetStream();
                    stream.ReadTimeout = 2000;
                }
            }

            /// <summary>
            /// Reads data from the connection.
            /// </summary>
            private void Thread_ReadData()
            {
                int lastReceive = stream.Read(readBuffer, 0, readBuffer.Length);
                
                if (lastReceive > 0)
                {
                    RawArray<Byte> bytes = new RawArray<Byte>(readBuffer, lastReceive);

                    onBytes(bytes);
                }

                isConnected.Value = lastReceive > 0 && socket.Connected;
            }

            /// <summary>
            /// Stops the thread from running; the thread closes the underlying connection when it exits.
            /// </summary>
            public void Stop()
            {
                isRunning = false;
            }

            /// <summary>
            /// Sends the bytes to the network. Returns whether the bytes could be sent.
            /// </summary>
            /// <param name="bytes"></param>
            /// <returns></returns>
            public bool SendBytes(IArray<byte> bytes)
            {
                if (stream == null)
                {
                    return false;
                }

                try
                {
                    stream.Write(bytes.ToArray(), 0, bytes.Count);
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Whether this is currently connected or not.
            /// </summary>
            public ISmartHandler<bool> IsConnected
            {
                get { return isConnected; }
            }
        }
    }
}
