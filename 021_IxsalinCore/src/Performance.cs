/*
 * Times named sections of code and keeps statistics for each. Performance maps every value of an
 * enum registered through AddSections to a PerformanceSection, and all sections share one
 * stopwatch started when the Performance is built. Start and Stop add the difference between two
 * readings of that clock to the section's Stats, while StartNew and StopNew use a stopwatch
 * private to the section. Calls for unregistered values do nothing, and TimeAction and
 * TimeFunction then run their delegate untimed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Ixsalin.Core
{
    public class Performance : BaseSimpleUpdatable, IPerformance
    {
        private Stopwatch stopwatch;
        /// <summary>
        /// Keys are boxed enum values, so equal numbers from different enum types are different
        /// keys.
        /// </summary>
        private Dictionary<Enum, PerformanceSection> sections;

        private static Performance appPerformance = new Performance();
        public static IPerformance App { get { return appPerformance; } }

        public Performance()
        {
            stopwatch = Stopwatch.StartNew();
            sections = new Dictionary<Enum, PerformanceSection>();
        }

        /// <summary>
        /// A non-enum T returns early and keeps the current sections. An enum T replaces every
        /// existing section, and an enum with two members of the same value makes Add throw.
        /// </summary>
        public void AddSections<T>()
            where T : struct, IConvertible
        {
            Type t = typeof(T);
            if (!t.IsEnum) return;
            Array values = t.GetEnumValues();
            sections.Clear();
            foreach (Enum e in values)
                sections.Add(e, new PerformanceSection(e.ToString(), stopwatch));
        }

        public void Reset()
        {
            foreach (PerformanceSection section in sections.Values)
                section.Reset();
            // The base class's update notification is raised only after every section's stats have
            // been cleared.
            FireUpdated();
        }

        public void Start(Enum e)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Start();
        }

        public void StartNew(Enum e)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.StartNew();
        }

        public void Stop(Enum e)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Stop();
        }

        public void StopNew(Enum e)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.StopNew();
        }

        /// <summary>
        /// For an unregistered value, TryGetValue leaves section null, so the delegate runs without
        /// timing. If the delegate throws, Stop is skipped and no sample is added.
        /// </summary>
        public void TimeAction(Enum e, Action action)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Start();
            action();
            if (section != null) section.Stop();
        }

        public void TimeAction<P1>(Enum e, Action<P1> action, P1 p1)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Start();
            action(p1);
            if (section != null) section.Stop();
        }

        public void TimeAction<P1, P2>(Enum e, Action<P1, P2> action, P1 p1, P2 p2)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Start();
            action(p1, p2);
            if (section != null) section.Stop();
        }

        public void TimeAction<P1, P2, P3>(Enum e, Action<P1, P2, P3> action, P1 p1, P2 p2, P3 p3)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Start();
            action(p1, p2, p3);
            if (section != null) section.Stop();
        }

        /// <summary>
        /// Works like TimeAction but returns the delegate's result after the section has been
        /// stopped.
        /// </summary>
        public T TimeFunction<T>(Enum e, Func<T> func)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Start();
            T val = func();
            if (section != null) section.Stop();
            return val;
        }

        public T TimeFunction<T, P1>(Enum e, Func<P1, T> func, P1 p1)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Start();
            T val = func(p1);
            if (section != null) section.Stop();
            return val;
        }

        public T TimeFunction<T, P1, P2>(Enum e, Func<P1, P2, T> func, P1 p1, P2 p2)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Start();
            T val = func(p1, p2);
            if (section != null) section.Stop();
            return val;
        }

        public T TimeFunction<T, P1, P2, P3>(Enum e, Func<P1, P2, P3, T> func, P1 p1, P2 p2, P3 p3)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                section.Start();
            T val = func(p1, p2, p3);
            if (section != null) section.Stop();
            return val;
        }

        public void PrintAll()
        {
            foreach (PerformanceSection section in sections.Values)
                section.Print();
        }

        /// <summary>
        /// The file is deleted first, so opening it in append mode still gives a fresh file. Each
        /// line holds the section name, a tab and the string form of its Stats.
        /// </summary>
        public void SaveCurrent(String path)
        {
            Tools.DeleteFile(path);
            using (StreamWriter writer = new StreamWriter(path, true))
            {
                foreach (PerformanceSection section in sections.Values)
                    writer.WriteLine(String.Format("{0}\t{1}", section.Name, section.Stats));
            }
        }

        /// <summary>
        /// Returns null for values not registered through AddSections.
        /// </summary>
        public IPerformanceSection Find(Enum e)
        {
            PerformanceSection section;
            if (sections.TryGetValue(e, out section))
                return section;
            return null;
        }

        public IEnumerator<IPerformanceSection> GetEnumerator()
        {
            foreach (PerformanceSection section in sections.Values)
                yield return section;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (PerformanceSection section in sections.Values)
                yield return section;
        }
    }

    /// <summary>
    /// Holds one section's name, its Stats and the start reading of the current run. Start/Stop
    /// read the shared stopwatch and StartNew/StopNew the private one, but both pairs write
    /// startTime, so each start must be closed by its matching stop. LastRunTime is -1 until a run
    /// is recorded and again after Reset.
    /// </summary>
    public class PerformanceSection : IPerformanceSection
    {
        private String name;
        private Stats stats;

        private TimeSpan startTime;
        private Stopwatch stopwatch;
        private Double lastRunTime;

        private Stopwatch newStopwatch;

        public PerformanceSection(String name, Stopwatch stopwatch)
        {
            this.name = name;
            this.stopwatch = stopwatch;
            lastRunTime = -1;
            stats = new Stats();
        }

        public void Reset()
        {
            lastRunTime = -1;
            stats.Reset();
        }

        public void Start()
        {
            // While the shared stopwatch is stopped, Start and Stop do nothing.
            if (!stopwatch.IsRunning) return;
            startTime = stopwatch.Elapsed;
        }

        public void StartNew()
        {
            // The private stopwatch is created on the first StartNew and restarted on later ones,
            // so startTime here is close to zero.
            if (newStopwatch == null)
                newStopwatch = Stopwatch.StartNew();
            else
                newStopwatch.Restart();
            startTime = newStopwatch.Elapsed;
        }

        public void Stop()
        {
            if (!stopwatch.IsRunning) return;
            // A start at Elapsed 1.200 s and a stop at 1.350 s record 150 ms. Stop without an
            // earlier Start measures from the default startTime of zero.
            lastRunTime = (stopwatch.Elapsed - startTime).TotalMilliseconds;
            stats.AddData(lastRunTime);
        }

        public void StopNew()
        {
            if (newStopwatch == null) return;
            if (!newStopwatch.IsRunning) return;
            lastRunTime = (newStopwatch.Elapsed - startTime).TotalMilliseconds;
            // Stopping the private stopwatch makes a second StopNew without a new StartNew return
            // early instead of recording again.
            newStopwatch.Stop();
            stats.AddData(lastRunTime);
        }

        /// <summary>
        /// Caller-supplied times allow an outside clock and ignore whether any stopwatch runs;
        /// Stop(TimeSpan) adds to stats but leaves LastRunTime unchanged.
        /// </summary>
        public void Start(TimeSpan time)
        {
            startTime = time;
        }

        public void Stop(TimeSpan time)
        {
            stats.AddData((time - startTime).TotalMilliseconds);
        }

        public void Print()
        {
        }

        /// <summary>
        /// These wrappers use the shared clock, and an exception from the delegate skips Stop.
        /// </summary>
        public void TimeAction(Action action)
        {
            Start();
            action();
            Stop();
        }

        public void TimeAction<P1>(Action<P1> action, P1 p1)
        {
            Start();
            action(p1);
            Stop();
        }

        public void TimeAction<P1, P2>(Action<P1, P2> action, P1 p1, P2 p2)
        {
            Start();
            action(p1, p2);
            Stop();
        }

        public void TimeAction<P1, P2, P3>(Action<P1, P2, P3> action, P1 p1, P2 p2, P3 p3)
        {
            Start();
            action(p1, p2, p3);
            Stop();
        }

        public T TimeFunction<T>(Func<T> func)
        {
            Start();
            T val = func();
            Stop();
            return val;
        }

        public T TimeFunction<T, P1>(Func<P1, T> func, P1 p1)
        {
            Start();
            T val = func(p1);
            Stop();
            return val;
        }

        public T TimeFunction<T, P1, P2>(Func<P1, P2, T> func, P1 p1, P2 p2)
        {
            Start();
            T val = func(p1, p2);
            Stop();
            return val;
        }

        public T TimeFunction<T, P1, P2, P3>(Func<P1, P2, P3, T> func, P1 p1, P2 p2, P3 p3)
        {
            Start();
            T val = func(p1, p2, p3);
            Stop();
            return val;
        }

        public String Name { get { return name; } }
        public IStats Stats { get { return stats; } }
        public Double LastRunTime { get { return lastRunTime; } }
    }
}
