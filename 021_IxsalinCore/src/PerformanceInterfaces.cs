using System;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    /// <summary>
    /// Timings kept per section, each section named by an enum value.
    /// Sections not added with AddSections are ignored; actions and functions still run.
    /// </summary>
    public interface IPerformance : ISimpleUpdatable, IEnumerable<IPerformanceSection>
    {
        /// <summary>
        /// Replaces the sections with one for each value of the enum T.
        /// </summary>
        void AddSections<T>() where T : struct, IConvertible;

        /// <summary>
        /// Clears the timings of every section.
        /// </summary>
        void Reset();

        void Start(Enum e);
        void StartNew(Enum e);
        void Stop(Enum e);
        void StopNew(Enum e);

        void TimeAction(Enum e, Action action);
        void TimeAction<P1>(Enum e, Action<P1> action, P1 p1);
        void TimeAction<P1, P2>(Enum e, Action<P1, P2> action, P1 p1, P2 p2);
        void TimeAction<P1, P2, P3>(Enum e, Action<P1, P2, P3> action, P1 p1, P2 p2, P3 p3);

        T TimeFunction<T>(Enum e, Func<T> func);
        T TimeFunction<T, P1>(Enum e, Func<P1, T> func, P1 p1);
        T TimeFunction<T, P1, P2>(Enum e, Func<P1, P2, T> func, P1 p1, P2 p2);
        T TimeFunction<T, P1, P2, P3>(Enum e, Func<P1, P2, P3, T> func, P1 p1, P2 p2, P3 p3);

        /// <summary>
        /// Writes one line per section (name, then its stats) to the file at path.
        /// </summary>
        void SaveCurrent(String path);

        /// <summary>
        /// The section for e, or null.
        /// </summary>
        IPerformanceSection Find(Enum e);

        /// <summary>
        /// Tells listeners the timings have changed.
        /// </summary>
        void FireUpdated();
    }

    /// <summary>
    /// The timings of one section, in milliseconds.
    /// </summary>
    public interface IPerformanceSection
    {
        String Name { get; }
        IStats Stats { get; }

        /// <summary>
        /// The last time taken, or -1 when none has been taken since the last reset.
        /// </summary>
        Double LastRunTime { get; }
    }
}
