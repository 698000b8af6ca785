/*
 * Runs delegates with zero, one or two arguments on a background task through
 * Task.Factory.StartNew, and reports failures to CrashReporter. Only the parameterless overload
 * also catches exceptions thrown inside the delegate. The other two overloads let such exceptions
 * fault the returned task. AsyncResult is a separate result holder whose error state can only be
 * switched on, through SetError.
 */
using System;
using System.Threading.Tasks;

namespace Ixsalin.Core
{
    public class AwaitHelper
    {
        public static Task<T> Perform<T>(Func<T> function)
        {
            Exception ex = null;

            try
            {
                var t = Task.Factory.StartNew(() =>
                {
                    // An exception from the delegate is logged and turned into default(T), so the
                    // task still completes normally; e.g. a failing Func<int> yields a result of
                    // 0.
                    try
                    {
                        return function();
                    }
                    catch(Exception e)
                    {
                        CrashReporter.WriteException("AwaitHelper", e);
                        return default(T);
                    }
                });

                if (ex != null)
                {
                    CrashReporter.WriteException("AwaitHelper", ex);
                }

                return t;
            }
            catch (Exception e)
            {
                CrashReporter.WriteException("AwaitHelper", e);
                return null;
            }
        }

        public static Task<T> Perform<T, U>(Func<U, T> function, U param)
        {
            try
            {
                // Only a failure inside StartNew itself reaches the catch below, which returns
                // null instead of a task; exceptions from function surface when the task is
                // awaited.
                return Task.Factory.StartNew(() =>
                {
                    return function(param);
                });
            }
            catch (Exception e)
            {
                CrashReporter.WriteException("AwaitHelper U", e);
                return null;
            }
        }

        public static Task<T> Perform<T, U, V>(Func<U, V, T> function, U u, V v)
        {
            try
            {
                return Task.Factory.StartNew(() =>
                {
                    return function(u, v);
                });
            }
            catch (Exception e)
            {
                CrashReporter.WriteException("AwaitHelper UV", e);
                return null;
            }
        }
    }

    public class AsyncResult<T> : IAsyncResult<T>
    {
        public void SetError(string error)
        {
            Error = error;
            HasError = true;
        }

        public T Result
        {
            get;
            set;
        }

        public bool HasError
        {
            get;
            private set;
        }

        public string Error
        {
            get;
            private set;
        }
    }
}
