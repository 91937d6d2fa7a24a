using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Diagnostics
{
    /// <summary>Provides a way to write to <see cref="Trace.WriteLine(string)"/>, including a stack trace.</summary>
    public class StackTrace
    {
        /// <summary>
        /// Parses a stack trace with the indicated <paramref name="frames"/>.
        /// </summary>
        /// <param name="frames">The stack frames, e.g. retrieved from <see cref="System.Diagnostics.StackTrace.GetFrames"/>.</param>
        /// <returns>An enumeration of all stack trace strings, ignoring those that are <c>MS</c> or <c>System</c> internals.</returns>
        public static IEnumerable<string> ParseStackFrames(IEnumerable<System.Diagnostics.StackFrame> frames)
        {
            // Frames without a method are dropped, and so are frames whose declaring type is under
            // MS. or System., so the output shows only application frames.
            return frames
                .Select(x => new { Method = x.GetMethod(), StackFrame = x })
                .Where(x => null != x.Method)
                .Where(x => null == x.Method.DeclaringType || (!x.Method.DeclaringType.FullName.StartsWith("MS.") && !x.Method.DeclaringType.FullName.StartsWith("System.")))
                .Select(x => "    at " + x.Method.DeclaringType?.ToString().AppendIfNotNullOrEmpty(".") + x.Method.Name + x.StackFrame.GetFileName().PrependIfNotNullOrEmpty(" in ").AppendIfNotNullOrEmpty("line: " + x.StackFrame.GetFileLineNumber()));
        }

        /// <summary>
        /// Captures the stack here; Skip(2) drops this method and the public WriteLine that called
        /// it, so the trace starts at the real caller.
        /// </summary>
        private static void writeLine(Func<string> lineGetter)
        {
            System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace();
            var frames = trace.GetFrames();
            // Passed as a delegate, so the stack text is built only when Trace has a listener.
            Trace.WriteLine(() => lineGetter() + Environment.NewLine + string.Join(Environment.NewLine, ParseStackFrames(frames.Skip(2))));
        }


        /// <summary>Writes the indicated message, Including a stack trace, to <see cref="Trace.WriteLine(string)"/>.</summary>
        /// <param name="lineGetter">The line to write, followed by the stack trace. This <see cref="Func{TResult}"/> is only executed when there is an event listener.</param>
        public static void WriteLine(Func<string> lineGetter)
        {
            writeLine(lineGetter);
        }


        /// <summary>Writes the indicated message, Including a stack trace, to <see cref="Trace.WriteLine(string)"/>, using <see cref="string.Format(string,object[])"/>.</summary>
        /// <param name="line">The line to write, followed by the stack trace. The forllowing line represents the stack trace.</param>
        /// <param name="params1">The <see cref="object"/> instances to format.</param>
        public static void WriteLine(string line, params object[] params1)
        {
            // Formats only when arguments exist, so a message with braces and no arguments is not
            // passed to string.Format.
            writeLine(() => params1.Any() ? string.Format(line, params1) : line);
        }

    }
}
