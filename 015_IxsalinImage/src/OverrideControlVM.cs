/*
 * Wraps an IOverrideControl for binding, exposing its availability flag as a plain bool and a
 * settings editor built over the whole control.
 */
using System.Linq.Expressions;
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class OverrideControlVM : VMBaseCore
    {
        IOverrideControl overrideControl;
        public OverrideControlVM(IOverrideControl overrideControl):base(null)
        {
            this.overrideControl = overrideControl;
            this.Settings = new SettingsEditor(overrideControl, true);


            // Links the handler to the HasOverride property so that a change in the handler is
            // announced as a change of that property.
            this.AddFireChange(overrideControl.HasOverride,
                () => HasOverride);
        }

        public bool HasOverride
        {
            get { return this.overrideControl.HasOverride.Value; }
        }

        public SettingsEditor Settings { get; private set; }
    }
}
