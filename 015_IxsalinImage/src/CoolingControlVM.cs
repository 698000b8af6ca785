/*
 * View model for camera cooling. It exposes the cooling control's on/off switch and a settings
 * editor over that control, and hides the internal regulation values from the editor. It also
 * passes the sensor temperature and window heater state through from the camera-specific options.
 * Each passed-through property is registered with AddFireChange against the handler it reads from.
 */
using System;
using Ixsalin.Core.Control;
using Ixsalin.Core;
using System.Linq.Expressions;
using System.Windows;

namespace Ixsalin.Image {
	public class CoolingControlVM : VMBaseCore {
		private ICoolingControl control;
		private ICameraSpecificOptions cameraSpecificOptions;

		public CoolingControlVM(ICoolingControl control, ICameraSpecificOptions cameraSpecificOptions)
		: base(null) {
			this.control = control;
			this.cameraSpecificOptions = cameraSpecificOptions;
			OnOffToggle = control.OnOffSwitch;

			Settings = new SettingsEditor (control, true);

			// These settings get SmartHandler.AlwaysFalse as their visibility, so the editor does
			// not show them. Fast cooling mode takes a plain false instead.
			Settings.SetVisibilityFunction (Tools.GetPropertyName<ISmartHandler<double>>(() => control.Delta),
				SmartHandler.AlwaysFalse);
			Settings.SetVisibilityFunction (Tools.GetPropertyName<ISmartHandler<double>>(() => control.Power),
				SmartHandler.AlwaysFalse);
			Settings.SetVisibilityFunction (Tools.GetPropertyName<ISmartRangeDouble>(() => control.PID_P),
				SmartHandler.AlwaysFalse);
			Settings.SetVisibilityFunction (Tools.GetPropertyName<ISmartRangeDouble>(() => control.PID_I),
				SmartHandler.AlwaysFalse);
			Settings.SetVisibilityFunction (Tools.GetPropertyName<ISmartRangeDouble>(() => control.PID_D),
				SmartHandler.AlwaysFalse);
			Settings.SetVisibilityFunction (Tools.GetPropertyName<ISmartRangeInt>(() => control.PwrToSend),
				SmartHandler.AlwaysFalse);
			Settings.SetVisibilityFunction (Tools.GetPropertyName<ISetableSmartHandler<bool>>(() => control.EnableFastCoolingMode),
				false);

			AddFireChange<bool>(control.HasCooling, () => HasCooling);
			AddFireChange<bool>(cameraSpecificOptions.SensorTemp.HasOption, () => HasSensorTemp);
			AddFireChange<string>(cameraSpecificOptions.SensorTemp.Value, () => SensorTemp);

			AddFireChange<bool>(cameraSpecificOptions.WindowHeater.HasOption, () => HasWindowHeater);
			AddFireChange<bool>(cameraSpecificOptions.WindowHeater.Value, () => WindowHeater);
		}

		public bool HasCooling {
			get {
				return control.HasCooling.Value;
			}
		} 




		public SettingsEditor Settings { get; private set; }
		public ISmartToggle OnOffToggle { get; private set; }

		public bool HasSensorTemp { get { return cameraSpecificOptions.SensorTemp.HasOption.Value; } }
		public String SensorTemp {
			get {
				// The raw value is scaled by 0.1 and shown with one decimal in the current
				// culture. For example, 235 becomes "23.5", or "23,5" under a comma-decimal
				// culture.
				return String.Format("{0:f1}", 0.1 * cameraSpecificOptions.SensorTemp.Value.Value);
			}
		}

		public bool HasWindowHeater { get { return cameraSpecificOptions.WindowHeater.HasOption.Value; } }
		public bool WindowHeater {
			get { return cameraSpecificOptions.WindowHeater.Value.Value; }
			// Writes go straight to the camera option's handler; no local copy is kept.
			set { cameraSpecificOptions.WindowHeater.Value.Value = value; }
		}
	}

}
