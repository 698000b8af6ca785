/*
 * Stands in front of one controllable camera at a time and exposes its connection state, status,
 * colour mode, images and commands through holder objects that persist when the camera is
 * replaced. SetCamera detaches the old camera's image output and disconnects it. It then rebinds
 * every forwarded member to the new camera, lets subclasses react through DoSetCamera, and finally
 * connects the new camera. Commands such as TakeImage and CancelImage go straight to the current
 * camera.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraHolderBase<ICam> : BaseHolder, IControllableCamera where ICam : IControllableCamera
    {
        /// <summary>
        /// Used in place of a null camera, so SetCamera never installs null.
        /// </summary>
        private ICam empty;

        private SmartHandler<ICam> camera;

        private SmartHandlerHolder<bool> isConnected;
        private SmartHandlerHolder<CameraStatus> status;
        private SmartHandler<string> serialNumber;
        private SmartHandler<ICameraDetails> details;
        private SmartHandlerHolder<CameraColourMode> colourMode;

        private SmartFunctionHolder<IRawImage> imageGenerated;

        private GuiderControlHolder guiderControl;

        public CameraHolderBase(ICam empty, ICam editor = default(ICam))
            : base(false)
        {
            this.empty = empty;

            camera = new SmartHandler<ICam>();

            isConnected = new SmartHandlerHolder<bool>(false);
            status = new SmartHandlerHolder<CameraStatus>(CameraStatus.NotConnected);
            serialNumber = new SmartHandler<string>(String.Empty);
            details = new SmartHandler<ICameraDetails>(new CameraDetails());
            colourMode = new SmartHandlerHolder<CameraColourMode>(CameraColourMode.CameraDefault);

            // CoolingControl is registered with the base holder under its own property name.
            CoolingControl = AddHolder<ICoolingControl>(Tools.GetPropertyName(() => CoolingControl));
            guiderControl = new GuiderControlHolder();

            imageGenerated = new SmartFunctionHolder<IRawImage>();

            // An editor camera, when given, is installed and connected during construction.
            if (editor != null) SetCamera(editor);
        }

        public bool SetCamera(ICam value)
        {
            if (value == null) value = empty;
            // Setting the camera already held returns false and leaves that camera untouched.
            if (Tools.AreTheSame(camera.Value, value)) return false;

            this.SetFrom(value);

            if (camera.Value != null)
            {
                // The old camera's image output is unhooked from this holder before it
                // disconnects.
                imageGenerated.Set(null);
                camera.Value.Disconnect();
            }

            isConnected.SetHandler(value.IsConnected);
            status.SetHandler(value.Status);
            // Serial number and details are read once here, not bound like the other members.
            serialNumber.Value = value.SerialNumber;
            details.Value = value.Details;
            colourMode.SetHandler(value.ColourMode);

            imageGenerated.Set(value.ImageGenerated);
            guiderControl.Set(value.GuiderControl);

            // Camera is published only after all members are rebound, and before DoSetCamera and
            // Connect run.
            camera.Value = value;
            
            DoSetCamera(value);

            value.Connect();

            return true;
        }

        /// <summary>
        /// Hook for subclasses, called after the new camera is published and before it connects.
        /// </summary>
        protected virtual void DoSetCamera(ICam camera)
        {
        }

        #region ICamera Members

        public bool Connect()
        {
            return camera.Value.Connect();
        }

        public void Disconnect()
        {
            camera.Value.Disconnect();
        }

        public void TakeImage(IExposureParams exposureParams)
        {
            camera.Value.TakeImage(exposureParams);
        }

        public void CancelImage()
        {
            camera.Value.CancelImage();
        }

        public IExposureParams ExposureParams { get { return camera.Value.ExposureParams; } }

        public ISmartHandler<ICam> Camera { get { return camera; } }
        public ISmartHandler<bool> IsConnected { get { return isConnected; } }
        public ISmartHandler<CameraStatus> Status { get { return status; } }
        public ISmartHandler<CameraColourMode> ColourMode { get { return colourMode; } }

        public ISmartFunction<IRawImage> ImageGenerated { get { return imageGenerated; } }

        #region ICamera Members

        public ISmartHandler<string> SerialNumber { get { return serialNumber; } }

        /// <summary>
        /// ICamera callers get the plain serial string; the public property returns the observable
        /// handler.
        /// </summary>
        string ICamera.SerialNumber { get { return serialNumber.Value; } }

        public ISmartHandler<ICameraDetails> Details { get { return details; } }

        ICameraDetails ICamera.Details { get { return details.Value; } }

        #endregion

        public ICoolingControl CoolingControl { get; private set; }

        public IGuiderControl GuiderControl { get { return guiderControl; } }

        #endregion
    }

    public class CameraHolder : CameraHolderBase<IControllableCamera>, IControllableCamera
    {
        public CameraHolder()
            : base(Ixsalin.Image.Camera.Empty)
        {
        }

        /// <summary>
        /// Forwards to the base SetCamera, with the same handling of null and of the camera already
        /// held.
        /// </summary>
        public new bool SetCamera(IControllableCamera value)
        {
            return base.SetCamera(value);
        }
    }
}
