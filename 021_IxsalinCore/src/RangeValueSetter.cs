using System;

namespace Ixsalin.Core
{
    public class RangeValueSetter
    {
        static RangeValueSetterEmpty empty = new RangeValueSetterEmpty();

        /// <summary>
        /// Gets the empty.
        /// </summary>
        /// <value>The empty.</value>
        public static IRangeValueSetter Empty
        {
            get { return empty; }
        }

        public static IRangeValueSetter CreateDouble(Func<double, bool> valueSetter)
        {
            return new RangeValueSetterDouble(valueSetter);
        }

        public static IRangeValueSetter CreateInt(Func<int, bool> valueSetter)
        {
            return new RangeValueSetterInt(valueSetter);
        }

        public static IRangeValueSetter CreateInt(ISetableSmartHandler<int> handler)
        {
            return new SmartRangeValueSetterInt(handler);
        }
    }

    /// <summary>
    /// An interface that can be implemented by custom value setters
    /// </summary>
    public interface IRangeValueSetter
    {
        void SetValue(double value);
    }

    /// <summary>
    /// A Setter without any implmentation
    /// </summary>
    public class RangeValueSetterEmpty : IRangeValueSetter
    {
        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(double value)
        {
        }
    }

    /// <summary>
    /// A Value Setter for Double Values
    /// </summary>
    public class RangeValueSetterDouble : IRangeValueSetter
    {
        #region .ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeValueSetterDouble"/> class.
        /// </summary>
        /// <param name="valueSetter">The value setter.</param>
        public RangeValueSetterDouble(Func<double, bool> valueSetter)
        {
            this.valueSetter = valueSetter;
        }
        #endregion

        #region Private Data
        private Func<double, bool> valueSetter;
        #endregion


        public void SetValue(double value)
        {
            this.valueSetter.Invoke(value);
        }
    }

    public class RangeValueSetterSmartDouble : IRangeValueSetter
    {
        public RangeValueSetterSmartDouble(ISetableSmartHandler<double> valueSetter)
        {
            this.valueSetter = valueSetter;
        }

        private ISetableSmartHandler<double> valueSetter;

        public void SetValue(double value)
        {
            this.valueSetter.Value = value;
        }
    }

    /// <summary>
    /// A Value Setter for Integer Values
    /// </summary>
    public class RangeValueSetterInt : IRangeValueSetter
    {
        #region .ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeValueSetterInt"/> class.
        /// </summary>
        /// <param name="valueSetter">The value setter.</param>
        public RangeValueSetterInt(Func<int, bool> valueSetter)
        {
            this.valueSetter = valueSetter;
        }
        #endregion

        #region Private Data
        private Func<int, bool> valueSetter;
        #endregion


        public void SetValue(double value)
        {
            var i = (int)Math.Round(value);
            this.valueSetter.Invoke(i);
        }
    }

    public class SmartRangeValueSetterInt : IRangeValueSetter
    {
        private ISetableSmartHandler<int> handler;
        public SmartRangeValueSetterInt(ISetableSmartHandler<int> handler)
        {
            this.handler = handler;
        }
        public void SetValue(double value)
        {
            var i = (int)Math.Round(value);
            handler.Value = i;
        }
    }
}
