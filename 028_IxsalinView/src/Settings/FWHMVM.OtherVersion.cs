/*
 * Serves as the FWHM graph settings view model, exposing the graph, its parameters, a reset
 * command and a text item that shows the monitor's half-width-full-max value. The constructor
 * subscribes to the monitor's Updated event, and each update reformats that text item. DoShutdown
 * removes the subscription, so the monitor keeps a reference to this object until DoShutdown runs.
 * ShowHalfWidthFullMax combines a local flag with the advanced ShowImageQuality setting.
 */
#region Using directives

using System.Linq.Expressions;
using System.Windows.Input;
using Ixsalin.Core;
using Ixsalin.Controls;
using Ixsalin.Graph;
using Ixsalin.Image;
using Ixsalin.View.Settings.ViewModel;

#endregion

namespace Ixsalin.View.Settings
{
    public partial class FWHMVM : SettingsVMBase
    {
        #region Constructors

        public FWHMVM(IFWHMGraph graph, IFWHMSettings fwhmSettings, IAdvancedSettings advancedSettings,
            IFileAliveMonitorFWHM monitor)
            : base(fwhmSettings)
        {
            this.graph = graph;
            this.fwhmSettings = fwhmSettings;
            this.advancedSettings = advancedSettings;
            this.monitor = monitor;
            resetFWHM = new SimpleCommand(graph.ResetGraph);
            fwhmItem = settingsEditor.AddTextItem(KM.HalfWidthFullMaxCS, KM.HalfWidthFullMaxCS,
                null, RI.LocHalfWidthFullMax, false, true);
            show = true;

            monitor.Updated += OnMonitorUpdated;

            // The property's getter reads ShowImageQuality, so changes to that setting are tied to
            // a ShowHalfWidthFullMax notification.
            AddFireChange(this.advancedSettings.ShowImageQuality,
                () => ShowHalfWidthFullMax);
        }

        #endregion

        protected override void DoShutdown()
        {
            monitor.Updated -= OnMonitorUpdated;
        }

        #region Helper

        private void SetShowHalfWidthFullMax(bool value)
        {
            // Returning early on an equal value skips a redundant change notification.
            if (show == value)
            {
                return;
            }
            show = value;
            FireChange(GraphSettings.ShowHalfWidthFullMax);
        }

        #endregion

        #region Event Handler

        private void OnMonitorUpdated()
        {
            fwhmItem.Value =
                string.Format(RI.LocHalfWidthFullMaxFormat,
                    monitor.HalfWidthFullMax);
        }

        #endregion

        #region Public Properties

        public IGraph Graph
        {
            get { return graph.Graph; }
        }

        public IGraphParam GraphParams
        {
            get { return graph.GraphParam; }
        }

        public ICommand ResetFWHM
        {
            get { return resetFWHM; }
        }

        public bool ShowHalfWidthFullMax
        {
            // Both values must be true, so setting this to true still leaves it false while
            // ShowImageQuality is off.
            get { return advancedSettings.ShowImageQuality.Value && show; }
            set { SetShowHalfWidthFullMax(value); }
        }

        #endregion
    }
}
