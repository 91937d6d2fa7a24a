using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RalvaZo.Models
{
    /// <summary>
    /// Guarded calls: an exception is traced and handed to the handler instead of being thrown.
    /// </summary>
    public static class Ex
    {
        public static bool Try(Action action, Action<Exception> onExceptionHandler = null)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                Report(ex, onExceptionHandler);
                return false;
            }
        }

        public static T Try<T>(Func<T> func, T x = default, Action<Exception> onExceptionHandler = null)
        {
            try
            {
                return func();
            }
            catch (Exception ex)
            {
                Report(ex, onExceptionHandler);
                return x;
            }
        }

        /// <summary>
        /// The fallback is built only on failure; TDef keeps a null argument bound to the form above.
        /// </summary>
        public static T Try<T, TDef>(Func<T> func, Func<TDef> defGetter, Action<Exception> onExceptionHandler = null) where TDef : T
        {
            try
            {
                return func();
            }
            catch (Exception ex)
            {
                Report(ex, onExceptionHandler);
                return defGetter();
            }
        }

        public static Task TryTask(Action action, Action<Exception> onExceptionHandler = null)
        {
            return Task.Run(() => Try(action, onExceptionHandler));
        }

        private static void Report(Exception ex, Action<Exception> onExceptionHandler)
        {
            Diagnostics.Trace.WriteLine(ex);
            onExceptionHandler?.Invoke(ex);
        }

        /// <summary>
        /// Messages of the exception and its inner exceptions, one a line; with details the full text
        /// including stack traces.
        /// </summary>
        public static string GetMessage(this Exception ex, bool needDetails = false)
        {
            if (null == ex) return string.Empty;
            if (needDetails) return ex.ToString();
            var msgs = new List<string>();
            for (var e = ex; null != e; e = e.InnerException)
            {
                if (!string.IsNullOrEmpty(e.Message) && !msgs.Contains(e.Message)) msgs.Add(e.Message);
            }
            return string.Join(Environment.NewLine, msgs);
        }

        /// <summary>
        /// For failures of the tracing itself: goes to System.Diagnostics, never back to Trace.
        /// </summary>
        public static void ReportException(Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(GetMessage(ex, true));
        }
    }
}
