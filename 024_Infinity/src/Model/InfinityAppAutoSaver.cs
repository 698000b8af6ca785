/*
 * Extends the base auto-saver so that each save also writes the app settings as XML and then
 * notifies the performance object. SetSettings and SetPerformance should be called before saving,
 * because a dependency that is still null is skipped during a save.
 */
using Ixsalin.Image;
using System.IO;
using Ixsalin.Core;

namespace Infinity.Model
{
    public class InfinityAppAutoSaver : AutoSaverBase
    {
        private IInfinitySettings settings;
        private IPerformance performance;

        public InfinityAppAutoSaver()
        { 
        }

        public void SetSettings(IInfinitySettings settings)
        {
            this.settings = settings;
            // Also passes the FITS part of the settings to the base class, so settings must not be
            // null here.
            base.SetFITSSettings(settings.FITSSettings);
        }

        public void SetPerformance(IPerformance performance) 
        {
            this.performance = performance;
        }

        protected override void DoSaveDetails(string dir, string timeString)
        {
            base.DoSaveDetails(dir, timeString);
          
            if (settings != null)
            {
                XMLHelper.SaveToXML(typeof(IInfinityModeSettingsDetails), Path.Combine(dir, string.Format("Settings {0}.txt", timeString)), "Settings", settings, true, null, null);
            }

            if (performance != null)
            {
                performance.FireUpdated();
            }
        }
    }
}
