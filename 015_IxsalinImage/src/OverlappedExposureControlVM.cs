/*
 * View model for overlapped exposure. It builds a SettingsEditor over the control and exposes
 * HasOverlappedExposure as a plain Boolean, raising a change notification through AddFireChange
 * when the control's handler changes.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using System;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
    public class OverlappedExposureControlVM : VMBaseCore
    {
        private IOverlappedExposureControl control;

        public OverlappedExposureControlVM(IOverlappedExposureControl control) : base(null)
        {
            this.control = control;

            this.Settings = new SettingsEditor(control, true, null);
            this.AddFireChange(control.HasOverlappedExposure, () => this.HasOverlappedExposure);
        }

        public Boolean HasOverlappedExposure
        {
            // Read live from the control on each access rather than cached.
            get { return this.control.HasOverlappedExposure.Value; }
        }

        public SettingsEditor Settings
        {
            get;
            private set;
        }
     
    }
}
