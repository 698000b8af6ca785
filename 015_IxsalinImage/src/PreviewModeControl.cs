/*
 * Forwards the Preview setting to the dll for the current handle. SetHandle must be called first
 * to store the handle and whether preview exists; until then the handle is IntPtr.Zero.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PreviewModeControl : BaseListener, IPreviewModeControl
    {
        IArtemisDLL dll;
        IntPtr handle;
        public PreviewModeControl(IArtemisDLL dll)
        {
            this.dll = dll;
            hasPreview = new SmartHandler<bool>(false);
            preview = new SmartHandler<bool>(false);
            handle = IntPtr.Zero;
            AddListen(preview, OnPreview, false);
        }

        public void SetHandle(IntPtr handle, bool hasPreview)
        {
            this.handle = handle;
            this.hasPreview.Value = hasPreview;
        }

        /// <summary>
        /// Runs on each Preview change; with hasPreview false, the change stays in the handler and
        /// nothing is sent to the dll.
        /// </summary>
        void OnPreview()
        {
            if (!hasPreview)
                return;
            dll.SetPreview(handle, preview.Value);
        }

        #region properties

        SmartHandler<bool> preview, hasPreview;
        public ISmartHandler<bool> HasPreview { get { return hasPreview; } }
        public ISetableSmartHandler<bool> Preview { get { return preview; } }

        #endregion
    }
}
