using RalvaZo.Models.Data;
using System;

namespace RalvaZo.Models.Diagnostics
{
    /// <summary>
    /// Provides static access to tracing.
    /// </summary>
    public class Trace
    {
        /// <summary>
        /// Occurs when tracing. May throw an <see cref="Exception"/>.
        /// </summary>
        public static event Action<object> LineWriting;

        /// <summary>
        /// Removes listeners added through <see cref="LineWriting"/>.
        /// </summary>
        public static void Clear()
        {
            // Drops every subscriber at once.
            LineWriting = null;
        }

        /// <summary>
        /// Outputs a message.
        /// </summary>
        /// <param name="line">The message or a delegate that evaluates to it.</param>
        public static void WriteLine(object line)
        {
            // Without listeners nothing is evaluated, including delegate messages.
            if (null == LineWriting) return;
            try
            {
                // Handlers receive the raw object and may call ParseLine to turn it into text.
                LineWriting(line);
            }
            catch (Exception ex)
            {
                // A throwing listener is reported, not passed on, so tracing never breaks the
                // caller.
                Ex.ReportException(ex);
            }
        }

        /// <summary>
        /// Outputs a message, using delegates to evaluate string parameters if an event handler for <see cref="LineWriting"/> is registered.
        /// </summary>
        /// <param name="lineGetter">A delegate to retrieve the message.</param>
        public static void WriteLine(Func<string> lineGetter)
        {
            // Cast to object so the delegate is passed on without being evaluated.
            WriteLine((object)lineGetter);
        }

        /// <summary>
        /// Outputs a message, using delegates to evaluate string parameters if an event handler for <see cref="LineWriting"/> is registered.
        /// </summary>
        /// <param name="line">The message.</param>
        /// <param name="params1">The objects to format using <see cref="string.Format(string,object[])"/> if there is a subsribers to <see cref="LineWriting"/>.</param>
        public static void WriteLine(string line, params object[] params1)
        {
            // Formatting is deferred into the delegate and happens only when a listener exists.
            WriteLine(() => params1.Length > 0 ? string.Format(line, params1) : line);
        }

        /// <summary>
        /// Interprets a line.
        /// </summary>
        /// <param name="line">A message or exception to convert, possibly a <see cref="Func{TResult}"/>.</param>
        /// <returns><c>null</c>, if the input is not valid or unconvertible.</returns>
        public static string ParseLine(object line)
        {
            if (line is string s) return s;

            if (line is Exception ex) return Ex.GetMessage(ex, true);

            // The delegate is run here, so evaluation happens in the listener's call.
            if (line is Func<string> lineupdater) return lineupdater();

            return line?.ToString();
        }

    }
}
