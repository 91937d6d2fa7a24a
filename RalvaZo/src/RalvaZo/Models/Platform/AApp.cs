/*
 * Base class for the single running application object. The constructor registers the object as
 * Current, records the constructing thread as the main thread, seeds the culture settings and
 * hooks process-wide exception events. Derived classes supply the name, context, message box,
 * database usage object and the way to post work to the main thread. Static helpers move actions
 * between a background task and the main thread through Current and route their exceptions to
 * MsgBox. Changes to the shared language or region values rebuild CurrentCulture and
 * CurrentUICulture, and disposal releases the database usage object and the shared values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Status;

namespace RalvaZo.Models.Platform
{
    public abstract class AApp : ADisposable
    {
        public const string cNordaza = "Nordaza";

        /// <summary>
        /// Compared with the current thread's id in IsMainThread; it is fixed to whichever thread
        /// ran the constructor.
        /// </summary>
        private readonly int MainThreadManagedThreadId;
        public readonly SimpleDict<Type> Services = new SimpleDict<Type>(true);

        /// <summary>
        /// Starts as null, so culture updates fall back to the language "de" until a value is set.
        /// </summary>
        public readonly SharedEventValue<string> ISOLanguageName2 = new SharedEventValue<string>(null);
        public readonly SharedEventValue<string> ISORegionName2;

        protected abstract string Name { get; }
        public abstract object Context { get; }
        public abstract MsgResult MsgBox(string msg, MsgLevel level = MsgLevel.Error, MsgButton? btn = null, string caption = "");
        public abstract NordazaDbUsage Du { get; }
        public abstract void LoginDb();

        protected abstract void InternalInvokeOnMainThread(Action action);

        public static AApp Current { get; private set; }

        /// <summary>
        /// Resets the singleton so that a new instance can be constructed; instances created
        /// earlier then report IsInvalid.
        /// </summary>
        public static void Clear()
        {
            Current = null;
            Trace.Clear();
        }

        public static bool BackButtonBlock { get; set; }

        /// <summary>
        /// True once Clear or a newer instance has replaced this object as Current.
        /// </summary>
        public bool IsInvalid { get { return (!ReferenceEquals(this, Current)); } }

        /// <summary>
        /// Null when no instance exists; an empty Name yields cNordaza.
        /// </summary>
        public static string AppName { get { return Current?.Name.UseIfNullOrEmpty(cNordaza); } }

        public TContext GetContext<TContext>() { return (TContext)Context; }

        public Requester QuitRequester { get; } = new Requester();

        /// <summary>
        /// Cleared by a forced Quit and read through ShowExitMessage.
        /// </summary>
        private bool WithMesageExit = true;

        public bool IsMainThread { get { return (MainThreadManagedThreadId == Thread.CurrentThread.ManagedThreadId); } }

        public bool QuestionBox2(string msg, MsgLevel level = MsgLevel.Question, string caption = "")
        {
            return (MsgResult.Yes == MsgBox(msg, level, MsgButton.YesNo, caption));
        }

        public bool? QuestionBox3(string msg, MsgLevel level = MsgLevel.Question, string caption = "")
        {
            // Any result other than Yes or No, Cancel included, maps to null.
            switch (MsgBox(msg, level, MsgButton.YesNoCancel, caption))
            {
                case MsgResult.Yes: return true;
                case MsgResult.No: return false;
                case MsgResult.Cancel: return null;
                default: return null;
            }
        }

        public void MsgBox(Exception ex, bool needDetails)
        {
            // A null exception shows no box; only the current stack trace is written.
            if (null == ex)
            {
                StackTrace.WriteLine("Empty exception StackTrace" + Environment.NewLine + Environment.StackTrace);
                return;
            }

            var msg = Ex.GetMessage(ex, needDetails);
            // An empty message is still shown, after the stack trace has been logged.
            if (String.IsNullOrEmpty(msg.Trim())) { StackTrace.WriteLine("Empty exception message StackTrace" + Environment.NewLine + Environment.StackTrace); }

            MsgBox(msg);
        }

        public void MsgBox(Exception ex) { MsgBox(ex, false); }

        public AApp()
        {
            // Only one instance may exist at a time; Clear must run before another one is
            // constructed.
            if (null != Current)
            {
                throw new InvalidOperationException("AApp has already a instance(" + Current.GetType().FullName + ")!");
            }

            MainThreadManagedThreadId = Thread.CurrentThread.ManagedThreadId;

            // Set before the handlers below are attached, so anything they trigger already sees
            // this instance as Current.
            Current = this;

            // The region is read from the current culture, with DE passed to Ex.Try as the
            // fallback value.
            ISORegionName2 = new SharedEventValue<string>(Ex.Try(GetCurrentISORegionName2, "DE"));
            ISORegionName2.Changed += TryUpdateCultureInfo;
            ISOLanguageName2.Changed += TryUpdateCultureInfo;

            AppDomain.CurrentDomain.UnhandledException += OnMainDomainUnhandledException;
            TaskScheduler.UnobservedTaskException += OnTaskSchedulerUnobservedTaskException;
        }

        /// <summary>
        /// Wraps the unhandled object as an inner exception and shows it with details.
        /// </summary>
        protected virtual void OnMainDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MsgBox(new Exception("UnhandledException in MainDomain", (e?.ExceptionObject as Exception)), true);
        }

        private void OnTaskSchedulerUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
        }

        public virtual string MachineName { get { return Environment.MachineName; } }

        public bool ShowExitMessage() { return WithMesageExit; }

        protected virtual void InternalQuit(int code) { Environment.Exit(code); }

        /// <summary>
        /// Forced only suppresses the exit message; when QuitRequester.TrySendRequest returns
        /// false, the process keeps running.
        /// </summary>
        public void Quit(int code = 0, bool Forced = false)
        {
            if (Forced) { WithMesageExit = false; }
            if (!QuitRequester.TrySendRequest()) { return; }

            InternalQuit(code);
        }

        /// <summary>
        /// Subscribes the handler to Du's connection and authentication changes; RemDuHandler must
        /// get the same instance to unsubscribe it.
        /// </summary>
        public void AddDuHandler(IDuHandler duHandler)
        {
            Du.IsDbConnected.Changed += duHandler.OnDbConnectionChanged;
            Du.IsAuthenticated.Changed += duHandler.OnDbAuthenticationChanged;
        }

        public void RemDuHandler(IDuHandler duHandler = null)
        {
            Du.IsDbConnected.Changed -= duHandler.OnDbConnectionChanged;
            Du.IsAuthenticated.Changed -= duHandler.OnDbAuthenticationChanged;
        }

        private string GetCurrentISOLanguageName2() { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; }
        private string GetCurrentISORegionName2() { return (new RegionInfo(CultureInfo.CurrentCulture.LCID)).TwoLetterISORegionName; }

        /// <summary>
        /// Builds a language-region name. For example, language "fr" with no region set and a
        /// current region of "CH" gives "fr-CH". If that culture cannot be created, it searches
        /// every culture with the language and ranks them by region: the chosen region first, then
        /// DE, then the rest. The first one in that order is applied.
        /// </summary>
        private void TryUpdateCultureInfo()
        {
            Ex.Try(() =>
            {
                var culture = ISOLanguageName2.Value.UseIfNullOrEmpty("de") + "-" + ISORegionName2.Value.UseIfNullOrEmpty(Ex.Try(GetCurrentISORegionName2, "DE"));
                try
                {
                    CultureInfo.CurrentCulture = new CultureInfo(culture, false);
                    CultureInfo.CurrentUICulture = new CultureInfo(culture, false);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                    // First throws when no culture has the language, and that exception is left to
                    // the outer Ex.Try.
                    var culture2 = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(x => Equals(x.TwoLetterISOLanguageName, ISOLanguageName2.Value)).OrderBy(x => Equals(new RegionInfo(x.LCID).TwoLetterISORegionName, ISORegionName2.Value) ? 1 : Equals(new RegionInfo(x.LCID).TwoLetterISORegionName, "DE") ? 2 : 9).First();

                    CultureInfo.CurrentCulture = new CultureInfo(culture2.Name, false);
                    CultureInfo.CurrentUICulture = new CultureInfo(culture2.Name, false);
                }
            });
        }

        /// <summary>
        /// Returns true only when the action ran synchronously here. From another thread the action
        /// is posted and false is returned, as it is when the object is disposed or no longer
        /// Current.
        /// </summary>
        private bool InvokeOnMainThread(Action action)
        {
            if (IsDisposed || IsInvalid) { return false; }

            if (IsMainThread)
            {
                action();
                return true;
            }

            InternalInvokeOnMainThread(action);
            return false;
        }

        /// <summary>
        /// The result tells whether the caller was on the main thread, not whether the action has
        /// finished. From the main thread the action starts on the thread pool; from any other
        /// thread it runs inline.
        /// </summary>
        public bool InvokeOnSubThread(Action action)
        {
            if (IsDisposed || IsInvalid) { return false; }

            if (IsMainThread)
            {
                Task.Run(action);
                return true;
            }

            action();
            return false;
        }

        public static bool TryInvokeOnSubThread(Action action)
        {
            var currentApp = Current;
            if (null == currentApp || currentApp.IsInvalid) { return false; }

            // The inner Ex.Try sends the action's exceptions to MsgBox; the outer one uses false
            // as its fallback result.
            return Ex.Try(() => currentApp.InvokeOnSubThread(() => Ex.Try(action, currentApp.MsgBox)), false, currentApp.MsgBox);
        }

        public static bool TryInvokeOnMainThread(Action action)
        {
            var currentApp = Current;
            if (null == currentApp || currentApp.IsInvalid) { return false; }

            return Ex.Try(() => currentApp.InvokeOnMainThread(() => Ex.Try(action, currentApp.MsgBox)), false, currentApp.MsgBox);
        }

        /// <summary>
        /// Runs actionOnSubThread off the main thread, then hands its result to actionOnMainThread
        /// on the main thread. The return value tells whether the caller was on the main thread.
        /// </summary>
        public static bool TryInvokeOnSubMainThread<TArg>(Func<TArg> actionOnSubThread, Action<TArg> actionOnMainThread)
        {
            var currentApp = Current;
            if (null == currentApp || currentApp.IsInvalid) { return false; }

            return Ex.Try(() =>
            {
                currentApp.InvokeOnSubThread(() => Ex.Try(() =>
                {
                    var arg = actionOnSubThread();
                    currentApp.InvokeOnMainThread(() => Ex.Try(() =>
                        actionOnMainThread.Invoke(arg)
                    ));
                }, currentApp.MsgBox));

                return currentApp.IsMainThread;
            }, false, currentApp.MsgBox);
        }

        /// <summary>
        /// From the main thread the delay runs on a background task. From any other thread the
        /// sleep blocks the caller, since InvokeOnSubThread runs inline there.
        /// </summary>
        public static bool TryInvokeOnMainThread(int delayMs, Action action)
        {
            return TryInvokeOnSubMainThread(
                actionOnSubThread: () =>
                {
                    Thread.Sleep(delayMs);
                    return true;
                },
                actionOnMainThread: (noException) => action()
            );
        }

        /// <summary>
        /// Current is not reset here, so Clear is still needed before another instance is
        /// constructed.
        /// </summary>
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            Du.Dispose();
            ISORegionName2.Dispose();
            ISOLanguageName2.Dispose();
            Services.Dispose();
        }


        public void SetMessage(string msg) { _message = msg; }

        public string GetMessage() { return _message; }

        string _message = "";
    }
}
