/*
 * View model for a calculator that turns three text inputs into camera settings: a field width
 * gives a minimum distance, a distance gives a focus scale value, and a distance plus a depth give
 * an f-stop with its depth of field. Each input setter stores the text and at once reruns the
 * matching calculation. That calculation first validates into a dictionary keyed by property name,
 * then parses the text and calls Work with the current lens type. The same dictionary backs the
 * IDataErrorInfo indexer, so a result is blanked whenever its input has an error entry. Choosing a
 * lens type other than Unset enables the controls and reruns the lens-dependent results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Ixsalin.Core;
using OsirisParamsCalculator.Properties;

namespace OsirisParamsCalculator
{
	public class MainModel : VMBaseCore, IDataErrorInfo
	{
		/// <summary>
		/// Smallest accepted camera distance in metres; both distance validators reject anything
		/// below it, which also keeps the square roots in Work's formulas real.
		/// </summary>
		private const double minDistance = 0.7;

		public MainModel()
			: base(null)
		{
			this.ShowHelp = false;
			// Fields are set directly rather than through the properties because the setters run
			// validation, and that would use validationErrors before it is created on the last
			// line.
			this.targetField = "0.0";
			this.targetDepth = "0.0";
			this.distance = "0.0";
			this.FStopNumber = "";
			this.EnableControls = false;
			this.calcMinDist = new SimpleCommand(this.OnCalcMinDist, true);
			this.calcFocus = new SimpleCommand(this.OnCalcFocus, true);
			this.calcFStop = new SimpleCommand(this.OnCalcFStop, true);
			this.toggleHelp = new SimpleCommand(this.OnToggleHelp, true);
			this.validationErrors = new Dictionary<string, string>();
		}

		private string targetField;
		private string targetDepth;
		private string distance;
		private FStop fStop;
		private bool enableControls;
		private LensType lensType;
		private SimpleCommand calcMinDist;
		private SimpleCommand calcFocus;
		private SimpleCommand calcFStop;
		private SimpleCommand toggleHelp;
		private Dictionary<string, string> validationErrors;

		public string TargetField
		{
			get { return this.targetField; }
			set
			{
				this.UpdateString(ref this.targetField, value, "TargetField");
				this.OnCalcMinDist();
			}
		}

		public string TargetDepth
		{
			get { return this.targetDepth; }
			set
			{
				this.UpdateString(ref this.targetDepth, value, "TargetDepth");
				this.OnCalcFStop();
			}
		}

		public string Distance
		{
			get { return this.distance; }
			set
			{
				this.UpdateString(ref this.distance, value, "Distance");
				// Distance feeds two results; OnCalcFStop runs second, clears the Distance error
				// and checks it again, so for unparsable text its message is the one left in
				// place.
				this.OnCalcFocus();
				this.OnCalcFStop();
			}
		}

		public ICommand CalcMinDist
		{
			get { return this.calcMinDist; }
		}

		public ICommand CalcFocus
		{
			get { return this.calcFocus; }
		}

		public ICommand CalcFStop
		{
			get { return this.calcFStop; }
		}

		public string MinDistance
		{
			get;
			private set;
		}

		public string FStopNumber
		{
			get;
			private set;
		}

		public string FocusScale
		{
			get;
			private set;
		}

		public ICommand ToggleHelp
		{
			get { return this.toggleHelp; }
		}

		public bool ShowHelp
		{
			get;
			private set;
		}

		public bool EnableControls
		{
			get { return this.enableControls; }
			set
			{
				this.enableControls = value;
				this.FireChange("EnableControls");
			}
		}

		public LensType LensType
		{
			get { return this.lensType; }
			set
			{
				// Only a real change does any work. Minimum distance and focus scale are
				// recomputed here, but the f-stop is not.
				if (this.LensType != value)
				{
					this.lensType = value;
					this.EnableControls = value != LensType.Unset;
					if (value != LensType.Unset)
					{
						this.OnCalcMinDist();
						this.OnCalcFocus();
					}
					this.FireChange("LensType");
				}
			}
		}

		private void OnToggleHelp()
		{
			this.ShowHelp = !this.ShowHelp;
			this.FireChange("ShowHelp");
		}

		private void OnCalcMinDist()
		{
			this.OnCalcMinDist(false);
		}

		private void OnCalcMinDist(bool keepErrors)
		{
			// Validation runs first because the branch below reads the error it records.
			this.ValidateMinDist(keepErrors);
			if (!this.validationErrors.ContainsKey("TargetField"))
			{
				double field;
				// Validation has already accepted this text, so the parse is expected to succeed;
				// if it failed, the early return would skip the notification.
				if (!double.TryParse(this.TargetField, out field))
					return;
				// With the default coefficients and a lens other than New, a field of 2.0 gives
				// 1.468*2+0.3964=3.3324, shown as "3.33m".
				double minDist = Work.CalcMinDistance(field, this.LensType);
				this.MinDistance = string.Format("{0:F2}m", minDist);
			}
			else
				this.MinDistance = "";
			this.FireChange("MinDistance");
		}

		private void OnCalcFocus()
		{
			this.OnCalcFocus(false);
		}

		private void OnCalcFocus(bool keepErrors)
		{
			this.ValidateFocus(keepErrors);
			if (!this.validationErrors.ContainsKey("Distance"))
			{
				double distance;
				if (!double.TryParse(this.Distance, out distance))
					return;
				double focus = Work.CalcFocusScale(distance, this.LensType);
				// The value is rounded to a whole scale mark before formatting, so 2.44 becomes
				// "2".
				focus = Math.Round(focus, 0);
				this.FocusScale = string.Format("{0:F0}", focus);
			}
			else
				this.FocusScale = "";
			this.FireChange("FocusScale");
		}

		private void OnCalcFStop()
		{
			this.OnCalcFStop(false);
		}

		private void OnCalcFStop(bool keepErrors)
		{
			this.ValidateFStop(keepErrors);
			// Both inputs must be free of errors; an error on either one blanks the text.
			if (!this.validationErrors.ContainsKey("Distance") && !this.validationErrors.ContainsKey("TargetDepth"))
			{
				double dist;
				if (!double.TryParse(this.Distance, out dist))
					return;
				double depth;
				if (!double.TryParse(this.TargetDepth, out depth))
					return;
				double dof;
				FStop fStop = Work.CalcFNumber(dist, depth, out dof, this.LensType);
				// The FStop is formatted by its enum name, giving for example "f11, (DoF: 0.25m)".
				this.FStopNumber = string.Format("{0}, (DoF: {1:F2}m)", fStop, dof);
			}
			else
				this.FStopNumber = "";
			this.FireChange("FStopNumber");
		}

		private void ValidateMinDist(bool keepErrors = false)
		{
			// With keepErrors false the old entry is dropped so the check starts fresh; the only
			// caller passes false.
			if (!keepErrors)
				this.validationErrors.Remove("TargetField");
			double field = -1;
			if (!double.TryParse(this.TargetField, out field))
				this.validationErrors.Add("TargetField", Resources.InvalidField);
			else
			{
				if (field <= 0.0)
					this.validationErrors.Add("TargetField", "Field must be > 0");
			}
			this.FireChange(null);
		}

		private void ValidateFocus(bool keepErrors = false)
		{
			if (!keepErrors)
				this.validationErrors.Remove("Distance");
			double dist = -1;
			// The guard matters only when keepErrors is true and a Distance error is already
			// recorded, because Dictionary.Add throws on a duplicate key.
			if (!this.validationErrors.ContainsKey("Distance"))
			{
				if (!double.TryParse(this.Distance, out dist))
					this.validationErrors.Add("Distance", Resources.InvalidDist);
				else
				{
					if (dist < minDistance)
						this.validationErrors.Add("Distance", $"Distance must be >= {minDistance:F2}m");
				}
			}
			this.FireChange(null);
		}

		private void ValidateFStop(bool keepErrors = false)
		{
			if (!keepErrors)
			{
				this.validationErrors.Remove("Distance");
				this.validationErrors.Remove("TargetDepth");
			}
			double val = -1;
			if (!this.validationErrors.ContainsKey("Distance"))
			{
				if (!double.TryParse(this.Distance, out val))
					this.validationErrors.Add("Distance", "Invalid distance");
				else
				{
					if (val < minDistance)
						this.validationErrors.Add("Distance", $"Distance must be >= {minDistance:F2}m");
				}
			}

			// Depth is checked independently of distance, so both fields can carry errors at once.
			if (!double.TryParse(this.TargetDepth, out val))
				this.validationErrors.Add("TargetDepth", "Invalid depth");
			else
			{
				if (val <= 0.0)
					this.validationErrors.Add("TargetDepth", "Depth must be > 0");
			}
			this.FireChange(null);
		}



		#region IDataError

		public string Error
		{
			// No object-level error is reported; every error is stored per property.
			get { return null; }
		}

		/// <summary>
		/// IDataErrorInfo lookup: null means the property is valid; otherwise the stored message is
		/// returned for display.
		/// </summary>
		public string this[string propertyName]
		{
			get
			{
				if (this.validationErrors.ContainsKey(propertyName))
					return this.validationErrors[propertyName];
				return null;
			}
		}

		#endregion IDataError
	}
}
