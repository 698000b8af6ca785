/*
 * Configures a generic settings editor for an exposure-settings object by deciding which of its
 * properties are shown and which are editable. Gain and Offset are shown only through two
 * SmartHandler flags, which AssertGainVisibility and AssertOffsetVisibility recompute when Gain,
 * Offset, Preset, HasGain or HasOffset change. Five exposure fields read a shared isEnabled field,
 * which SetIsEnabled changes before asking the editor to refresh. The constructor never calls the
 * Assert methods itself, so both flags start false.
 */
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Ixsalin.Core;

namespace Ixsalin.View
{
    /// <summary>
    /// This is the viewmodel for the exposure settings with inifnity
    /// </summary>
    public class InfinityExposureSettingsVM : SettingsVMBase
    {
        #region Members
        /// <summary>
        /// Kept so the Assert methods can read HasGain, HasOffset and Preset after construction.
        /// </summary>
        private IExposureSettings settings;
        /// <summary>
        /// Starts true; the enabled lambdas for the five exposure fields read this field rather
        /// than a captured copy.
        /// </summary>
        private bool isEnabled;
        /// <summary>
        /// Bound as the visibility of Gain; written only by AssertGainVisibility.
        /// </summary>
        private SmartHandler<bool> canShowGain;
        private SmartHandler<bool> canShowOffset;
        #endregion


        #region Constructors and destructors
        /// <summary>
        /// Default construtor
        /// </summary>
        /// <param name="settings">The settings</param>
        public InfinityExposureSettingsVM(IExposureSettings settings, bool allowPreview = true, bool allowPadData=true, bool allowEvenIll=true)
            :base(settings, true, null)
        {
            isEnabled = true;
            this.settings = settings;
            canShowGain = new SmartHandler<bool>(false);
            canShowOffset = new SmartHandler<bool>(false);
            // Hides the HasGain flag itself, while Gain's own visibility follows canShowGain.
            settingsEditor.SetVisibilityFunction(() => settings.HasGain, false);
            settingsEditor.SetVisibilityFunctionSmart(Tools.GetPropertyName(() => settings.Gain), canShowGain);
            settingsEditor.SetVisibilityFunction(() => settings.HasOffset, false);
            settingsEditor.SetVisibilityFunctionSmart(Tools.GetPropertyName(()=>settings.Offset), canShowOffset);
            // When allowPreview is false, Preview stays hidden even if the settings report
            // HasPreview.
            if (allowPreview == true)
            {
                settingsEditor.SetVisibilityFunction(Tools.GetPropertyName(() => settings.Preview), settings.HasPreview);
            }
            else
            {
                settingsEditor.SetVisibilityFunction(Tools.GetPropertyName(() => settings.Preview), false);
            }
            settingsEditor.SetVisibilityFunction(Tools.GetPropertyName(()=>settings.CDC), settings.HasCDC);
            settingsEditor.SetVisibilityFunction(Tools.GetPropertyName(()=>settings.Preset), settings.HasPreset);
            if (allowPadData == true)
            {
                settingsEditor.SetVisibilityFunction(Tools.GetPropertyName(() => settings.PadData), settings.HasPadData);
            }
            else
            {
                settingsEditor.SetVisibilityFunction(Tools.GetPropertyName(() => settings.PadData), false);
            }
            if (allowEvenIll == true)
            {
                settingsEditor.SetVisibilityFunction(Tools.GetPropertyName(() => settings.EvenIllumination), settings.HasEvenIllumination);
            }
            else
            {
                settingsEditor.SetVisibilityFunction(Tools.GetPropertyName(() => settings.EvenIllumination), false);
            }
            // ExposureSecs, Binning, Preset, Gain and Offset all follow the same isEnabled field,
            // so they are enabled or disabled together.
            settingsEditor.SetEnabledFunction(Tools.GetPropertyName(() => settings.ExposureSecs), () => isEnabled);
            settingsEditor.SetEnabledFunction(Tools.GetPropertyName(() => settings.Binning), () => isEnabled);
            settingsEditor.SetEnabledFunction(Tools.GetPropertyName(() => settings.Preset), () => isEnabled);
            settingsEditor.SetEnabledFunction(Tools.GetPropertyName(() => settings.Gain), () => isEnabled);
            settingsEditor.SetEnabledFunction(Tools.GetPropertyName(() => settings.Offset), () => isEnabled);
            settingsEditor.SetVisibilityFunction(() => settings.DarkMode, false);
            // Gain and Offset values, Preset, HasGain and HasOffset are all listened to, so a
            // change in any of them re-runs the matching visibility check.
            AddListen(settings.Gain.Value, AssertGainVisibility, false);
            AddListen(settings.Offset.Value, AssertOffsetVisibility, false);
            AddListen(settings.Preset, AssertGainAndOffsetVisibility, false);
            AddListen(settings.HasGain, AssertGainVisibility, false);
            AddListen(settings.HasOffset, AssertOffsetVisibility, false);
        }
        #endregion
        #region Functions

        /// <summary>
        /// Assert gain and offset visibility
        /// </summary>
        private void AssertGainAndOffsetVisibility()
        {
            // A Preset change can affect both fields, so both checks run.
            AssertGainVisibility();
            AssertOffsetVisibility();
        }
        /// <summary>
        /// Assert gain visibility
        /// </summary>
        private void AssertGainVisibility()
        {
            // For example, with HasGain true and Preset equal to Custom, Gain is shown; any other
            // preset hides it even when the camera has gain.
            canShowGain.Value = settings.HasGain.Value &&  settings.Preset.Value == (int)CameraSpecificOptionsGOPresetMode.Custom;
        }
        /// <summary>
        /// Assert offset visibility
        /// </summary>
        private void AssertOffsetVisibility()
        {
            canShowOffset.Value = (settings.HasOffset.Value && settings.Preset.Value==(int)CameraSpecificOptionsGOPresetMode.Custom);
        }
        /// <summary>
        /// Set if setting panel is enabled
        /// </summary>
        /// <param name="isEnabled">If enabled or not</param>
        public void SetIsEnabled(bool isEnabled)
        {
            // Returning early when nothing changed avoids a needless RefreshValues call.
            if (this.isEnabled == isEnabled)
            {
                return;
            }
            this.isEnabled = isEnabled;
            // Needed after the field changes so the editor re-runs the enabled lambdas and picks
            // up the new state.
            settingsEditor.RefreshValues();
        }
        #endregion
    }
}
