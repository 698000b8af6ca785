using System;
using System.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// A Control that will Go forwards and backwards depending on the
    /// Minimum, Maximum and Increment used.  It also has a Common Handler that
    /// can be used to notify that the Current Value has been Changed.  
    /// This is different to the notifications in SettingsDetailsBase<T> since it
    /// is not a settings details object
    /// </summary>
    public class BaseRangeValueControl : PropertySettableBase<IRangeDetails>, IRangeDetails
    {
        #region ctor
        public BaseRangeValueControl(double min, double max, double value, IRangeValueSetter valueSetter, ISmartHandler<double> valueChanged)
        {
            this.min = min;
            this.max = max;
            this.value = value + 1;
            this.valueSetter = valueSetter == null ? RangeValueSetter.Empty : valueSetter;
            this.valueChanged = valueChanged;

            if(valueChanged != null)
            {
                // call SetValue with the new Value from this handler only when a Value has changed by another caller from outside
                // the Range control, hence not the same as the other notifications 
                valueChanged.Updated += this.OnValueChanged;
            }

            DoSetValue(value, true);
        }

        private void OnValueChanged()
        {
            SetValue(valueChanged.Value);
        }
        #endregion

        #region Protected Impelmentations
        /// <summary>
        /// Internals the update range.
        /// </summary>
        /// <param name="value">The value.</param>
        protected virtual void InternalUpdateValue(double value)
        {
           
        }
        #endregion

        #region public - IRangeDetails
        /// <summary>
        /// Sets the minimum and maximum values.
        /// </summary>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        public void SetMinMax(double min, double max, int val = -1, bool setValue = true)
        {
            this.min = min;
            this.max = max;
            if(val != -1)
            {
                DoSetValue(val, setValue);
            }
            else
            {
                DoSetValue(this.value, setValue);
            }
            this.FireUpdated();
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(double value)
        {
            DoSetValue(value, false);
        }

        private void DoSetValue(double value, bool ignoreCurrent)
        {
            if (value < this.min)
            {
                value = this.min;
            }
            if (value > this.max)
            {
                value = this.max;
            }
            canGoBack = value > this.min;
            canGoForward = value < this.max;
            if (!ignoreCurrent && this.value == value)
            {
                return;
            }
            this.value = value;
            valueSetter.SetValue(value);
            InternalUpdateValue(value);
            FireUpdated();
        }


        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [can go forward].
        /// </summary>
        /// <value><c>true</c> if [can go forward]; otherwise, <c>false</c>.</value>
        public bool CanGoForward { get { return canGoForward; } }

        /// <summary>
        /// Gets a value indicating whether [can go back].
        /// </summary>
        /// <value><c>true</c> if [can go back]; otherwise, <c>false</c>.</value>
        public bool CanGoBack { get { return canGoBack; } }
        #endregion

        #region Private/Protected Members
        // Min, Max and Value Details
        private double min;
        private double max;
        private double value;

        // Settings to determine whether we can go back or forward
        private bool canGoBack;
        private bool canGoForward;

        // The Value Setter that will be called when the value for this range is set
        private IRangeValueSetter valueSetter;

        // A handler representing a value that may be set from outside the scope of this control hence
        // we can set the value of this control, so we need to subscribe to the changed notification
        // we can create this externally and reference them, so often properties only have getters
        // which make the referencing impossible to set, often you may create properties inside components and
        // this can be a safe way to sync these values between components or threads of execution.
        private ISmartHandler<double> valueChanged;
        #endregion

    }
}
