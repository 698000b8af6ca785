/*
 * Presents an image stacker's settings in a settings editor and adds three read-only text items
 * that show running stack statistics. The stacker's RemoveImage and ResetStacking actions are
 * exposed unchanged as Revert and Reset. A listener on the stacker's Stats rewrites all three text
 * items each time OnStatsUpdated runs.
 */
using System;
using System.Collections.Generic;
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class AstroImageStackerVM : SettingsVMBase
    {
        public ISmartAction Revert { get; private set; }
        public ISmartAction Reset { get; private set; }

        private IAstroImageStacker imageStacker;

        // dynamic content
        private ISettingsEditorTextItem stackInfoItem;
        private ISettingsEditorTextItem rejectInfoItem;
        private ISettingsEditorTextItem notStackedItem;

        public AstroImageStackerVM(IAstroImageStacker imageStacker)
            : base(imageStacker, true, null)
        {
            this.imageStacker = imageStacker;

            // always visible
            settingsEditor.SetVisibilityFunction(() => imageStacker.InfiniteStacking, false);
            settingsEditor.SetVisibilityFunction(() => imageStacker.StackLimit, false);
            settingsEditor.SetVisibilityFunction(() => imageStacker.AddQToFWHM, false);
            settingsEditor.SetVisibilityFunction(() => imageStacker.AutoResetStack, false);
            settingsEditor.SetVisibilityFunction(() => imageStacker.UseImageAligner, false);
            settingsEditor.SetVisibilityFunction(() => imageStacker.DebayerMode, false);
            settingsEditor.SetVisibilityFunction(() => imageStacker.PixelCombineType, false);
            settingsEditor.SetVisibilityFunction(() => imageStacker.ImageCombineFailType, false);
            // conditional
            settingsEditor.SetVisibilityFunction(Tools.GetPropertyName(() => imageStacker.FWHMRejectionLevel), imageStacker.RejectFWHM);

            // add a few textboxes
            stackInfoItem = settingsEditor.AddTextItem("StackInfo", "Stack Info", null, "0 (0s)", false, true);
            // These items start as "0 (0s)", "0" and "0" and keep those texts until OnStatsUpdated
            // first rewrites them.
            rejectInfoItem = settingsEditor.AddTextItem("RejectInfo", "Rejected", null, "0", false, true);
            notStackedItem = settingsEditor.AddTextItem("NotStackedInfo", "Not Stacked", null, "0", false, true);

            this.Revert = imageStacker.RemoveImage;
            this.Reset = imageStacker.ResetStacking;

            // Each Stats update reruns OnStatsUpdated, which reads the current stats from the
            // stacker rather than from an argument.
            AddListen(imageStacker.Stats, OnStatsUpdated, false);
        }

        private void OnStatsUpdated()
        {
            IImageStackingStats stats = imageStacker.Stats;
            // Seconds come from TotalSeconds, so fractions can show: 3 images over 12.5 seconds
            // read "3 (12.5s)".
            stackInfoItem.Value = String.Format("{0} ({1}s)", stats.NmrImages, stats.TotalStackTime.TotalSeconds);
            rejectInfoItem.Value = stats.NmrRejected.ToString();
            notStackedItem.Value = stats.NmrNotStacked.ToString();
        }
    }
}
