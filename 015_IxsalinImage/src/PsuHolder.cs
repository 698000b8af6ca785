/*
 * Fronts a replaceable IPsu. The Current and PsuName handlers stay the same objects while Set
 * rebinds them to a new supply or clears them. Thread start and stop calls pass through to the
 * held supply and do nothing when none is held.
 */
namespace Ixsalin.Image
{
	using Ixsalin.Core;

	public class PsuHolder : BaseHolder, IPsu
	{
		public PsuHolder(IPsu psu = null)
			: base(false)
		{
			current = new SmartHandlerHolder<decimal>();

			psuName = new SmartHandlerHolder<string>();

			Set(psu);
		}

		public void Set(IPsu psu)
		{
			SetFrom(psu);
			this.psu = psu;

			if (psu == null)
			{
				current.Clear();
				psuName.Clear();
				return;
			}

			current.SetHandler(psu.Current);
			psuName.SetHandler(psu.PsuName);
		}

		public void Clear()
		{
			Set(null);
		}

		public ISmartHandler<string> PsuName
		{
			get
			{
				return psuName;
			}
		}

		public ISmartHandler<decimal> Current
		{
			get
			{
				return current;
			}
		}

		public void StartGetCurrentThread()
		{
			if (this.psu != null)
			{
				this.psu.StartGetCurrentThread();
			}
		}

		public void StopGetCurrentThread()
		{
			if (this.psu != null)
			{
				this.psu.StopGetCurrentThread();
			}
		}

		private IPsu psu;
		private SmartHandlerHolder<decimal> current;
		private SmartHandlerHolder<string> psuName;
	}
}
