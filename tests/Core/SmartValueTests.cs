using System;
using System.Collections.Generic;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Tests.Core
{
    public class SmartValueTests
    {
        class Listener : BaseListener
        {
            public Listener() { }

            public Listener(ISmartHandler<int> value, ISimpleUpdatable updatable, IShutdown child, Action onChange)
            {
                AddListen(value, v => onChange(), false);
                AddListen(updatable, onChange);
                AddChild(child);
            }
        }

        [Fact]
        public void SettableValueFiresOncePerChangeAndNotOnAnEqualValue()
        {
            var owner = new Listener();
            var seen = new List<int>();
            var plain = owner.CreateSmartHandler(1, v => seen.Add(v));
            var timed = owner.CreateTimedSmartHandler(1, v => seen.Add(10 * v));

            foreach (var handler in new ISetableSmartHandler<int>[] { plain, timed })
            {
                handler.Value = 2;
                handler.Value = 2;
                handler.Value = 3;
                handler.ClearValue();
                handler.ClearValue();
            }

            Assert.Equal(new[] { 2, 3, 1, 20, 30, 10 }, seen);
            Assert.Equal(1, plain.Value);
        }

        [Fact]
        public void RangeHolderFollowsTheRangeItIsPointedAtAndStopsOnClear()
        {
            var first = SmartRangeInt.CreateLinear(0, 10, 5, 1);
            var second = SmartRangeInt.CreateLinear(100, 200, 150, 10);
            var holder = new SmartRangeIntHolder(first);
            var fired = 0;
            holder.Value.Updated += () => fired++;

            first.Value.Value = 7;
            Assert.Equal(7, holder.Value.Value);
            holder.Value.Value = 8;
            Assert.Equal(8, first.Value.Value);
            Assert.Equal(2, fired);

            holder.SetFrom(second);
            Assert.Equal(new[] { 150, 100, 200 }, new[] { holder.Value.Value, holder.Min.Value, holder.Max.Value });
            Assert.Equal(3, fired);
            first.Value.Value = 1;
            holder.GoForward.Perform();
            Assert.Equal(160, second.Value.Value);
            Assert.Equal(4, fired);

            holder.Clear();
            Assert.Equal(new[] { 0, 0, 0 }, new[] { holder.Value.Value, holder.Min.Value, holder.Max.Value });
            Assert.Equal(5, fired);
            second.Value.Value = 170;
            holder.GoForward.Perform();
            holder.Value.Value = 120;
            Assert.Equal(170, second.Value.Value);
            Assert.Equal(5, fired);
            Assert.False(holder.GoForward.CanPerform.Value);
        }

        [Fact]
        public void LinearRangeClampsToItsBoundsAndStepsWithinThem()
        {
            var range = SmartRangeInt.CreateLinear(0, 10, 5, 3);

            range.Value.Value = 20;
            Assert.Equal(10, range.Value.Value);
            Assert.False(range.GoForward.CanPerform.Value);
            range.GoForward.Perform();
            Assert.Equal(10, range.Value.Value);

            range.GoBack.Perform();
            Assert.Equal(7, range.Value.Value);
            range.Value.Value = -5;
            Assert.Equal(0, range.Value.Value);
            Assert.False(range.GoBack.CanPerform.Value);

            for (var i = 0; i < 4; i++)
                range.GoForward.Perform();
            Assert.Equal(10, range.Value.Value);
        }

        [Fact]
        public void ListRangeStepsThroughItsValuesAndFromValuesBetweenThem()
        {
            var range = SmartRangeInt.CreateList(1, 2, 5, 10);
            Assert.Equal(1, range.Value.Value);
            Assert.False(range.GoBack.CanPerform.Value);

            range.GoForward.Perform();
            range.GoForward.Perform();
            Assert.Equal(5, range.Value.Value);

            range.Value.Value = 3;
            range.GoForward.Perform();
            Assert.Equal(5, range.Value.Value);
            range.Value.Value = 3;
            range.GoBack.Perform();
            Assert.Equal(2, range.Value.Value);

            range.Value.Value = 50;
            Assert.Equal(10, range.Value.Value);
            Assert.False(range.GoForward.CanPerform.Value);
            Assert.True(range.GoBack.CanPerform.Value);
        }

        [Fact]
        public void ToggleFlipsRunningTheActionForItsStateAndReports()
        {
            var calls = new List<string>();
            var toggle = new SmartToggle(() => calls.Add("on"), "Start", () => calls.Add("off"), "Stop");
            var reports = 0;
            toggle.Updated += () => reports++;

            toggle.Toggle.Perform();
            Assert.True(toggle.IsOn.Value);
            Assert.Equal("Stop", toggle.Text.Value);

            toggle.Toggle.Perform();
            Assert.False(toggle.IsOn.Value);
            Assert.Equal("Start", toggle.Text.Value);
            Assert.Equal(new[] { "on", "off" }, calls);
            Assert.Equal(2, reports);

            // Setting the state shows the other action without running one.
            toggle.SetIsOn(true);
            Assert.Equal("Stop", toggle.Text.Value);
            toggle.Toggle.Perform();
            Assert.Equal(new[] { "on", "off", "off" }, calls);
            Assert.False(toggle.IsOn.Value);
        }

        [Fact]
        public void ShuttingAListenerDownDetachesWhatItAddedAndShutsItsChildren()
        {
            var value = new SmartHandler<int>(0);
            var updatable = new BaseSimpleUpdatable();
            var childValue = new SmartHandler<int>(0);
            var calls = 0;
            var childCalls = 0;
            var child = new Listener(childValue, new BaseSimpleUpdatable(), new Listener(), () => childCalls++);
            var listener = new Listener(value, updatable, child, () => calls++);
            var created = listener.CreateSmartHandler(0, () => calls++);

            value.Value = 1;
            updatable.FireUpdated();
            created.Value = 1;
            childValue.Value = 1;
            Assert.Equal(3, calls);
            Assert.Equal(1, childCalls);

            listener.Shutdown();
            value.Value = 2;
            updatable.FireUpdated();
            created.Value = 2;
            childValue.Value = 2;
            Assert.Equal(3, calls);
            Assert.Equal(1, childCalls);
        }
    }
}
