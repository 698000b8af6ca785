/*
 * Reads output current from a power supply over a serial port and publishes it through a
 * thread-safe handler. StartGetCurrentThread opens the port and starts a loop that writes the iOut
 * bytes. It then waits up to the read timeout for the DataReceived handler to parse the reply and
 * signal back. A query is written only while isDataReceived is true.
 */
namespace Ixsalin.Image
{
	using System;
	using System.IO.Ports;
	using System.Threading;

	using Ixsalin.Core;

	public class TenmaPsu : IPsu, IShutdown
	{
		public string portId;
		public byte[] iOut =
		{
			0x49, 0x4F, 0x55, 0x54, 0x31, 0x3F
		};

		public TenmaPsu(ITimingHelper timing, string portName)
		{
			this._getCurrent = new AutoResetEvent(false);

			this.current = new ThreadSafeSmartHandler<decimal>(timing);
			this.psuName = new SmartHandler<string>();

			this.portId = portName;
			this.psuName.Value = portName;

			this.port = new SerialPort(portName)
			{
			   BaudRate = 9600,
			   Parity = Parity.None,
			   DataBits = 8,
			   StopBits = StopBits.One,
			};

			this.port.DataReceived += this.ReceiveCurrentData;

			this.port.ReadTimeout = 500;
			this.port.WriteTimeout = 500;
		}

		public void StartGetCurrentThread()
		{
			if (!this.port.IsOpen)
			{
				this.port.Open();
			}

			if (this.psuThread == null || !this.psuThread.IsAlive)
			{
				this.psuThread = new Thread(this.OnCycle);
				this.psuThread.Start();
			}
		}

		public void StopGetCurrentThread()
		{
			if (this.psuThread != null)
			{
				// Only clears the flag; the loop ends at its next check and the port stays open.
				this.isPsuRunning = false;
			}
		}

		public void Shutdown()
		{
			this.isPsuRunning = false;
			this.port.Close();
		}

		public ISmartHandler<string> PsuName
		{
			get
			{
				return this.psuName;
			}
		}

		public ISmartHandler<decimal> Current
		{
			get
			{
				return this.current;
			}
		}

		#region Private Methods

		private void OnCycle()
		{
			this.isPsuRunning = true;

			while (this.isPsuRunning)
			{
				if (this.port.IsOpen)
				{
					if (this.isDataReceived)
					{
						this.parseError = false;
						// Reset before writing, so a signal left over from an earlier reply cannot
						// end this wait early.
						this._getCurrent.Reset();

						try
						{
							this.port.Write(this.iOut, 0, this.iOut.Length);
						}
						catch (Exception e)
						{
							if (this.isPsuRunning)
							{
								DebugReporter.WriteMessage("Writing to the PSU failed\n" + e);
							}
							// A failed write ends the loop; the message is logged only if the loop
							// had not already been stopped.
							break;
						}

						// A missing reply just lets the loop carry on after the 100 ms pause.
						this._getCurrent.WaitOne(this.port.ReadTimeout);

						if (this.parseError)
						{
							DebugReporter.WriteMessage("PSU reply was not a current");
						}

						Thread.Sleep(100);
					}
				}
				else
				{
					this.isPsuRunning = false;
				}
			}
		}

		public void ReceiveCurrentData(object sender, EventArgs e)
		{
			this.isDataReceived = false;

			// All buffered text is parsed as one decimal. On failure, Current keeps its last value
			// and parseError is flagged for the loop to log.
			if (!decimal.TryParse(((SerialPort)sender).ReadExisting(), out this.tCurrent))
			{
				this.parseError = true;
			}
			else
			{
				this.current.Value = this.tCurrent;
			}

			this.isDataReceived = true;
			this._getCurrent.Set();
		}
		#endregion

		#region Destructors

		~TenmaPsu()
		{
			this.Shutdown();
		}
		#endregion

		private SerialPort port;
		private Thread psuThread;
		private AutoResetEvent _getCurrent;
		private SmartHandler<string> psuName;
		private ThreadSafeSmartHandler<decimal> current;
		private bool isDataReceived = true;
		private bool parseError;
		private bool isPsuRunning;

		#region Temporary Variables

		// Temporary storage to be used for currents
		private decimal tCurrent;
		#endregion
	}
}
