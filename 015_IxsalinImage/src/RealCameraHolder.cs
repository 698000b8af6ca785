/*
 * Stands in for a swappable real camera. It starts from the empty real camera and keeps one holder
 * for each hot-pixel action, function and value; DoSetCamera points these holders at a new
 * camera's members or clears them on null. Callers keep the same holder objects across swaps, so
 * references they took earlier follow the current camera. Column repair is copied as a plain
 * reference instead, so it is replaced on each swap.
 */
namespace Ixsalin.Image
{
	using Ixsalin.Core;

	public class RealCameraHolder : CameraHolderBase<IRealCamera>, IRealCamera
	{
		/// <summary>
		/// DoSetCamera writes into these holders, so they are created before SetCamera is called
		/// below.
		/// </summary>
		public RealCameraHolder(IRealCamera value = null)
			: base(Ixsalin.Image.Camera.EmptyReal)
		{
			this.clearHotPixels = new SmartActionHolder();
			this.reCalcHotPixels = new SmartActionHolder();
			this.cancelHotPixelCalc = new SmartActionHolder();
			this.hotPixelCalcFinished = new SmartFunctionHolder<IPermanentHotPixelResults>();
			this.hotPixelCalcEndTime = new SmartHandlerHolder<System.DateTime>();
			this.hasHotPixels = new SmartHandlerHolder<bool>();
			this.hotPixelCalcState = new SmartHandlerHolder<PermanentHotPixelCalcState>();
			this.columnRepair = CameraColumnRepair.Empty;

			// if we give a camera, make sure we initialise it.
			if (null != value)
			{
				this.SetCamera(value);
			}
		}

		/// <summary>
		/// Detaches the current camera by passing null to SetCamera.
		/// </summary>
		public void Shutdown()
		{
			this.SetCamera(null);
		}

		/// <summary>
		/// Null unbinds each holder and restores the empty column repair; otherwise each holder is
		/// pointed at the matching member of the new camera. A new holder must be handled in both
		/// branches, or a swap would leave it bound to the old camera.
		/// </summary>
		protected override void DoSetCamera(IRealCamera value)
		{
			if (null == value)
			{
				this.clearHotPixels.SetAction(null);
				this.reCalcHotPixels.SetAction(null);
				this.cancelHotPixelCalc.SetAction(null);
				this.hotPixelCalcFinished.Set(null);
				this.hotPixelCalcEndTime.SetHandler(null);
				this.hasHotPixels.SetHandler(null);
				this.hotPixelCalcState.SetHandler(null);
				this.columnRepair = CameraColumnRepair.Empty;
			}
			else
			{
				this.clearHotPixels.SetAction(value.ClearHotPixels);
				this.reCalcHotPixels.SetAction(value.ReCalcHotPixels);
				this.cancelHotPixelCalc.SetAction(value.CancelHotPixelCalc);
				this.hotPixelCalcFinished.Set(value.HotPixelCalcFinished);
				this.hotPixelCalcEndTime.SetHandler(value.HotPixelCalcEndTime);
				this.hasHotPixels.SetHandler(value.HasHotPixels);
				this.hotPixelCalcState.SetHandler(value.HotPixelCalcState);
				this.columnRepair = value.ColumnRepair;
			}
		}

		// delegates all incoming methods
		public string SerialNumber { get; private set; }
		public ICameraDetails Details { get; private set; }

		private SmartActionHolder clearHotPixels;
		public ISmartAction ClearHotPixels { get { return this.clearHotPixels; } }

		private SmartActionHolder reCalcHotPixels;
		public ISmartAction ReCalcHotPixels { get { return this.reCalcHotPixels; } }
		private SmartActionHolder cancelHotPixelCalc;
		public ISmartAction CancelHotPixelCalc { get { return this.cancelHotPixelCalc; } }

		private SmartFunctionHolder<IPermanentHotPixelResults> hotPixelCalcFinished;
		public ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished { get { return this.hotPixelCalcFinished; } }

		private SmartHandlerHolder<System.DateTime> hotPixelCalcEndTime;
		public ISmartHandler<System.DateTime> HotPixelCalcEndTime { get { return this.hotPixelCalcEndTime; } }

		private SmartHandlerHolder<bool> hasHotPixels;
		public ISmartHandler<bool> HasHotPixels { get { return this.hasHotPixels; } }

		private SmartHandlerHolder<PermanentHotPixelCalcState> hotPixelCalcState;
		public ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState { get { return this.hotPixelCalcState; } }

		/// <summary>
		/// Kept as a plain reference, not a holder, so a value read from ColumnRepair before a swap
		/// still points at the old camera's object.
		/// </summary>
		private ICameraColumnRepair columnRepair;
		public ICameraColumnRepair ColumnRepair { get { return this.columnRepair; } }
	}
}
