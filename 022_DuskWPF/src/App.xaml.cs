/*
 * Hooks dispatcher and process-wide error handlers at startup so that unhandled exceptions are
 * written to the crash log through CrashReporter, and restores the main window if startup itself
 * throws.
 */
using System.Windows;
using System.Runtime.ExceptionServices;
using System;
using System.Security;
using Ixsalin.Core;
using Dusk.Core;
using System.Windows.Threading;

namespace Dusk.WPF {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App {
        protected override void OnStartup(StartupEventArgs e) {
            // Add global exception handlers 
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
            
            try {
                base.OnStartup(e);   
            } catch(Exception ex) {
                // A startup failure is logged and swallowed; a main window that already exists is
                // returned to normal size and taken off top-most so it does not stay covering
                // other windows.
                CrashReporter.WriteException("App", ex);
                if(MainWindow != null) {
                    MainWindow.WindowState = WindowState.Normal;
                    MainWindow.Topmost = false;
                }
            }
        }

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        private void OnCurrentDomainFirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e){
            CrashReporter.WriteException("OnCurrentDomainFirstChanceException", e.Exception);
        }

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e){
            // ExceptionObject is typed as object and need not be an Exception; in that case a new
            // Exception is logged instead, so the event still leaves an entry.
            Exception ex = e.ExceptionObject as Exception;
            if (ex == null) {
                CrashReporter.WriteException("OnCurrentDomainUnhandledException", new Exception("Where is the exception??"));
                return;
            }
            CrashReporter.WriteException("OnCurrentDomainUnhandledException", ex);
        }

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e){
            // e.Handled is left false, so after logging, WPF still treats the exception as
            // unhandled.
            CrashReporter.WriteException("OnDispatcherUnhandledException", e.Exception);
        }
    }
}
