/*
 * Keeps only one copy of the tray app running and holds handlers that send first-chance, unhandled
 * domain and dispatcher exceptions to CrashReporter, each tagged with the name of its source.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows;
using System.Windows.Threading;
using Ixsalin.Core;

namespace ValsaRex
{
  public partial class App : Application
  {
    public App()
    {
      AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
      DispatcherUnhandledException += OnDispatcherUnhandledException;

      // Counts the processes named after the entry assembly's file name without its extension.
      // This process is included, so one other copy already running gives a count of 2.
      int processes = Process.GetProcessesByName(
        Path.GetFileNameWithoutExtension(
          Assembly.GetEntryAssembly().Location)).Count();

      if (processes > 1)
      {
        MessageBox.Show("There is already an instance of ValsaRex open in the system tray.");
        // The process is killed inside the App constructor, before WPF gets to open the main
        // window.
        Process.GetCurrentProcess().Kill();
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

      // When the domain reports an object that is not an Exception, a placeholder exception is
      // logged so that something is still written.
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
      CrashReporter.WriteException("OnDispatcherUnhandledException", e.Exception);
    }
  }
}
