/*
 * View model for the FWHM settings panel. It passes through the graph and axis parameters from an
 * IFWHMGraph, and offers a reset command that calls that graph's ResetGraph. It also holds an
 * editor text item showing the monitor's latest FWHM, refreshed on each monitor Updated event
 * until DoShutdown unsubscribes.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.Graph;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Ixsalin.View.Settings.ViewModel;
using Ixsalin.WPF;

namespace Ixsalin.View.Settings {
	public class FWHMVM : SettingsVMBase {
		readonly IFWHMGraph graph;
		readonly IFWHMSettings fwhmSettings;
		readonly IAdvancedSettings advancedSettings;
		readonly IFWHMMonitor monitor;

		readonly SimpleCommand resetFWHM;
		readonly ISettingsEditorTextItem fwhmItem;

		bool show;

		public FWHMVM(IFWHMGraph graph, IFWHMSettings fwhmSettings, IAdvancedSettings advancedSettings, IFWHMMonitor monitor)
				: base(fwhmSettings, true) {
			this.graph = graph;
			this.fwhmSettings = fwhmSettings;
			this.advancedSettings = advancedSettings;
			this.monitor = monitor;
			resetFWHM = new SimpleCommand(graph.ResetGraph, true);

			// The item reads "0.0" until the monitor first raises Updated.
			fwhmItem = settingsEditor.AddTextItem("FWHM", "FWHM", null, "0.0");
			show = true;

			this.monitor.Updated += OnMonitorUpdated;

			AddFireChange(advancedSettings.ShowImageQuality, () => ShowHalfWidthFullMax);
		}

		protected override void DoShutdown() {
			monitor.Updated -= OnMonitorUpdated;
		}

		/// <summary>
		/// A change is raised only when the local flag actually flips, so repeated sets of the same
		/// value stay silent.
		/// </summary>
		void SetShowHalfWidthFullMax(bool value) {
			if (show == value) {
				return;
			}
			show = value;
			FireChange("ShowHalfWidthFullMax");
		}

		void OnMonitorUpdated() {
			// Formats with one decimal place, so a value of 2.36 shows as "2.4".
			fwhmItem.Value = string.Format("{0:f1}", monitor.FWHM);
		}

		public IGraph Graph {
			get { return graph.Graph; }
		}

		public IGraphParam GraphParams {
			get { return graph.GraphParam; }
		}

		public ICommand ResetFWHM {
			get { return resetFWHM; }
		}

		public bool ShowHalfWidthFullMax {
			// Both the ShowImageQuality setting and the local flag must be true, so setting true
			// here still reads false while ShowImageQuality is off.
			get { return advancedSettings.ShowImageQuality.Value && show; }
			set { SetShowHalfWidthFullMax(value); }
		}
	}
}
