using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    /// <summary>
    /// A handler whose value of T is recomputed whenever any of the updatables fires
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    public class MultiTriggerSmartHandler<T> : BaseSimpleUpdatable, ISmartHandler<T>
    {
        public MultiTriggerSmartHandler(Func<T> valueFunction, params ISimpleUpdatable[] updatables)
        {
            foreach (var u in updatables)
            {
                AddListen(u, () =>
                {
                    Value = valueFunction();
                    FireUpdated();
                }, false);
            }
            Value = valueFunction();
        }
        public T Value
        {
            get;
            private set;
        }
    }
}
