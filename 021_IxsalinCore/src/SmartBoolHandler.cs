/*
 * Boolean smart handlers whose value is derived from other sources. One re-evaluates a function
 * whenever any given updatable fires. Another keeps the AND of two boolean handlers in an inner
 * handler and re-fires that handler's updates. A third evaluates a function over an array each
 * time the array notifies. The first and third pass their stored field, the new result and their
 * own Updated event to Tools.UpdateStruct.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartBoolHandler : BaseListener, ISmartHandler<bool>
    {
        bool value;
        Func<bool> valueFunction;

        public SmartBoolHandler(Func<bool> valueFunction, params ISimpleUpdatable[] updatables)
        {
            this.valueFunction = valueFunction;
            foreach(var u in updatables) { AddListen(u, AssertValue, false); }
            // Evaluates once up front, so Value is correct before any of the updatables has fired.
            AssertValue();
        }

        private void AssertValue()
        {
            Tools.UpdateStruct(ref value, valueFunction(), Updated);
        }

        public event SimpleHandler Updated;
        public bool Value
        {
            get { return value; }
        }
    }      
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartBoolHandlerAND : BaseSimpleUpdatable, ISmartHandler<bool>
    {
        ISmartHandler<bool> one;
        ISmartHandler<bool> two;
        SmartHandler<bool> value;

        public SmartBoolHandlerAND(ISmartHandler<bool> one, ISmartHandler<bool> two)
        {
            this.one = one;
            this.two = two;
            AddListen(one, AssertValue, false);
            AddListen(two, AssertValue, false);
            value = new SmartHandler<bool>();
            // The first result is computed before this object listens to its inner handler at the
            // next line, so construction does not raise this handler's Updated.
            AssertValue();
            AddListen(value, OnValueChanged, false);
        }

        private void AssertValue()
        {
            // && short-circuits, so two.Value is not read while one is false.
            value.Value = one.Value && two.Value;
        }

        private void OnValueChanged()
        {
            FireUpdated();
        }

        public bool Value
        {
            get { return value.Value; }
        }
    }
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartBoolArrayHandler<T> : BaseListener, ISmartHandler<bool>
    {
        bool value;
        IArray<T> handler;
        Func<IArray<T>, bool> valueFunction;

        public SmartBoolArrayHandler(IArray<T> handler, Func<IArray<T>, bool> valueFunction)
        {
            this.handler = handler;
            this.valueFunction = valueFunction;
            // Holds false until the array's listener first runs AssertValue.
            value = false;
            AddListen(handler, AssertValue, true);
        }

        private void AssertValue()
        {
            Tools.UpdateStruct(ref value, valueFunction(handler), Updated);
        }      

        public event SimpleHandler Updated;
        public bool Value
        {
            get { return value; }
        }
    }
}
