using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ixsalin.Core
{
	public interface IBytesReceiver
	{
		event BytesHandler BytesReceived;
	}

	/// <summary>
	/// One end of a connection that carries messages.
	/// </summary>
	public interface IIxsalinSocket : IBytesReceiver
	{
		ISmartHandler<bool> IsConnected { get; }
		bool SendBytes(IArray<byte> bytes);
	}

	public interface IManageableIxsalinSocket : IIxsalinSocket, IShutdown
	{
		void Start(string host, int port);
		void Stop();
	}

	public interface IIxsalinMessageSender
	{
		void Send(IIxsalinMessage message);
	}

	public interface IIxsalinMessageReceiver
	{
		event IxsalinMessageHandler MessageReceived;
	}

	public interface IIxsalinMessageIO : IIxsalinMessageSender, IIxsalinMessageReceiver
	{
	}

	public interface IIOManager
	{
		IIxsalinSocket GetClient(string host, int port);
		void Remove(IIxsalinSocket socket);
	}

	/// <summary>
	/// The server side of one client connection; shut down when the connection ends.
	/// </summary>
	public interface IServerClientApp : IShutdown
	{
	}

	public interface IServerClientAppFactory
	{
		IServerClientApp Create(IIxsalinSocket socket);
	}

	/// <summary>
	/// A TCP connection whose received bytes wait in a queue until the owner's Cycle hands them on,
	/// so that they are handled on the owner's thread.
	/// </summary>
	public class IxsalinSocketConnection
	{
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly ConcurrentQueue<byte[]> received = new ConcurrentQueue<byte[]>();
		private readonly object sendLock = new object();
		private volatile bool isOpen;

		public IxsalinSocketConnection(TcpClient client)
		{
			this.client = client;
			stream = client.GetStream();
			isOpen = true;

			var thread = new Thread(Read);
			thread.IsBackground = true;
			thread.Name = "IxsalinSocketConnection";
			thread.Start();
		}

		public bool IsOpen
		{
			get { return isOpen; }
		}

		public string Host
		{
			get { return ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString(); }
		}

		private void Read()
		{
			var buffer = new byte[65536];
			try
			{
				while (isOpen)
				{
					int n = stream.Read(buffer, 0, buffer.Length);
					if (n <= 0)
						break;

					var chunk = new byte[n];
					Buffer.BlockCopy(buffer, 0, chunk, 0, n);
					received.Enqueue(chunk);
				}
			}
			catch (Exception)
			{
				// The connection was closed or broken.
			}
			isOpen = false;
		}

		/// <summary>
		/// Hands each chunk received since the last call to the handler.
		/// </summary>
		public void Deliver(Action<IArray<byte>> handler)
		{
			byte[] chunk;
			while (received.TryDequeue(out chunk))
				handler(new RawArray<byte>(chunk, chunk.Length));
		}

		public bool Send(IArray<byte> bytes)
		{
			if (!isOpen)
				return false;

			try
			{
				var data = new byte[bytes.Count];
				for (int i = 0; i < data.Length; i++)
					data[i] = bytes[i];

				lock (sendLock)
					stream.Write(data, 0, data.Length);
				return true;
			}
			catch (Exception)
			{
				isOpen = false;
				return false;
			}
		}

		public void Close()
		{
			isOpen = false;
			client.Close();
		}
	}

	/// <summary>
	/// The client end of a connection. With a timing helper it cycles by itself; without one its
	/// owner calls Cycle to have the received bytes handed on.
	/// </summary>
	public class ClientSocket : IxsalinSocketBase, IIxsalinSocket
	{
		private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(1);
		private IxsalinSocketConnection connection;

		public ClientSocket(ITimingHelper timing)
			: base(timing)
		{
			if (timing != null)
				AddRepeat(Cycle, "ClientSocket");
		}

		public event BytesHandler BytesReceived;

		public string Host { get; private set; }

		public bool TryOpen(string host, int port)
		{
			Close();
			Host = host;

			var client = new TcpClient();
			try
			{
				var result = client.BeginConnect(host, port, null, null);
				if (!result.AsyncWaitHandle.WaitOne(ConnectTimeout) || !client.Connected)
				{
					client.Close();
					return false;
				}
				client.EndConnect(result);
			}
			catch (Exception)
			{
				client.Close();
				return false;
			}

			connection = new IxsalinSocketConnection(client);
			SetIsConnected(true);
			return true;
		}

		public void Cycle()
		{
			var current = connection;
			if (current == null)
				return;

			current.Deliver(bytes => BytesHandlerHelper.FireHandler(BytesReceived, bytes));
			SetIsConnected(current.IsOpen);
		}

		public bool SendBytes(IArray<byte> bytes)
		{
			var current = connection;
			return current != null && current.Send(bytes);
		}

		public void Close()
		{
			if (connection != null)
			{
				connection.Close();
				connection = null;
			}
			SetIsConnected(false);
		}

		protected override void DoShutdown()
		{
			Close();
			base.DoShutdown();
		}
	}

	/// <summary>
	/// Listens on a port and gives each client that connects an app from its factory, on the timing
	/// thread; the app is shut down when its client goes.
	/// </summary>
	public class ServerSocket : BaseTimeListener
	{
		private readonly ConcurrentQueue<TcpClient> accepted = new ConcurrentQueue<TcpClient>();
		private readonly List<Client> clients = new List<Client>();
		private TcpListener listener;
		private IServerClientAppFactory factory;

		public ServerSocket(ITimingHelper timing)
			: base(timing)
		{
			AddRepeat(Cycle, "ServerSocket");
		}

		public bool TryOpen(int port)
		{
			try
			{
				listener = new TcpListener(IPAddress.Any, port);
				listener.Start();
			}
			catch (Exception e)
			{
				CrashReporter.WriteException("ServerSocket-TryOpen", e);
				listener = null;
				return false;
			}

			var thread = new Thread(Accept);
			thread.IsBackground = true;
			thread.Name = "ServerSocket";
			thread.Start(listener);
			return true;
		}

		public void SetAppFactory(IServerClientAppFactory factory)
		{
			this.factory = factory;
		}

		private void Accept(object state)
		{
			var toListen = (TcpListener)state;
			try
			{
				while (true)
					accepted.Enqueue(toListen.AcceptTcpClient());
			}
			catch (Exception)
			{
				// The listener was stopped.
			}
		}

		private void Cycle()
		{
			if (factory != null)
			{
				TcpClient tcpClient;
				while (accepted.TryDequeue(out tcpClient))
				{
					var client = new Client(new IxsalinSocketConnection(tcpClient));
					client.App = factory.Create(client);
					clients.Add(client);
				}
			}

			foreach (var client in clients.ToArray())
			{
				client.Cycle();
				if (client.IsConnected.Value)
					continue;

				clients.Remove(client);
				client.Close();
			}
		}

		protected override void DoShutdown()
		{
			if (listener != null)
				listener.Stop();

			foreach (var client in clients)
				client.Close();
			clients.Clear();
			base.DoShutdown();
		}

		private class Client : IxsalinSocketBase, IIxsalinSocket
		{
			private readonly IxsalinSocketConnection connection;

			public Client(IxsalinSocketConnection connection)
				: base(null)
			{
				this.connection = connection;
				SetIsConnected(true);
			}

			public IServerClientApp App { get; set; }

			public event BytesHandler BytesReceived;

			public void Cycle()
			{
				connection.Deliver(bytes => BytesHandlerHelper.FireHandler(BytesReceived, bytes));
				SetIsConnected(connection.IsOpen);
			}

			public bool SendBytes(IArray<byte> bytes)
			{
				return connection.Send(bytes);
			}

			public void Close()
			{
				if (App != null)
					App.Shutdown();
				connection.Close();
				SetIsConnected(false);
			}
		}
	}

	/// <summary>
	/// Keeps a client socket connected to an app's server, trying again while it is not.
	/// </summary>
	public class ClientAppConnection : BaseTimeListener
	{
		private static readonly TimeSpan RetryInterval = TimeSpan.FromSeconds(1);
		private readonly string host;
		private readonly int port;
		private readonly ClientSocket socket;
		private DateTime nextTry;

		public ClientAppConnection(ITimingHelper timing, string host, int port)
			: base(timing)
		{
			this.host = host;
			this.port = port;
			socket = AddChild(new ClientSocket(timing));
			AddRepeat(Cycle, "ClientAppConnection");
		}

		private void Cycle()
		{
			if (socket.IsConnected.Value || Timing.GetTime() < nextTry)
				return;

			nextTry = Timing.GetTime() + RetryInterval;
			socket.TryOpen(host, port);
		}

		public IIxsalinSocket Socket
		{
			get { return socket; }
		}
	}
}
