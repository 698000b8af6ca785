/*
 * Groups the settings panel and the full width half max panel into one expander view model,
 * building both from the app and its settings. Shutdown is passed on to the settings view model.
 */
namespace Infinity.VM {
	using Ixsalin.View.Settings;
	using Ixsalin.Image;
	using Ixsalin.Core.Control;
	using Ixsalin.WPF;
	using Ixsalin.Core;
	using Model;

	public class MainExpanderVM  : VMBase {

		private SettingsVM settingsVM = null; 
		private FWHMVM fullWidthHalfMaxVM = null;

		public MainExpanderVM(IInfinityApp infinityApp) : base(null) {
			var settings = infinityApp.Settings.Settings;

			this.settingsVM = new SettingsVM(infinityApp);
			
			this.fullWidthHalfMaxVM = new FWHMVM(infinityApp.FWHMGraph, settings.FullWidthHalfMaxSettings, settings.AdvancedSettings, infinityApp.FWHMMonitor);
		}

		protected override void DoShutdown() {
			this.settingsVM.Shutdown();
		}

		public SettingsVM Settings {get {
			return this.settingsVM;
		}}

		public FWHMVM FullWidthHalfMax {get {
			return this.fullWidthHalfMaxVM;
		}}
	}
}
