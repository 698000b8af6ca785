/*
 * Splits a sequence's settings into three groups, each shown through its own SettingsEditor. The
 * first group holds the name, save location and default file name, the second the type, repeat
 * count and exposure mode, and the third the two delays. One shared canEdit flag, driven by the
 * sequencer's IsRunning, enables or disables every field, so settings can't be edited while a
 * sequence runs.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class SequenceVM : VMBaseCore
    {
        /// <summary>
        /// Each settings class only holds references to the sequence's own handler objects, so
        /// editing through the editor changes the sequence itself.
        /// </summary>
        private class Settings1Class
        {
            public Settings1Class(ISequence sequence)
            {
                SeqName = sequence.Name;
                SaveDir = sequence.ImageSaveLocation;
                DefFileName = sequence.DefaultImageName;
            }

            public ISetableSmartHandler<string> SeqName { get; private set; }
            public IIxsalinDirectory SaveDir { get; private set; }
            public ISetableSmartHandler<string> DefFileName { get; private set; }
        }

        /// <summary>
        /// Groups the sequence type, total repeats and exposure mode for the second editor.
        /// </summary>
        private class Settings2Class
        {
            public Settings2Class(ISequence sequence)
            {
                SeqType = sequence.SeqType;
                NmrRepeats = sequence.TotalRepeats;
                ExpMode = sequence.ExposureMode;
            }

            public ISmartRangeInt NmrRepeats { get; private set; }
            public ISetableSmartHandler<SequenceType> SeqType { get; private set; }
            public ISetableSmartHandler<SequenceExposureMode> ExpMode { get; private set; }
        }

        /// <summary>
        /// Groups the delay before start and the delay between exposures for the third editor.
        /// </summary>
        private class Settings3Class
        {
            public Settings3Class(ISequence sequence)
            {
                DlyBeforeStart = sequence.DelayBeforeStart;
                DlyBetweenExp = sequence.DelayBetweenExposures;
            }

            public ISmartRangeTimeSpan DlyBeforeStart { get; private set; }
            public ISmartRangeTimeSpan DlyBetweenExp { get; private set; }
        }

        public SequenceVM(ISequence sequence, ISequencer2 sequencer)
            : base(null)
        {
            var settings1 = new Settings1Class(sequence);
            var settings2 = new Settings2Class(sequence);
            var settings3 = new Settings3Class(sequence);

            this.Settings1 = new SettingsEditor(settings1, true);
            this.Settings2 = new SettingsEditor(settings2, true);
            this.Settings3 = new SettingsEditor(settings3, true);

            // A single flag shared by all eight fields. It starts as true and becomes the inverse
            // of IsRunning, so a running sequencer disables every field at once.
            SmartHandler<bool> canEdit = new SmartHandler<bool>(true);

            AddListen(sequencer.Progress.IsRunning, (b) => canEdit.Value = !b, false);

            // Each field is keyed by the property name taken from the lambda, so these names must
            // match the properties of the settings class passed to that editor.
            Settings1.SetEnabledFunction(Tools.GetPropertyName(() => settings1.SeqName), canEdit);
            Settings1.SetEnabledFunction(Tools.GetPropertyName(() => settings1.SaveDir), canEdit);
            Settings1.SetEnabledFunction(Tools.GetPropertyName(() => settings1.DefFileName), canEdit);

            Settings2.SetEnabledFunction(Tools.GetPropertyName(() => settings2.NmrRepeats), canEdit);
            Settings2.SetEnabledFunction(Tools.GetPropertyName(() => settings2.SeqType), canEdit);
            Settings2.SetEnabledFunction(Tools.GetPropertyName(() => settings2.ExpMode), canEdit);

            Settings3.SetEnabledFunction(Tools.GetPropertyName(() => settings3.DlyBeforeStart), canEdit);
            Settings3.SetEnabledFunction(Tools.GetPropertyName(() => settings3.DlyBetweenExp), canEdit);

        }


        public SettingsEditor Settings1 { get; private set; }
        public SettingsEditor Settings2 { get; private set; }
        public SettingsEditor Settings3 { get; private set; }
    }
}
