/*
 * Logs power supply current and camera temperature over time, with a timestamp for each reading,
 * and writes the readings as CSV rows. BeginValuesCycle starts or stops a polling thread. Stopping
 * saves either automatically to a PsuResults folder under the user's Personal folder or through a
 * save dialog. BeginSequencingCycle runs a poller alongside an exposure thread that takes a set
 * number of images, then joins the poller and auto-saves. The shared isRunning flag stops
 * whichever loops are active, and the lists are cleared after each save.
 */
namespace Ixsalin.Image
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;

	using Ixsalin.Core;

	public class TemperatureVsPsuCurrent : ITemperatureVsPsuCurrent, IShutdown
	{
		private SmartHandler<bool> isSequencing;
		private SmartHandler<int> sequencerNumber;
		private Thread retrieveValues;
		private Thread takeImageSequence;
		private Thread pollValues;

		private SimpleArray<decimal> psuCurrentValues;

		private decimal current;
		private double temperature;

		private int tImageNum;
		private int imageDelay;
		private int imageNumber;
		private int readDelay;

		private bool isRunning;
		private bool canAutosave;

		public List<string> TimeValues = new List<string>();
		public List<double> TemperatureValues = new List<double>();

		public TemperatureVsPsuCurrent(IPsu psu, ICamera2 camera)
		{
			Psu = psu;
			Camera = camera;

			isSequencing = new SmartHandler<bool>();
			sequencerNumber = new SmartHandler<int>();

			psuCurrentValues = new SimpleArray<decimal>();
		}

		private void OnValuesCycle()
		{
			while (isRunning)
			{
				current = Psu.Current.Value;

				temperature = Camera.CoolingControl.Temperature.Value;

				var time = DateTime.Now.ToString("HH.mm.ss");

				TemperatureValues.Add(temperature);
				// Each poll adds one entry to every list, so index i in all three lists is the
				// same reading; both save loops rely on this.
				PsuCurrentValues.Add(current, true);
				TimeValues.Add(time);

				Thread.Sleep(readDelay);
			}
		}

		private void OnSequenceCycle()
		{
			while (isRunning)
			{
				isSequencing.Value = true;
				tImageNum = 0;

				while (tImageNum < imageNumber)
				{
					sequencerNumber.Value = tImageNum + 1;

					Camera.StartExposure();

					// Waits for the camera to return to Standby, checking every 5 ms, before the
					// delay between images.
					while (Camera.Status.Value != CameraStatus.Standby)
					{
						Thread.Sleep(5);
					}

					Thread.Sleep(imageDelay);
					tImageNum++;
				}

				// After one full run, isRunning is cleared, which ends this loop and the parallel
				// OnValuesCycle poller.
				isRunning = false;
			}

			// Joining the poller first means it has stopped adding readings before they are
			// written and cleared.
			retrieveValues.Join();

			AutoSaveToFile();

			isSequencing.Value = false;
		}

		public void BeginValuesCycle(bool toggleOn, int pollingDelay)
		{
			if (toggleOn)
			{
				var thread = new Thread(OnValuesCycle);
				pollValues = thread;
				
				isRunning = true;
				readDelay = pollingDelay;

				thread.Start();
			}
			else if (!toggleOn)
			{
				isRunning = false;

				if (pollValues != null)
				{
					pollValues.Join();
				}

				if (canAutosave)
				{
					AutoSaveToFile();
				}
				else
				{
					SaveToFile();
				}
			}
		}

		public void BeginSequencingCycle(int num, int delay)
		{
			imageNumber = num;
			imageDelay = delay;

			// Only when both threads exist from an earlier call is the old run stopped and waited
			// for, polling every 10 ms.
			if (retrieveValues != null && takeImageSequence != null)
			{
				isRunning = false;

				while (takeImageSequence.IsAlive || retrieveValues.IsAlive)
				{
					Thread.Sleep(10);
				}
			}

			retrieveValues = new Thread(OnValuesCycle);
			takeImageSequence = new Thread(OnSequenceCycle);

			isRunning = true;
			retrieveValues.Start();
			takeImageSequence.Start();
		}

		public void EnableAutoSave(bool isChecked)
		{
			canAutosave = isChecked;
		}

		public void AutoSaveToFile()
		{
			var documentsLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/PsuResults";

			if (!Directory.Exists(documentsLocation))
			{
				Tools.CreateDirectory(documentsLocation);
			}

			// Each save creates a new file named from the current day, month, year and time.
			using (var resultsFile = new StreamWriter(documentsLocation + "/" + DateTime.Now.ToString("dd.MM.yyyy_HH.mm.ss") + ".csv"))
			{
				for (var index = 0; index < PsuCurrentValues.Count; index++)
				{
					resultsFile.WriteLine(
						"{0},{1},{2}",
						PsuCurrentValues[index],
						TemperatureValues[index],
						TimeValues[index]
					);
				}
			}

			Clear();
		}

		public void SaveToFile()
		{
			var saveFileDialog = new SaveFileDialog
			{
				Filter = @"CSV File|*.csv",
				Title = @"Save Csv"
			};
			
			saveFileDialog.ShowDialog();

			var fileName = saveFileDialog.FileName;

			// Cancelling the dialog leaves FileName empty, so nothing is written and the readings
			// are kept.
			if (saveFileDialog.FileName != "")
			{
				using (var resultsFile = new StreamWriter(fileName))
				{
					for (var index = 0; index < PsuCurrentValues.Count; index++)
					{
						resultsFile.WriteLine(
							"{0},{1},{2}",
							PsuCurrentValues[index],
							TemperatureValues[index],
							TimeValues[index]
						);
					}
				}

				Clear();
			}
		}

		public void Shutdown()
		{
			isRunning = false;
		}

		~TemperatureVsPsuCurrent()
		{
			Shutdown();
		}

		private void Clear()
		{
			TimeValues.Clear();
			PsuCurrentValues.Clear();
			TemperatureValues.Clear();
		}

		public SimpleArray<decimal> PsuCurrentValues
		{
			get
			{
				return psuCurrentValues;
			}
		}

		public ISmartHandler<bool> IsSequencing
		{
			get
			{
				return isSequencing;
			}
		}

		public ISmartHandler<int> SequencerNumber
		{
			get
			{
				return sequencerNumber;
			}
		}

		private IPsu Psu { get; }
		private ICamera2 Camera { get; }
	}
}
