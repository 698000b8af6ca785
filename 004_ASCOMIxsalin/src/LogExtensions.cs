/*
 * Extension methods on the ASCOM TraceLogger that send each entry to two places:
 * DebugReporter.WriteMessage and the TraceLogger method of the same name. Each call formats the
 * message with string.Format, once for each destination. A format string with braces but no
 * matching arguments throws FormatException before either write.
 */
using Ixsalin.Core;
using ASCOM.Utilities;

namespace ASCOM.Ixsalin
{
    internal static class LogExtensions
    {
        /// <summary>
        /// For example, LogMessage("Connect", "Gain {0}", 5) sends "Connect Gain 5" to
        /// DebugReporter and passes "Connect" and "Gain 5" separately to the logger.
        /// </summary>
        internal static void LogMessage(this TraceLogger log, string identifier, string format, params object[] args)
        {
            DebugReporter.WriteMessage(string.Format("{0} {1}", identifier, fmtString(format, args)));
            log.LogMessage(identifier, fmtString(format, args));
        }

        internal static void LogIssue(this TraceLogger log, string identifier, string format, params object[] args)
        {
            DebugReporter.WriteMessage(string.Format("{0} {1}", identifier, fmtString(format, args)));
            log.LogIssue(identifier, fmtString(format, args));
        }

        internal static void LogStart(this TraceLogger log, string identifier, string format, params object[] args)
        {
            DebugReporter.WriteMessage(string.Format("{0} {1}", identifier, fmtString(format, args)));
            log.LogStart(identifier, fmtString(format, args));
        }

        /// <summary>
        /// With no identifier, the debug text is exactly the formatted message.
        /// </summary>
        internal static void LogContinue(this TraceLogger log, string format, params object[] args)
        {
            DebugReporter.WriteMessage(string.Format(format, args));
            log.LogContinue(string.Format(format, args));
        }

        internal static void LogFinish(this TraceLogger log, string format, params object[] args)
        {
            DebugReporter.WriteMessage(string.Format(format, args));
            log.LogFinish(string.Format(format, args));
        }

        /// <summary>
        /// Used only by the three identifier-taking methods.
        /// </summary>
        private static string fmtString(string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
