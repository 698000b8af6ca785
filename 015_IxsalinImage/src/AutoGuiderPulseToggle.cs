/*
 * Drives guide pulses in one direction on its own background thread. Pulse, On and Toggle store
 * the duration, set the state to Pulse under padlock and signal the AutoResetEvent. The thread
 * wakes, moves Pulse to Pulsing, sends the pulse in pieces of at most 1000 ms and marks it
 * PulseFinished. The repeating Cycle callback then returns the state to Idle and clears IsOn, so a
 * new request is accepted only after that tick. Off sets Cancelled, which stops the loop of
 * pieces.
 */
using System;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class AutoGuiderPulseToggle : BaseTimeListener, IAutoGuiderPulseToggle
	{
		private enum State
		{
			Idle,
			Pulse,
			Pulsing,
			PulseFinished,
			Cancelled
		}

		private IGuiderControl guider;
		private GuideDirection direction;
		private ISmartHandler<int> pulseMS;
		private SmartActionHolder toggle;
		private SmartHandler<bool> isOn;

		private AutoResetEvent are;
		private Thread thread;
		private State state;
		private object padlock;
		private bool isShutdown;
		private int threadPulseMS;

		public AutoGuiderPulseToggle(ITimingHelper timing, IGuiderControl guider, GuideDirection direction, ISmartHandler<int> pulseMS)
			: base(timing)
		{
			this.guider = guider;
			this.direction = direction;
			this.pulseMS = pulseMS;

			isOn = new SmartHandler<bool>(false);
			
			On = new SmartAction(DoOn, guider.HasGuiderControl);
			Off = new SmartAction(DoOff, guider.HasGuiderControl);
			toggle = new SmartActionHolder(new SmartAction(DoToggle, guider.HasGuiderControl));

			// Shows the first letter of the direction's name, so North gives "N".
			Text = new SmartHandler<String>(direction.ToString()[0].ToString());
			
			isShutdown = false;
			state = State.Idle;
			padlock = new object();

			are = new AutoResetEvent(false);
			thread = new Thread(Thread_Main);
			thread.Start();
			
			AddRepeat(Cycle, String.Format("AutoGuiderPulseToggle {0}", direction));
		}

		protected override void DoShutdown()
		{
			isShutdown = true;
			are.Set();
		}

		private void Cycle()
		{
			lock (padlock)
			{
				State s = state;
				// Only a finished pulse is reset here; the thread still has to turn Pulsing or
				// Cancelled into PulseFinished.
				if (s != State.PulseFinished)
					return;

				state = State.Idle;
				isOn.Value = false;
			}
		}

		public void Pulse(int ms)
		{
			State s = Thread_GetState();

			// A request that arrives while a pulse runs, or while it waits for Cycle's reset, is
			// dropped, not queued.
			if (s != State.Idle)
				return;

			Thread_SetState(State.Pulse, ms);
			isOn.Value = true;
			are.Set();
		}

		private void DoOn()
		{
			State s = Thread_GetState();

			if (s != State.Idle)
				return;

			Thread_SetState(State.Pulse, pulseMS.Value);
			isOn.Value = true;
			are.Set();
		}

		private void DoOff()
		{
			// No state check is needed here. The thread stops after its current piece of up to
			// 1000 ms, or skips the loop if it has not started, then sets PulseFinished.
			Thread_SetState(State.Cancelled);
			isOn.Value = false;
			are.Set();
		}

		private void DoToggle()
		{
			if (isOn.Value)
				DoOff();
			else
				DoOn();
		}

		private void Thread_Main()
		{
			while (!isShutdown)
			{
				are.WaitOne();
				// Shutdown also signals the event, so the flag is checked again after waking.
				if (isShutdown)
					return;

				int ms = 0;

				lock (padlock)
				{
					ms = threadPulseMS;
					// Only a pending Pulse is promoted; a Cancelled state stays as it is, so the
					// loop below does not run.
					if (state == State.Pulse)
						state = State.Pulsing;
				}

				while (Thread_GetState() == State.Pulsing)
				{
					// For example, 2500 ms is sent as 1000, 1000 and 500, and the state is checked
					// again between pieces.
					if (ms > 1000)
					{
						guider.PulseGuide(direction, 1000);
						ms -= 1000;
					}
					else
					{
						guider.PulseGuide(direction, ms);
						break;
					}
				}
				Thread_SetState(State.PulseFinished);
			}
		}
		
		private State Thread_GetState()
		{
			State s = State.Idle;
			
			lock (padlock)
			{
				s = state;
			}

			return s;
		}

		private void Thread_SetState(State state)
		{
			lock (padlock)
			{
				this.state = state;
			}
		}
		
		private void Thread_SetState(State state, int pulseMS)
		{
			lock (padlock)
			{
				this.state = state;
				this.threadPulseMS = pulseMS;
			}
		}

		#region IAutoGuiderPulseToggle

		public ISmartHandler<bool> IsOn
		{
			get { return isOn; }
		}

		public ISmartAction On
		{
			get;
			private set;
		}

		public ISmartAction Off
		{
			get;
			private set;
		}

		public ISmartAction Toggle
		{
			get { return toggle; }
		}

		public ISmartHandler<String> Text
		{
			get;
			private set;
		}

		#endregion IAutoGuiderPulseToggle
	}
}
