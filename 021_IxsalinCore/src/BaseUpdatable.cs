/*
 * A standalone IUpdatable that raises a standard EventHandler Updated with itself as sender. Its
 * struct helpers behave like those in BaseSimpleUpdatable, but it holds no listener items and has
 * no shutdown.
 */
using System;

namespace Ixsalin.Core
{
	public class BaseUpdatable : IUpdatable
	{
        protected bool CheckUpdateStruct<T>(ref bool changed, ref T current, T newValue) where T : struct, IConvertible
        {
            if (current.Equals(newValue))
                return false;
            current = newValue;
            changed = true;
            return true;
        }
        protected bool UpdateStruct<T>(ref T current, T newValue) where T : struct, IConvertible
        {
            if (current.Equals(newValue))
                return false;
            current = newValue;
            FireUpdated();
            return true;
        }


        public event EventHandler Updated;
        public void FireUpdated() { Tools.FireHandler(Updated, this); }
	}
}
