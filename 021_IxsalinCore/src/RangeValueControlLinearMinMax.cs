namespace Ixsalin.Core
{
    /// <summary>
    /// A Control that will Go forwards and backwards depending on the
    /// Minimum, Maximum and Increment used
    /// </summary>
    public class RangeValueControlLinearMinMax : BaseRangeValueControl, IRangeValueControl
    {         
        #region ctor
        public RangeValueControlLinearMinMax(double min, double max, double increment, double value, IRangeValueSetter valueSetter = null, ISmartHandler<double> valueChanged = null)
            :base(min, max, value, valueSetter, valueChanged)
        {
            this.increment = increment;
        }
        #endregion

        /// <summary>
        /// Goes the Forward According to the current increment.
        /// </summary>
        public void GoForward()
        {
            SetValue(Value + increment);
        }

        /// <summary>
        /// Goes the Back According to the current Decrement.
        /// </summary>
        public void GoBack()
        {
            SetValue(Value - increment);
        }

        /// <summary>
        /// the Increment
        /// </summary>
        private double increment;
    }
}
