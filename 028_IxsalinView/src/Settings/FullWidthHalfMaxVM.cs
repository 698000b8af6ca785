/*
 * Combines the FWHM graph, a text item showing the monitor's current FWHM, and a reset command
 * that calls the graph's ResetGraph. Whether the FWHM display shows is a local flag ANDed with the
 * advanced settings' ShowImageQuality. Handlers on the monitor and the advanced settings are
 * attached at construction and removed in DoShutdown.
 */
namespace Ixsalin.View.Settings
{
    using Ixsalin.Controls;
    using Ixsalin.Core;
    using Ixsalin.View.Settings.ViewModel;
    using System;
    using System.Windows.Input;

    public partial class FullWidthHalfMaxVM : SettingsVMBase
    {
        public FullWidthHalfMaxVM(IFullWidthHalfMaxGraph graph, IFullWidthHalfMaxSettings fullWidthHalfMaxSettings, IAdvancedSettings advancedSettings, IImageQualityMonitor monitor) : base(fullWidthHalfMaxSettings, true)
        {
            this.graph = graph;
            this.fullWidthHalfMaxSettings = fullWidthHalfMaxSettings;
            this.advancedSettings = advancedSettings;
            this.monitor = monitor;
            this.resetFWHM = new DelegateCommand(new Action(graph.ResetGraph), true);
            this.fwhmItem = base.settingsEditor.AddTextItem(Strings.Get(55), Strings.Get(55), null, Strings.Get(64), false, true);
            // Starts true, so at first only ShowImageQuality decides the combined value.
            this.show = true;
            this.advancedSettings.Updated += new EventHandler(this.OnAdvancedSettingsUpdated);
            this.monitor.Updated += new EventHandler(this.OnMonitorUpdated);
        }

        protected override void DoShutdown()
        {
            this.advancedSettings.Updated -= new EventHandler(this.OnAdvancedSettingsUpdated);
            this.monitor.Updated -= new EventHandler(this.OnMonitorUpdated);
        }

        private void OnAdvancedSettingsUpdated(object sender, EventArgs e)
        {
            // Uses the same key as the setter's notification, because the combined getter also
            // depends on ShowImageQuality; it is sent on every advanced-settings update, whether
            // or not that value changed.
            base.RaisePropertyChanged(Strings.Get(1), null);
        }

        private void SetShowHalfWidthFullMax(bool value)
        {
            // Equal values raise nothing; for example, setting true twice notifies once.
            if (this.show != value)
            {
                this.show = value;
                base.RaisePropertyChanged(Strings.Get(1), null);
            }
        }

        private void OnMonitorUpdated(object sender, EventArgs e)
        {
            // Rewrites the text item with FWHM, formatted through the Strings.Get(42) pattern, on
            // every monitor update.
            this.fwhmItem.Value = string.Format(Strings.Get(42), this.monitor.FWHM);
        }

        public Ixsalin.Graph.IGraph Graph
        {
            get { return this.graph.Graph; }
        }

        public Ixsalin.Graph.IGraphParam GraphParams
        {
            get { return this.graph.GraphParam; }
        }

        public ICommand ResetFWHM
        {
            get { return this.resetFWHM; }
        }

        public bool ShowHalfWidthFullMax
        {
            get
            {
                return (this.advancedSettings.ShowImageQuality && this.show);
            }
            set
            {
                this.SetShowHalfWidthFullMax(value);
            }
        }
    }
}
