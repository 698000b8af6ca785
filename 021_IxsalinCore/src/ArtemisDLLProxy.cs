/*
 * Exposes the IArtemisDLL camera API by exchanging IxsalinMessage requests and replies with a
 * service at a given host and port over a ClientSocket. A request goes out through
 * WaitForResponse, which pumps the socket and scans a shared queue for the reply whose header
 * matches the request. OnMessageReceived sends unsolicited event messages, chosen by method ID, to
 * handlers that push state into an ArtemisDLLCameraProxyManager; every other message is queued for
 * WaitForResponse. Most public API methods find a camera proxy by handle in that manager and
 * forward the call, turning a missing camera or any exception into a logged default result. When
 * the socket reports connected, the API version is fetched and one further message is sent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Linq;

namespace Ixsalin.Core
{
	/// <summary>
	/// Acts as the IArtemisDLL implementation and also as the IArtemisDLLServerCaller handed to the
	/// camera manager, so camera proxies can reach the service through this object. It derives from
	/// BaseListener to get the AddListen hookup on the socket's connection state.
	/// </summary>
	public class ArtemisDLLProxy : BaseListener, IArtemisDLL, IShutdown, IArtemisDLLServerCaller
	{
		private const string key = "EEPROM_ACCESS_KEY_PLACEHOLDER";

		/// <summary>
		/// Host and port are kept so WaitForResponse can reopen the socket before a send if the
		/// connection has dropped.
		/// </summary>
		private string host;
		private int port;
		private ClientSocket clientSocket;
		private IxsalinMessageSender messageSender;
		private IxsalinMessageParser messageParser;
		/// <summary>
		/// Queue of reply messages from the socket that no event handler claimed. WaitForResponse
		/// scans it, and it removes only the entry it returns, so a reply with no waiting request
		/// stays queued.
		/// </summary>
		private SimpleArray<IIxsalinMessage> messages;
		private ArtemisDLLCameraProxyManager cameraManager;
		/// <summary>
		/// Filled by AssertAPIVersion each time the connection comes up. It stays at the handler's
		/// initial value if the version request fails.
		/// </summary>
		private SmartHandler<int> apiVersion;
		/// <summary>
		/// Lock object taken by GetValue so that only one request/response round trip runs through
		/// it at a time. Without the lock, two waiting callers could interleave sends and scans of
		/// the shared queue.
		/// </summary>
		private object padlock;
		/// <summary>
		/// Maps an incoming message's method ID to the handler for that event. Any ID not in this
		/// map is treated as a reply and queued.
		/// </summary>
		private Dictionary<int, IMessageProcessor> messageProcessors;

		/// <summary>
		/// Setup order matters: the event table and the camera manager exist before the socket
		/// opens and before the parser is subscribed, so no incoming message can reach
		/// OnMessageReceived while those are still null. The result of the first TryOpen is ignored
		/// here; WaitForResponse retries the open on demand, and the connection listener covers a
		/// later connect.
		/// </summary>
		public ArtemisDLLProxy(string host, int port)
		{
			this.host = host;
			this.port = port;
			this.padlock = new object();
			this.apiVersion = new SmartHandler<int>();
			this.DLLVersion = new SmartHandler<int>(734);

			messageProcessors = new Dictionary<int, IMessageProcessor>();

			// Each entry pairs a method ID with its handler. MessageProcessor checks the ID again
			// before calling the handler, so key and constructor argument must stay equal or the
			// handler silently never runs. Add throws on a duplicate key, so each ID can appear
			// only once.
			messageProcessors.Add(212, new MessageProcessor(212, OnDevicesRefreshed));
			messageProcessors.Add(210, new MessageProcessor(210, OnConnectionChanged));
			messageProcessors.Add(422, new MessageProcessor(422, OnCameraStateChanged));
			messageProcessors.Add(420, new MessageProcessor(420, OnImageIsReady));
			messageProcessors.Add(421, new MessageProcessor(421, OnImageNotReady));
			messageProcessors.Add(423, new MessageProcessor(423, OnDownloadPercentChanged));
			messageProcessors.Add(424, new MessageProcessor(424, OnExposureStartTimeInfoChanged));
			messageProcessors.Add(1231, new MessageProcessor(1231, OnInDarkModeChanged));
			messageProcessors.Add(510, new MessageProcessor(510, OnTemperatureSensorInfoUpdated));
			messageProcessors.Add(511, new MessageProcessor(511, OnTemperatureCoolingInfoUpdated));

			// The manager receives this object twice, once as each of the two roles it takes in
			// its constructor.
			cameraManager = new ArtemisDLLCameraProxyManager(this, this);
			clientSocket = new ClientSocket(null);
			clientSocket.TryOpen(host, port);
			messages = new SimpleArray<IIxsalinMessage>();

			this.messageSender = new IxsalinMessageSender(clientSocket);
			this.messageParser = new IxsalinMessageParser(clientSocket);
			// Every message the parser decodes from the socket enters the class here, either to an
			// event handler or into the reply queue.
			this.messageParser.MessageReceived += OnMessageReceived;

			// Registers OnConnectedChanged against the socket's IsConnected handler so the
			// connect-time handshake runs whenever that state changes.
			AddListen(clientSocket.IsConnected, OnConnectedChanged, true);
		}

		/// <summary>
		/// Does nothing on a change to disconnected; on a change to connected, it fetches the
		/// service's API version first and then sends one message.
		/// </summary>
		private void OnConnectedChanged()
		{
			if(!clientSocket.IsConnected.Value)
				return;

			AssertAPIVersion();
			// Sent without waiting for any reply, unlike the version request above it, so the call
			// returns at once.
			messageSender.Send(new IxsalinMessage<bool>(1, 1401, false));
		}

		/// <summary>
		/// Requests method ID 101 and, only if a reply came back and decoded, stores the integer in
		/// apiVersion. On failure the previous value is kept and nothing is thrown.
		/// </summary>
		private void AssertAPIVersion()
		{
			int version = 0;
			if(GetValue(101, out version))
			{
			   apiVersion.Value = version;
			}
		}

		/// <summary>
		/// Sends a parameterless request with the given method ID and decodes the first value of
		/// the reply as T. It returns false with value set to default(T) when no reply arrives
		/// (WaitForResponse gave null) or when sending, waiting or decoding throws; the exception
		/// is logged with the method ID.
		/// </summary>
		private bool GetValue<T>(int methodID, out T value)
		{
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage(1, methodID);
               var response = WaitForResponse(toSend);
               if(response == null)
               {
                  value = default(T);
                  return false;
               }

               // The reply body is read from offset 0, so the requested value must be the first
               // field the service wrote into it.
               int index = 0;
               value = IxsalinMessageHelper.Read<T>(response.Bytes, ref index);               
					return true;
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-MethodID: {0}", methodID), e);
					value = default(T);
					return false;
				}	
			}	
		}  

		/// <summary>
		/// Pumps the socket once. Incoming data is handled on the caller's thread during this call
		/// and during the loop in WaitForResponse.
		/// </summary>
		public void Cycle()
		{
			clientSocket.Cycle();
		}

		#region Message handling
		/// <summary>
		/// Splits incoming traffic into events and replies. A message whose method ID has a
		/// registered processor is handled at once and never queued, whatever the handler returns.
		/// Anything else is assumed to be a reply to a pending request.
		/// </summary>
		private void OnMessageReceived(IIxsalinMessage message)
		{			
			IMessageProcessor mp;

			if(messageProcessors.TryGetValue(message.Header.MethodID, out mp))
			{
				mp.Process(message);
				return;
			}
			
			// Queued messages are later matched by header in WaitForResponse. A reply that no
			// request ever claims stays in this queue.
			messages.Add(new IxsalinMessage(message), true);		
		}

		private T Invoke<T>(int methodID)
		{
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage(1, methodID);
					var response = WaitForResponse(toSend);
					if(response == null)
						return default(T);

					int index = 0;
					return IxsalinMessageHelper.Read<T>(response.Bytes, ref index);
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-GetValue: {0}", methodID), e);
					return default(T);
				}	
			}
		}

		private T Invoke<T, P1>(int methodID, P1 p1)
		{
			
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage<P1>(1, methodID, p1);
					var response = WaitForResponse(toSend);
					if(response == null)
						return default(T);

					int index = 0;
					return IxsalinMessageHelper.Read<T>(response.Bytes, ref index);
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-GetValue: {0}", methodID), e);
					return default(T);
				}	
			}
		}

		private T Invoke<T, P1, P2>(int methodID, P1 p1, P2 p2)
		{
			
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage<P1, P2>(1, methodID, p1, p2);
					var response = WaitForResponse(toSend);
					if(response == null)
						return default(T);

					int index = 0;
					return IxsalinMessageHelper.Read<T>(response.Bytes, ref index);
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-GetValue: {0}", methodID), e);
					return default(T);
				}	
			}
		}

		private T Invoke<T, P1, O1>(int methodID, P1 p1, out O1 o1)
		{
			
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage<P1>(1, methodID, p1);
					var response = WaitForResponse(toSend);
					if(response == null)
					{
                  o1 = default(O1);
                  return default(T);
					}
					
					return IxsalinMessageHelper.MultiRead<T, O1>(response.Bytes, out o1);
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-GetValue: {0}", methodID), e);
					o1 = default(O1);
					return default(T);
				}	
			}
		}

		private T Invoke<T, P1, O1, O2>(int methodID, P1 p1, out O1 o1, out O2 o2)
		{
			
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage<P1>(1, methodID, p1);
					var response = WaitForResponse(toSend);
					if(response == null)
					{
                  o1 = default(O1);
                  o2 = default(O2);
                  return default(T);
					}
					
					return IxsalinMessageHelper.MultiRead<T, O1, O2>(response.Bytes, out o1, out o2);
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-GetValue: {0}", methodID), e);
					o1 = default(O1);
					o2 = default(O2);
					return default(T);
				}	
			}
		}

		private T Invoke<T, P1, O1, O2, O3>(int methodID, P1 p1, out O1 o1, out O2 o2, out O3 o3)
		{
			
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage<P1>(1, methodID, p1);
					var response = WaitForResponse(toSend);
					if(response == null)
					{
                  o1 = default(O1);
                  o2 = default(O2);
                  o3 = default(O3);
                  return default(T);
					}
					
					return IxsalinMessageHelper.MultiRead<T, O1, O2, O3>(response.Bytes, out o1, out o2, out o3);
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-GetValue: {0}", methodID), e);
					o1 = default(O1);
					o2 = default(O2);
					o3 = default(O3);
					return default(T);
				}	
			}
		}

		private T Invoke<T, P1, O1, O2, O3, O4>(int methodID, P1 p1, out O1 o1, out O2 o2, out O3 o3, out O4 o4)
		{
			
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage<P1>(1, methodID, p1);
					var response = WaitForResponse(toSend);
					if(response == null)
					{
                  o1 = default(O1);
                  o2 = default(O2);
                  o3 = default(O3);
                  o4 = default(O4);
                  return default(T);
					}
					
					return IxsalinMessageHelper.MultiRead<T, O1, O2, O3, O4>(response.Bytes, out o1, out o2, out o3, out o4);
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-GetValue: {0}", methodID), e);
					o1 = default(O1);
					o2 = default(O2);
					o3 = default(O3);
					o4 = default(O4);
					return default(T);
				}	
			}
		}

		private T Invoke<T, P1, O1, O2, O3, O4, O5>(int methodID, P1 p1, out O1 o1, out O2 o2, out O3 o3, out O4 o4, out O5 o5)
		{
			
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage<P1>(1, methodID, p1);
					var response = WaitForResponse(toSend);
					if(response == null)
					{
                  o1 = default(O1);
                  o2 = default(O2);
                  o3 = default(O3);
                  o4 = default(O4);
                  o5 = default(O5);
                  return default(T);
					}
					
					return IxsalinMessageHelper.MultiRead<T, O1, O2, O3, O4, O5>(response.Bytes, out o1, out o2, out o3, out o4, out o5);
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-GetValue: {0}", methodID), e);
					o1 = default(O1);
					o2 = default(O2);
					o3 = default(O3);
					o4 = default(O4);
					o5 = default(O5);
					return default(T);
				}	
			}
		}

		private T Invoke<T, P1, O1, O2, O3, O4, O5, O6>(int methodID, P1 p1, out O1 o1, out O2 o2, out O3 o3, out O4 o4, out O5 o5, out O6 o6)
		{
			
			lock(padlock)
			{
				try
				{
					var toSend = new IxsalinMessage<P1>(1, methodID, p1);
					var response = WaitForResponse(toSend);
					if(response == null)
					{
                  o1 = default(O1);
                  o2 = default(O2);
                  o3 = default(O3);
                  o4 = default(O4);
                  o5 = default(O5);
						o6 = default(O6);
                  return default(T);
					}
					
					return IxsalinMessageHelper.MultiRead<T, O1, O2, O3, O4, O5, O6>(response.Bytes, out o1, out o2, out o3, out o4, out o5, out o6);
				}
				catch(Exception e)
				{
					CrashReporter.WriteException(string.Format("ArtemisDLLProxy-GetValue: {0}", methodID), e);
					o1 = default(O1);
					o2 = default(O2);
					o3 = default(O3);
					o4 = default(O4);
					o5 = default(O5);
					o6 = default(O6);
					return default(T);
				}	
			}
		}
		#endregion

		/// <summary>
		/// Sends a request and blocks until the reply arrives, then returns it, or returns null. If
		/// the socket is down, it first tries to reopen it and gives null if that fails. After
		/// sending, each pass pumps the socket, scans the queue for a message whose header
		/// IsTheSameAs the request's, and sleeps 1 ms. The loop ends only on a match, on the socket
		/// reporting disconnected, or on an exception, which is logged; the last two also give
		/// null. This method takes no lock itself.
		/// </summary>
		public IIxsalinMessage WaitForResponse(IIxsalinMessage toSend)
		{
			try
			{
				if(!clientSocket.IsConnected.Value)
					if(!clientSocket.TryOpen(host, port))
						return null;

				var stopwatch = new Stopwatch();

				messageSender.Send(toSend);

				while(true)
				{
					clientSocket.Cycle();

					// The count is read once per pass, so only messages present at the start of
					// the scan are checked. Removal happens only right before returning, so the
					// index never runs past the shortened list.
					for(int i = messages.Count, i2 = 0; i2 < i; i2++)
					{
						var m = messages[i2];

						
						try
						{
							// An exception while comparing one queued message is logged and the
							// scan moves on to the next one, so one malformed entry cannot end the
							// wait.
							if(m.Header.IsTheSameAs(toSend.Header))
							{
								// The matched reply leaves the queue here, so it is handed to
								// exactly one caller.
								messages.RemoveAt(i2);
								
								return m;
							}
						}
						catch(Exception exc)
						{
							CrashReporter.WriteException("ArtemisDLLProxy_WaitForResponse", exc);
						}
					}

					// Checked after the scan, so a reply that arrived together with the disconnect
					// is still returned before the loop gives up.
					if(!clientSocket.IsConnected.Value)
						break;

					Thread.Sleep(1);
				}
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisDLLProxy_WaitForResponse 2", e);
			}
			return null;
		}

		/// <summary>
		/// Both overloads map a result to success: 0 for the integer form, ArtemisError.OK for the
		/// enum form. All bool-returning API methods below report success through one of these.
		/// </summary>
		private bool IsOK(int result)
		{
			return result == 0;
		}

		private bool IsOK(ArtemisError error)
		{
			return error == ArtemisError.OK;
		}

		#region OnEvent
		/// <summary>
		/// The event body holds one integer, passed on as the new refresh count;
		/// RefreshDevicesCount reads it back from the manager.
		/// </summary>
		private bool OnDevicesRefreshed(IIxsalinMessage ixsalinMessage)
		{
			var arg1 = IxsalinMessageHelper.MultiRead<int>(ixsalinMessage);
			cameraManager.SetRefreshCount(arg1);
			return true;
		}

		/// <summary>
		/// The body holds an integer and a bool, read in that order and passed unchanged to
		/// SetConnected.
		/// </summary>
		private bool OnConnectionChanged(IIxsalinMessage ixsalinMessage)
		{
			bool arg2;
			var arg1 = IxsalinMessageHelper.MultiRead<int, bool>(ixsalinMessage, out arg2);
				
			cameraManager.SetConnected(arg1, arg2);
			return true;
		}

		/// <summary>
		/// The body holds an integer and an ArtemisCameraState, read in that order and passed to
		/// SetCameraState.
		/// </summary>
		private bool OnCameraStateChanged(IIxsalinMessage ixsalinMessage)
		{
			ArtemisCameraState arg2;
			var arg1 = IxsalinMessageHelper.MultiRead<int, ArtemisCameraState>(ixsalinMessage, out arg2);

			cameraManager.SetCameraState(arg1, arg2);
			return true;
		}

		/// <summary>
		/// Reads the fields strictly in order from offset 0: handle, x, y, width, height, binX,
		/// binY, exposure time, temperature, a date/time string, then an integer that picks the
		/// delivery path. Moving or adding a field here must match the sender's layout exactly,
		/// because every later read depends on the running index.
		/// </summary>
		private bool OnImageIsReady(IIxsalinMessage ixsalinMessage)
		{
			int index = 0;
			
			var hCam = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);

			var x = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);
			var y = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);
			var width = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);
			var height = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);
			var binX = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);
			var binY = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);

			var exposureTime = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);
			var temperature = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);

			var dateTime = IxsalinMessageHelper.ReadString(ixsalinMessage.Bytes, ref index);				

			// A selector of 0 takes the file path, which passes temperature and the date/time
			// string. Any other value means pixel data follows in this same message, so the whole
			// buffer is passed with the current index as its start offset; temperature and
			// date/time are read but not forwarded. For example, after the nine integers and the
			// string, a selector of 1 hands over the bytes beginning right after that selector.
			if(IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index) == 0)
			{
				cameraManager.SetImageReadyFromFile
				(
					hCam,
					x, y, width, height,
					binX, binY, 
					exposureTime, temperature,
					dateTime
				);
			}
			else
			{
				cameraManager.SetImageReadyFromBytes
				(
					hCam,
					x, y, width, height,
					binX, binY,
					exposureTime,
					ixsalinMessage.Bytes, index
				);
			}

			return true;
		}
		
		/// <summary>
		/// The body is a single integer passed to SetImageNotReady.
		/// </summary>
		private bool OnImageNotReady(IIxsalinMessage ixsalinMessage)
		{
			var arg1 = IxsalinMessageHelper.MultiRead<int>(ixsalinMessage);

			cameraManager.SetImageNotReady(arg1);
			return true;
		}
		
		/// <summary>
		/// The body holds two integers, read in order and passed as the two arguments of
		/// SetDownloadPercent.
		/// </summary>
		private bool OnDownloadPercentChanged(IIxsalinMessage ixsalinMessage)
		{
			int arg2;

			var arg1 = IxsalinMessageHelper.MultiRead<int, int>(ixsalinMessage, out arg2);

			cameraManager.SetDownloadPercent(arg1, arg2);
			return true;
		}

		private bool OnExposureStartTimeInfoChanged(IIxsalinMessage ixsalinMessage)
		{
			return false;
		}

		/// <summary>
		/// The body holds an integer and a bool, read in order and passed to SetInDarkMode.
		/// </summary>
		private bool OnInDarkModeChanged(IIxsalinMessage ixsalinMessage)
		{
			bool arg2;
			var arg1 = IxsalinMessageHelper.MultiRead<int, bool>(ixsalinMessage, out arg2);
			cameraManager.SetInDarkMode(arg1, arg2);
			return true;
		}

		/// <summary>
		/// The body holds a handle, a sensor count, that many temperature integers, then an error
		/// code.
		/// </summary>
		private bool OnTemperatureSensorInfoUpdated(IIxsalinMessage ixsalinMessage)
		{
			if(cameraManager == null)
				return true;
			
			int index = 0;
			var hCam = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);
			var nSensor = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);
			
			// Readings go into a fixed 10-slot array whatever the count, so slots past nSensor
			// stay 0. For example, nSensor = 3 fills slots 0 to 2 and passes a 10-long array with
			// a count of 3.
			int[] temperatures = new int[10];
			// A count below 0 or above 10 rejects the message before any temperature is read,
			// which keeps the loop below within the array; the manager is not updated in that
			// case.
			if(nSensor < 0 || nSensor > temperatures.Length)
				return false;

			for(int i = 0; i < nSensor; i++)
				temperatures[i] = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);

         // Read only after exactly nSensor temperatures, so a count that does not match the
         // sender's layout would read the error from the wrong offset.
         var err = IxsalinMessageHelper.ReadInt(ixsalinMessage.Bytes, ref index);
			
			cameraManager.UpdateSensorInfo(hCam, nSensor, temperatures, (ArtemisError) err);
			return true;
		}

		
		/// <summary>
		/// The body holds seven fields: handle, flags, level, min, max, setpoint and an
		/// ArtemisError. MultiRead returns the first field and gives the remaining six through out
		/// parameters, in that order.
		/// </summary>
		private bool OnTemperatureCoolingInfoUpdated(IIxsalinMessage ixsalinMessage)
		{
			if(cameraManager == null)
				return true;

			int flags, level, min, max, setpoint;
			ArtemisError error;
			var hCam = IxsalinMessageHelper.MultiRead<int, int, int, int, int, int, ArtemisError>(ixsalinMessage, out flags, out level, out min, out max, out setpoint, out error);
			cameraManager.UpdateCoolingInfo(hCam, flags, level, min, max, setpoint, error);
			return true;
		}
		#endregion
		#region IArtemisDLL
		/// <summary>
		/// Exposes the socket's own connection handler, so subscribers see socket state changes
		/// directly.
		/// </summary>
		public ISmartHandler<bool> IsConnectedToService { get { return clientSocket.IsConnected; } }
		/// <summary>
		/// Pumps the socket once before returning the handler, so messages already waiting on the
		/// socket are handled by this call.
		/// </summary>
		public ISmartHandler<int> APIVersion { get { clientSocket.Cycle(); return apiVersion; } }
		public ISmartHandler<int> DLLVersion { get; private set; }
		
		/// <summary>
		/// Camera connect and disconnect are handled entirely by the manager. Any exception is
		/// logged and reported as IntPtr.Zero here, or as false in Disconnect and DisconnectAll.
		/// </summary>
		public IntPtr Connect(int iDevice)
		{
			try
			{				
				return cameraManager.ConnectToCamera(iDevice);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisConnect", e);
				return IntPtr.Zero;
			}
		}
		
		public IntPtr QuickConnect(int iDevice)
		{
			try
			{
				return cameraManager.QuickConnectToCamera(iDevice);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisQuickConnect", e);
				return IntPtr.Zero;
			}
		}
		
		/// <summary>
		/// Gives Unknown when the manager throws, so callers never see an exception from this call.
		/// </summary>
		public ArtemisCameraConnectionState ConnectionState(IntPtr handle)
		{
			try
			{
				return cameraManager.ConnectionState(handle);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisConnectionState", e);
				return ArtemisCameraConnectionState.Unknown;
			}
		}

		/// <summary>
		/// An unknown handle and a lookup that throws both give false, so callers cannot tell a
		/// stale handle from a disconnected camera.
		/// </summary>
		public bool IsConnected(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
					return false;
			
				return camera.IsConnected;
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisIsConnected", e);
				return false;
			}
		}
		
		public bool Disconnect(IntPtr handle)
		{
			try
			{
				return cameraManager.DisconnectFromCamera(handle);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisDisconnect", e);
				return false;
			}
		}
		
		public bool DisconnectAll()
		{
			try
			{
				return cameraManager.DisconnectAll();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisDisconnectAll", e);
				return false;
			}
		}
		
		/// <summary>
		/// Each out value is set to zero on every failure path, because C# requires out parameters
		/// to be assigned before return, including from a catch block.
		/// </summary>
		public bool CameraSerial(IntPtr handle, out int flags, out int serial)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{
					flags = 0;
					serial = 0;
					return false;
				}

				return IsOK(camera.CameraSerial(out flags, out serial));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisCameraSerial", e);
				flags = 0;
				serial = 0;
				return false;
			}
		}

		public bool ColourProperties(IntPtr handle, out global::ArtemisDLL.NET.ArtemisColourType colourType, out int normalOffsetX, out int normalOffsetY, out int previewOffsetX, out int previewOffsetY)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{
					colourType = global::ArtemisDLL.NET.ArtemisColourType.ARTEMIS_COLOUR_UNKNOWN;
					normalOffsetX = 0;
					normalOffsetY = 0;
					previewOffsetX = 0;
					previewOffsetY = 0;
					return false;
				}

				return IsOK(camera.ColourProperties(out colourType, out normalOffsetX, out normalOffsetY, out previewOffsetX, out previewOffsetY));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisColourProperties", e);
				colourType = global::ArtemisDLL.NET.ArtemisColourType.ARTEMIS_COLOUR_UNKNOWN;
				normalOffsetX = 0;
				normalOffsetY = 0;
				previewOffsetX = 0;
				previewOffsetY = 0;
				return false;
			}
		}

		/// <summary>
		/// On failure, properties is set to a freshly constructed wrapper, so the out value always
		/// holds a usable object.
		/// </summary>
		public bool Properties(IntPtr handle, out global::ArtemisDLL.NET.ArtemisPropertiesWrapper properties)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					properties = new global::ArtemisDLL.NET.ArtemisPropertiesWrapper();
					return false;
				}
				
				return IsOK(camera.Properties(out properties));
			}
			catch(Exception e)
			{
				properties = new global::ArtemisDLL.NET.ArtemisPropertiesWrapper();
				CrashReporter.WriteException("ArtemisProperties", e);
				return false;
			}
		}

		public global::ArtemisDLL.NET.ArtemisCameraFamily CameraFamily(IntPtr handle)
		{
			return global::ArtemisDLL.NET.ArtemisCameraFamily.CAMERA_FAMILY_UNKNOWN;
		}

		public global::ArtemisDLL.NET.ArtemisSensorName SensorName(IntPtr handle)
		{
			return global::ArtemisDLL.NET.ArtemisSensorName.SENSOR_NAME_UNKNOWN;
		}
		
		/// <summary>
		/// Device queries by index go straight to the manager. On an exception the string outputs
		/// become string.Empty and the bools become false.
		/// </summary>
		public bool DeviceName(int iDevice, out string pName)
		{
			try
			{
				return cameraManager.DeviceName(iDevice, out pName);
			}
			catch(Exception e)
			{
				pName = string.Empty;
				CrashReporter.WriteException("ArtemisDeviceName", e);
				return false;
			}
		}
		
		public bool DeviceSerial(int iDevice, out string pSerial)
		{
			try
			{
				return cameraManager.DeviceSerial(iDevice, out pSerial);
			}
			catch(Exception e)
			{
				pSerial = string.Empty;
				CrashReporter.WriteException("ArtemisDeviceSerial", e);
				return false;
			}
		}
		
		public bool DeviceIsCamera(int iDevice)
		{
			try
			{
				return cameraManager.DeviceIsCamera(iDevice);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisDeviceIsCamera", e);
				return false;
			}
		}
		
		public bool DevicePresent(int iDevice)
		{
			try
			{
				return cameraManager.DeviceIsPresent(iDevice);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisDeviceIsPresent", e);
				return false;
			}
		}
		
		public bool DeviceInUse(int iDevice)
		{			
			try
			{
				return cameraManager.DeviceInUse(iDevice);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisDeviceInUse", e);
				return false;
			}
		}
		
		public bool DeviceGetVIDPID(int iDevice, out int vid, out int pid)
		{
			try
			{
				return cameraManager.DeviceGetVIDPID(iDevice, out vid, out pid);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("DeviceGetVIDPID", e);
				vid = 0;
				pid = 0;
				return false;
			}
		}
		
		/// <summary>
		/// Pumps the socket before reading the count, so a pending device-refresh event on the
		/// socket is handled during this call and the manager's count includes it.
		/// </summary>
		public int RefreshDevicesCount()
		{
			Cycle();
			return cameraManager.RefreshDevicesCount();
		}
		
		public bool HasCameraSpecificOption(IntPtr handle, ushort id)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}

				return camera.CameraSpecificOptions.HasCameraSpecificOption(id);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("HasCameraSpecificOption", e);
				return false;
			}
		}
		
		/// <summary>
		/// A missing camera and an exception both give OperationFailed with an empty array.
		/// </summary>
		public ArtemisError CameraSpecificOptionGetData(IntPtr handle, ushort id, int dataLength, out IArray<byte> outData)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					outData = SimpleArray<byte>.Empty;
					return ArtemisError.OperationFailed;
				}

				// The returned length is received only to satisfy the call's signature and is not
				// passed back to the caller.
				int dataLengthOut;
				return camera.CameraSpecificOptions.CameraSpecificOptionGetData(id, out outData, dataLength, out dataLengthOut);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("CameraSpecificOptionGetData", e);
				outData = SimpleArray<byte>.Empty;
				return ArtemisError.OperationFailed;
			}
		}
		
		/// <summary>
		/// The length sent is data.Count. A null data array throws inside the try, which is logged
		/// and returned as OperationFailed.
		/// </summary>
		public ArtemisError CameraSpecificOptionSetData(IntPtr handle, ushort id, IArray<byte> data)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return ArtemisError.OperationFailed;
				}

				return camera.CameraSpecificOptions.CameraSpecificOptionSetData(id, data, data.Count);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("CameraSpecificOptionSetData", e);
				return ArtemisError.OperationFailed;
			}
		}
		
		/// <summary>
		/// The column-repair methods all forward to the camera proxy. A missing camera or an
		/// exception gives an empty array for the getter and false for the others.
		/// </summary>
		public IArray<int> GetColumnRepairColumns(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return SimpleArray<int>.Empty;
				}
				
				return camera.GetColumnRepairColumns();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("GetColumnRepairColumns", e);
				return SimpleArray<int>.Empty;
			}
		}
		
		public bool SetColumnRepairColumns(IntPtr handle, IArray<int> columns)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}
				
				return camera.SetColumnRepairColumns(columns);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("SetColumnRepairColumns", e);
				return false;
			}
		}
		
		public bool ClearColumnRepairColumns(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}
				
				return camera.ClearColumnRepairColumns();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ClearColumnRepairColumns", e);
				return false;
			}
		}
		
		public bool SetColumnRepairFixColumns(IntPtr handle, bool fix)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}
				
				return camera.SetColumnRepairFixColumns(fix);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("SetColumnRepairFixColumns", e);
				return false;
			}
		}
		
		public bool GetColumnRepairFixColumns(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}
				
				return camera.GetColumnRepairFixColumns();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("GetColumnRepairFixColumns", e);
				return false;
			}
		}
		
		public bool GetColumnRepairCanFixColumns(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}
				
				return camera.GetColumnRepairCanFixColumns();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("GetColumnRepairCanFixColumns", e);
				return false;
			}
		}

		/// <summary>
		/// Only passes the result through; a missing camera or an exception gives false.
		/// </summary>
		public bool CanInteractWithEEPROM(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}
				
				return camera.EEPDevice.CanInteractWithEEPROM();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ReadFromEEPROM", e);
				return false;
			}
		}

		/// <summary>
		/// Passes the class's key constant, the address, and data.Count as the length. An unknown
		/// handle gives InvalidParameters, which keeps it apart from OperationFailed, the result
		/// after an exception.
		/// </summary>
		public ArtemisError WriteToEEPROM(IntPtr handle, int address, IArray<byte> data)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
					return ArtemisError.InvalidParameters;
				
				return camera.EEPDevice.WriteToEEPROM(key, address, data.Count, data);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ReadFromEEPROM", e);
				return ArtemisError.OperationFailed;
			}
		}

		/// <summary>
		/// Uses the same key as the write path. On an unknown handle or an exception, data is set
		/// to the shared empty array, so it is never left unassigned.
		/// </summary>
		public ArtemisError ReadFromEEPROM(IntPtr handle, int address, int length, out IArray<byte> data)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					data = SimpleArray<byte>.Empty;
					return ArtemisError.InvalidParameters;
				}

				return camera.EEPDevice.ReadFromEEPROM(key, address, length, out data);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ReadFromEEPROM", e);
				data = SimpleArray<byte>.Empty;
				return ArtemisError.OperationFailed;
			}
		}
		
		/// <summary>
		/// The exposure-control methods find the camera and map its ArtemisError to a bool through
		/// IsOK. A missing camera and a failed call both give false.
		/// </summary>
		public bool StartExposure(IntPtr hCam, float seconds)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.StartExposure(seconds));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisStartExposure", e);
				return false;
			}
		}
		
		public bool StartExposureMS(IntPtr hCam, int ms)
		{
			try
			{
				// Converts milliseconds to seconds and reuses StartExposure, so the camera lookup
				// and error handling are the same. For example, 1500 ms becomes 1.5f seconds.
				return StartExposure(hCam, (float) (0.001 * ms));	
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisStartExposureMS", e);
				return false;
			}
		}
		
		public bool AbortExposure(IntPtr hCam)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.AbortExposure());
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisAbortExposure", e);
				return false;
			}
		}
		
		public bool StopExposure(IntPtr hCam)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.StopExposure());
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisStopExposure", e);
				return false;
			}
		}
		
		public bool ImageReady(IntPtr hCam)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return camera.ImageReady();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisImageReady", e);
				return false;
			}
		}

		public bool ImageFailed(IntPtr hCam)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return camera.ImageFailed();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisImageReady", e);
				return false;
			}
		}
		
		/// <summary>
		/// An unknown handle and an exception both report ArtemisCameraState.Error.
		/// </summary>
		public ArtemisCameraState CameraState(IntPtr hCam)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
					return ArtemisCameraState.Error;
				return camera.CameraState();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisCameraState", e);
				return ArtemisCameraState.Error;
			}
		}
		
		/// <summary>
		/// Returns -1 for an unknown handle or an exception, a value outside the range a percentage
		/// can take.
		/// </summary>
		public int DownloadPercent(IntPtr hCam)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
					return -1;
				return camera.DownloadPercent();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisDownloadPercent", e);
				return -1;
			}
		}
		
		/// <summary>
		/// All six outputs are zeroed on every failure path. On success they hold whatever the
		/// camera proxy wrote, even if IsOK then reports false.
		/// </summary>
		public bool GetImageData(IntPtr hCam, out int x, out int y, out int w, out int h, out int binx, out int biny)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{
					x = 0;
					y = 0;
					w = 0;
					h = 0;
					binx = 0;
					biny = 0;
					return false;
				}
				return IsOK(camera.GetImageData(out x, out y, out w, out h, out binx, out biny));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisGetImageData", e);
				x = 0;
				y = 0;
				w = 0;
				h = 0;
				binx = 0;
				biny = 0;
				return false;
			}			
		}
		
		/// <summary>
		/// Returns the pointer from the camera proxy unchanged, or IntPtr.Zero when the handle is
		/// unknown or the call throws.
		/// </summary>
		public IntPtr ImageBuffer(IntPtr hCam)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
					return IntPtr.Zero;
				return camera.ImageBuffer();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisImageBuffer", e);
				return IntPtr.Zero;
			}					
		}
		
		public unsafe bool GetImageBuffer(IntPtr handle, ushort* pixels, int nPixel)
		{
			return false;
		}
		
		public bool Bin(IntPtr hCam, int x, int y)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.Bin(x, y));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisBin", e);
				return false;
			}
		}
		
		/// <summary>
		/// Failure paths report binning as 1×1, not 0, so callers that divide by the bin factor do
		/// not hit zero.
		/// </summary>
		public bool GetBin(IntPtr hCam, out int x, out int y)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					x = 1;
					y = 1;
					return false;
				}
				return IsOK(camera.GetBin(out x, out y));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisGetBin", e);
				x = 1;
				y = 1;
				return false;
			}
		}
		
		/// <summary>
		/// Uses the same 1×1 fallback as GetBin when the camera is missing or an exception occurs.
		/// </summary>
		public bool GetMaxBin(IntPtr hCam, out int x, out int y)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					x = 1;
					y = 1;
					return false;
				}
				return IsOK(camera.GetMaxBin(out x, out y));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisGetMaxBin", e);
				x = 1;
				y = 1;
				return false;
			}
		}
		
		/// <summary>
		/// All four outputs are zeroed on failure, giving an empty subframe at the origin.
		/// </summary>
		public bool GetSubframe(IntPtr hCam, out int x, out int y, out int w, out int h)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					x = 0;
					y = 0;
					w = 0;
					h = 0;
					return false;
				}

				return IsOK(camera.GetSubframe(out x, out y, out w, out h));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisGetSubframe", e);
				x = 0;
				y = 0;
				w = 0;
				h = 0;
				return false;
			}
		}
		
		public bool Subframe(IntPtr hCam, int x, int y, int w, int h)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.Subframe(x, y, w, h));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisSubframe", e);
				return false;
			}
		}
		
		public bool SubframePos(IntPtr hCam, int x, int y)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.SubframePos(x, y));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisSubframePos", e);
				return false;
			}
		}
		
		public bool SubframeSize(IntPtr hCam, int w, int h)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.SubframeSize(w, h));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisSubframeSize", e);
				return false;
			}
		}
		
		public bool SetSubSample(IntPtr hCam, bool bSub)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.SetSubSample(bSub));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisSetSubSample", e);
				return false;
			}
		}
		
		public bool AutoAdjustBlackLevel(IntPtr hCam, bool bEnable)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.AutoAdjustBlackLevel(bEnable));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisAutoAdjustBlackLevel", e);
				return false;
			}
		}
		
		public bool FilterWheelInfo(IntPtr handle, out int nFilter, out int moving, out int currentPosition, out int targetPosition)
		{
			nFilter = 0;
			moving = 0;
			currentPosition = 0;
			targetPosition = 0;
			return false;
		}
		
		public bool FilterWheelMove(IntPtr handle, int targetPos)
		{
			return false;
		}
		
		public bool FilterWheelGetAcceleration(IntPtr handle, out uint acceleration)
		{
			acceleration = 0;
			return false;
		}
		
		public bool FilterWheelGetAccelerationCount(IntPtr handle, out ushort accelerationCount)
		{
			accelerationCount = 0;
			return false;
		}
		
		public bool FilterWheelGetSpeed(IntPtr handle, out uint speed)
		{
			speed = 0;
			return false;
		}
		
		public bool FilterWheelSetAcceleration(IntPtr handle, uint acceleration)
		{
			return false;
		}
		
		public bool FilterWheelSetAccelerationCount(IntPtr handle, ushort accelerationCount)
		{
			return false;
		}
		
		public bool FilterWheelSetSpeed(IntPtr handle, uint speed)
		{
			return false;
		}
		
		public bool EFWIsPresent(int i)
		{
			return false;
		}
		
		public IntPtr EFWConnect(int i)
		{
			return IntPtr.Zero;
		}
		
		public bool EFWDisconnect(IntPtr handle)
		{
			return false;
		}
		
		public bool EFWGetDetails(IntPtr handle, out global::ArtemisDLL.NET.ArtemisExternalFilterWheelType type, out string serialNumber)
		{
			type = global::ArtemisDLL.NET.ArtemisExternalFilterWheelType.None;
			serialNumber = string.Empty;
			return false;
		}
		
		public int EFWNmrPosition(IntPtr handle)
		{
			return 0;
		}
		
		public bool EFWSetPosition(IntPtr handle, int iPosition)
		{
			return false;
		}
		
		public bool EFWGetPosition(IntPtr handle, out int iPosition, out bool isMoving)
		{
			iPosition = 0;
			isMoving = false;
			return false;
		}
		
		/// <summary>
		/// CanUploadFirmware and the filename UploadFirmware forward to the camera proxy. An
		/// unknown handle gives false or InvalidParameters; an exception gives false or
		/// OperationFailed.
		/// </summary>
		public bool CanUploadFirmware(IntPtr handle)
		{			
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}				
				return camera.CanUploadFirmware();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("CanUploadFirmware", e);
				return false;
			}
		}
		
		public ArtemisError UploadFirmware(IntPtr handle, string fileName)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return ArtemisError.InvalidParameters;
				}
				return camera.UploadFirmware(fileName);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("UploadFirmware", e);
				return ArtemisError.OperationFailed;
			}
		}
		
		/// <summary>
		/// Wraps the ArtemisError overload, returning its result as error and reporting success as
		/// error == OK.
		/// </summary>
		public bool UploadFirmware(IntPtr handle, string fileName, out ArtemisError error)
		{
			error = UploadFirmware(handle, fileName);
			return IsOK(error);
		}
		
		public bool UploadFirmware(IntPtr handle, byte[] data, out ArtemisError error)
		{
			error = ArtemisError.NotImplemented;
			return false;
		}
		
		/// <summary>
		/// Unlike most methods here, the camera's gain calls already return bool, so the result is
		/// passed through without IsOK.
		/// </summary>
		public bool GetGain(IntPtr handle, bool isPreview, out int gain, out int offset)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					gain = 0;
					offset = 0;
					return false;
				}
				return camera.GetGain(isPreview, out gain, out offset);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("GetGain", e);
				gain = 0;
				offset = 0;
				return false;
			}
		}
		
		public bool HasGain(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}				
				return camera.HasGain();
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("HasGain", e);
				return false;
			}
		}
		
		public bool SetGain(IntPtr handle, bool isPreview, int gain, int offset)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}				
				return camera.SetGain(isPreview, gain, offset);
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("SetGain", e);
				return false;
			}
		}
		
		public int GuidePort(IntPtr handle, int nibble)
		{
			return -1;
		}
		
		public int Guide(IntPtr handle, int axis)
		{
			return -1;
		}
		
		public int PulseGuide(IntPtr handle, int axis, int ms)
		{
			return -1;
		}
		
		public int StopGuiding(IntPtr handle)
		{
			return -1;
		}
		
		/// <summary>
		/// Two checks must both succeed: the capability query itself must return OK, and then its
		/// possible flag decides. A failed query gives false even if possible was set.
		/// </summary>
		public bool CanControlShutter(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}
				bool possible = false;
				if(IsOK(camera.CanControlShutter(out possible)))
					return possible;
				return false;
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("CanControlShutter", e);
				return false;
			}
		}
		
		public bool OpenShutter(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}				
				return IsOK(camera.OpenShutter());
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("OpenShutter", e);
				return false;
			}
		}
		
		public bool CloseShutter(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}				
				return IsOK(camera.CloseShutter());
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("CloseShutter", e);
				return false;
			}
		}
		
		/// <summary>
		/// Same pattern as CanControlShutter: the out flag counts only when the query returns OK.
		/// </summary>
		public bool CanSetShutterSpeed(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}

				bool possible;

				if(IsOK(camera.CanSetShutterSpeed(out possible)))
					return possible;

				return false;
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("CanSetShutterSpeed", e);
				return false;
			}
		}
		
		/// <summary>
		/// Gives 0 when the camera is missing, when the query fails, or when it throws, so a speed
		/// of 0 can't be told apart from an error.
		/// </summary>
		public int GetShutterSpeed(IntPtr handle)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return 0;
				}

				int speed;
				if(IsOK(camera.GetShutterSpeed(out speed)))
					return speed;

				return 0;
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("GetShutterSpeed", e);
				return 0;
			}
		}
		
		public bool SetShutterSpeed(IntPtr handle, int speed)
		{
			try
			{
				var camera = cameraManager.FindCamera(handle);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.SetShutterSpeed(speed));				
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("SetShutterSpeed", e);
				return false;
			}
		}
		
		/// <summary>
		/// The camera reports temperature as an integer in hundredths of a degree; for example,
		/// 2350 becomes 23.5. The converted value is assigned even when the query fails, and the
		/// bool result tells the caller whether to trust it.
		/// </summary>
		public bool GetTemperatureSensorInfo(IntPtr hCam, int sensor, out double temperature)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					temperature = 0;
					return false;
				}
				int temp;
				var ok = IsOK(camera.TemperatureControl.SensorInfo(sensor, out temp));
				temperature = ((double) temp) * 0.01;
				return ok;				
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisTemperatureSensorInfo", e);
				temperature = 0;
				return false;
			}
		}
		
		/// <summary>
		/// Sensor index 0 is treated as the count query here, so the integer returned for sensor 0
		/// is used as the number of sensors.
		/// </summary>
		public bool GetNmrTemperatureSensors(IntPtr hCam, out int nSensor)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					nSensor = 0;
					return false;
				}

				int temp;
				if(IsOK(camera.TemperatureControl.SensorInfo(0, out temp)))
				{
					nSensor = temp;
					return true;
				}

				nSensor = 0;
				return false;
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("GetNmrTemperatureSensors", e);
				nSensor = 0;
				return false;
			}
		}
		
		/// <summary>
		/// Converts the setpoint to integer hundredths of a degree with Equation.ClosestInt before
		/// sending; for example, -10.25 becomes 100 × -10.25 = -1025.
		/// </summary>
		public bool SetCooling(IntPtr hCam, double setpoint)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.TemperatureControl.SetCooling(Equation.ClosestInt( 100 * setpoint)));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisSetCooling", e);
				return false;
			}
		}
		
		/// <summary>
		/// Uses the same ×100 integer conversion as SetCooling and sends the result through
		/// SetFastCooling.
		/// </summary>
		public bool SetFastCooling(IntPtr hCam, double setpoint)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.TemperatureControl.SetFastCooling(Equation.ClosestInt( 100 * setpoint)));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisSetFastCooling", e);
				return false;
			}
		}
		
		/// <summary>
		/// Unlike SetCooling, the integer setpoint is passed through without scaling.
		/// </summary>
		public bool SetCoolingPower(IntPtr hCam, int setpoint)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				return IsOK(camera.TemperatureControl.SetCoolingPower(setpoint));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisSetCoolingPower", e);
				return false;
			}
		}
		
		/// <summary>
		/// Returns the ArtemisError itself instead of a bool. An unknown handle gives
		/// InvalidParameters and an exception gives OperationFailed, with all five outputs zeroed
		/// in both cases.
		/// </summary>
		public ArtemisError CoolingInfo(IntPtr hCam, out int flags, out int level, out int minlvl, out int maxlvl, out int setpoint)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					flags = 0;
					level = 0;
					minlvl = 0;
					maxlvl = 0;
					setpoint = 0;
					return ArtemisError.InvalidParameters;
				}
				
				return camera.TemperatureControl.CoolingInfo(out flags, out level, out minlvl, out maxlvl, out setpoint);				
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisCoolingInfo", e);
				flags = 0;
				level = 0;
				minlvl = 0;
				maxlvl = 0;
				setpoint = 0;
				return ArtemisError.OperationFailed;
			}
		}
		
		public bool CoolerWarmUp(IntPtr hCam)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				
				return IsOK(camera.TemperatureControl.WarmUp());
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisCoolerWarmUp", e);
				return false;
			}
		}
		
		/// <summary>
		/// Window heater power is passed through as an integer with no scaling in either direction.
		/// </summary>
		public bool GetWindowHeaterPower(IntPtr hCam, out int windowHeaterPower)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					windowHeaterPower = 0;
					return false;
				}
				
				return IsOK(camera.TemperatureControl.GetWindowHeaterPower(out windowHeaterPower));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisGetWindowHeaterPower", e);
				windowHeaterPower = 0;
				return false;
			}
		}
		
		public bool SetWindowHeaterPower(IntPtr hCam, int windowHeaterPower)
		{
			try
			{
				var camera = cameraManager.FindCamera(hCam);
				if(camera == null)
				{	
					return false;
				}
				
				return IsOK(camera.TemperatureControl.SetWindowHeaterPower(windowHeaterPower));
			}
			catch(Exception e)
			{
				CrashReporter.WriteException("ArtemisSetWindowHeaterPower", e);
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Contract for the entries in messageProcessors. Process returns true when it handled the
		/// message; OnMessageReceived ignores that value.
		/// </summary>
		public interface IMessageProcessor
		{
			bool Process(IIxsalinMessage message);
		}

		/// <summary>
		/// Binds one method ID to a handler that takes the whole message, so the handler does its
		/// own decoding.
		/// </summary>
		private class MessageProcessor : IMessageProcessor
		{
			private int methodID;
			private Func<IIxsalinMessage, bool> function;

			public MessageProcessor(int methodID, Func<IIxsalinMessage, bool> function)
			{
				this.methodID = methodID;
				this.function = function;
			}

			public bool Process(IIxsalinMessage message)
			{
				// Rejects a message whose ID differs from the bound one and returns false without
				// calling the handler. Through the dictionary the IDs always match, so this guards
				// only direct calls.
				if(message.Header.MethodID != methodID)
					return false;

				return function(message);
			}
		}

		private class MessageProcessor<T> : IMessageProcessor
		{
			private int methodID;
			private Func<T, bool> function;

			public MessageProcessor(int methodID, Func<T, bool> function)
			{
				this.methodID = methodID;
				this.function = function;
			}

			public bool Process(IIxsalinMessage message)
			{
				if(message.Header.MethodID != methodID)
					return false;

				int index = 0;

				T obj = BytesHelper.Read<T>(message.Bytes, ref index);			
				
				return function(obj);
			}
		}
	}
}
