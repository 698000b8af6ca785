/*
 * Creates the shared timing helper and application object before any window is built, and exposes
 * both through static properties that window constructors read. The timing helper is handed to the
 * application object before it is started. Startup only continues to the base class after both
 * exist. Every failure seen at startup, exit, or by the global handlers is written to the crash
 * reporter. On exit, the application object is shut down before the base exit runs.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows.Threading;
using Ixsalin.Core;
using Ixsalin.WPF;
using Infinity.Model;

namespace Infinity
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// If startup throws, either static may stay null, and anything reading InfinityApplication
        /// or TimingHelper afterwards then gets null.
        /// </summary>
        private static InfinityApp infinityApp;
        private static ITimingHelperManager timing;

        /// <summary>
        /// Gets the Infinity application object.
        /// </summary>
        /// <value>The Infinity application.</value>
        public static IInfinityApp InfinityApplication
        {
            get { return infinityApp; }
        }

        /// <summary>
        /// Gets the timing helper.
        /// </summary>
        /// <value>The timing helper.</value>
        public static ITimingHelper TimingHelper
        {
            get { return App.timing; }
        }

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            // The handlers are attached first so that failures during the rest of startup are
            // logged as well.
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.OnDispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.OnCurrentDomainUnhandledException);

            try
            {
                timing = TimingHelperFactoryWPF.CreateWPF(1);
                infinityApp = new InfinityApp(timing);
                timing.Start();

                base.OnStartup(e);
            }
            catch (Exception ex)
            {
                CrashReporter.WriteException("App", ex);

                // This only acts on a window that already exists; it is taken out of its
                // maximized, always-on-top state.
                if (this.MainWindow != null)
                {
                    this.MainWindow.WindowState = System.Windows.WindowState.Normal;
                    this.MainWindow.Topmost = false;
                }

                throw;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void OnCurrentDomainFirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            CrashReporter.WriteException("OnCurrentDomainFirstChanceException", e.Exception);
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            // ExceptionObject is typed object and can hold something that is not an Exception, so
            // a placeholder exception is logged in that case.
            if (ex == null)
            {
                CrashReporter.WriteException("OnCurrentDomainUnhandledException", new Exception("Where is the exception??"));
                return;
            }

            CrashReporter.WriteException("OnCurrentDomainUnhandledException", ex);

        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // e.Handled is left false, so WPF still treats the exception as unhandled after it has
            // been logged.
            CrashReporter.WriteException("OnDispatcherUnhandledException", e.Exception);
        }

        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            try
            {
                // If Shutdown throws, base.OnExit is skipped and the error is only logged.
                infinityApp.Shutdown();
                base.OnExit(e);
            }
            catch (Exception ex)
            {
                CrashReporter.WriteException("AppUnhandled", ex);
            }
        }
    }
}
