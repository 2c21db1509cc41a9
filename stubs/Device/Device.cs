// The device stand-in: does Android's part for the app — a UI thread, the launcher activity, typed input — and
// prints the screen after each step (see README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Plugin.Connectivity;

namespace Talsalor.Device
{
    public sealed class Device : DeviceHost, IDisposable, IObserver<DiagnosticListener>
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread ui;
        readonly IDisposable subscription;
        readonly List<string> shownToasts = new List<string>();
        long lastWork = Environment.TickCount64;
        int busy;

        public Device()
        {
            ui = new Thread(Loop) { IsBackground = true, Name = "ui" };
            ui.Start();
            Current = this;
            subscription = DiagnosticListener.AllListeners.Subscribe(this);
        }

        /// <summary>The device's locale (DEVICE_LOCALE, default en-US).</summary>
        public static readonly CultureInfo Locale = new CultureInfo(Environment.GetEnvironmentVariable("DEVICE_LOCALE") ?? "en-US");

        /// <summary>The app's assembly: the one that embeds the Android manifest.</summary>
        public static Assembly App
        {
            get { return Assembly.Load("Talsalor.Droid"); }
        }

        void Loop()
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = Locale;
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref busy);
                try { action(); }
                catch (Exception e) { Console.Error.WriteLine("[crash] " + e); }
                finally { Interlocked.Decrement(ref busy); lastWork = Environment.TickCount64; }
            }
        }

        sealed class UiContext : SynchronizationContext
        {
            readonly Device device;
            public UiContext(Device device) { this.device = device; }
            public override void Post(SendOrPostCallback d, object state) { device.Post(() => d(state)); }
            /// <summary>
            /// Queues the callback and returns at once, just as Post does, whereas
            /// SynchronizationContext.Send is meant to block until the callback has run.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) { device.Post(() => d(state)); }

            // The app's async void handlers (sign-in, sign-up, …) count as work until they end.
            public override void OperationStarted() { Interlocked.Increment(ref device.requests); }
            public override void OperationCompleted() { Interlocked.Decrement(ref device.requests); device.lastWork = Environment.TickCount64; }
        }

        public override void Post(Action action)
        {
            lastWork = Environment.TickCount64;
            // A device that was switched off drops what is still posted to it.
            if (!queue.IsAddingCompleted)
                queue.Add(action);
        }

        public override void ShowToast(Toast toast)
        {
            base.ShowToast(toast);
            lock (shownToasts)
                shownToasts.Add(toast.Text);
        }

        /// <summary>Starts the manifest's launcher activity, as the home screen does.</summary>
        public string Boot()
        {
            var launcher = App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Post(() => StartActivity(Application.Context, new Intent(Application.Context, launcher)));
            return Settle();
        }

        /// <summary>
        /// Waits until the UI thread has had nothing to do for a while, no HTTP request, probe, download cache request
        /// or async handler of the app is under way and the screen stays the same, then returns it.
        /// </summary>
        public string Settle(int quietMs = 300, int maxMs = 10000)
        {
            var start = Environment.TickCount64;
            string last = null;
            while (Environment.TickCount64 - start < maxMs)
            {
                Thread.Sleep(50);
                if (queue.Count > 0 || busy > 0 || requests > 0 || Environment.TickCount64 - lastWork < quietMs)
                    continue;
                var now = OnUi(() => Screen(false));
                if (now == last)
                    break;
                last = now;
                lastWork = Environment.TickCount64;
            }
            return OnUi(() => Screen(true));
        }

        int requests;
        /// <summary>The requests counted: HttpClient's by their activity, probes and download cache requests by what they tell.</summary>
        readonly ConcurrentDictionary<object, bool> underWay = new ConcurrentDictionary<object, bool>(ReferenceEqualityComparer.Instance);

        /// <summary>Counts the app's HTTP requests, reachability probes and download cache requests under way.</summary>
        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener" || listener.Name == "Plugin.Connectivity" || listener.Name == "Cirrious.MvvmCross.Plugins.DownloadCache")
                listener.Subscribe(new Requests(this));
        }

        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<DiagnosticListener>.OnCompleted() { }

        sealed class Requests : IObserver<KeyValuePair<string, object>>
        {
            readonly Device device;
            public Requests(Device device) { this.device = device; }
            public void OnNext(KeyValuePair<string, object> e)
            {
                var request = e.Key.StartsWith("System.Net.Http.") ? System.Diagnostics.Activity.Current : e.Value;
                if (e.Key == "System.Net.Http.HttpRequestOut.Start" || e.Key == "Probe.Start" || e.Key == "Download.Start")
                {
                    if (device.underWay.TryAdd(request, true))
                        Interlocked.Increment(ref device.requests);
                }
                // A request begun before this device was switched on ends without its start counted here: it is not the device's.
                else if ((e.Key == "System.Net.Http.HttpRequestOut.Stop" || e.Key == "Probe.Stop" || e.Key == "Download.Stop") && device.underWay.TryRemove(request, out _))
                {
                    Interlocked.Decrement(ref device.requests);
                    device.lastWork = Environment.TickCount64;
                }
            }
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        T OnUi<T>(Func<T> func)
        {
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                throw error;
            return result;
        }

        /// <summary>Runs one typed command and returns the screen that follows.</summary>
        public string Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return Settle();
            string answer;
            try
            {
                answer = OnUi(() => Execute(parts));
            }
            catch (Exception e)
            {
                answer = "[error] " + e.Message + "\n";
            }
            return answer + Settle();
        }

        string Execute(string[] p)
        {
            string Arg(int i) { if (p.Length <= i) throw new ArgumentException("usage: " + p[0] + " needs more arguments"); return p[i]; }
            switch (p[0])
            {
                // The whole text is set in one assignment, so listeners see a single change
                // instead of one per key, as typing on a device would give.
                case "type":
                    Interact();
                    ((TextView)Find(Arg(1))).Text = p.Length > 2 ? p[2] : "";
                    break;
                case "tap":
                    Interact();
                    Find(Arg(1)).PerformClick();
                    break;
                case "select":
                    Interact();
                    // For a list, n is passed as both the position and the row id, whereas a list
                    // click on Android reports the adapter's item id, which can differ.
                    Select(Find(Arg(1)), int.Parse(Arg(2)));
                    break;
                case "dialog":
                    Interact();
                    var dialog = (AlertDialog)Dialogs.Last();
                    dialog.GetButton((int)(Arg(1) == "positive" ? DialogButtonType.Positive : DialogButtonType.Negative)).PerformClick();
                    break;
                case "back":
                    Interact();
                    Back();
                    break;
                case "network":
                    ((ConnectivityImplementation)CrossConnectivity.Current).SetConnected(Arg(1) == "on");
                    break;
                case "query":
                    return Query(Arg(1));
                case "open":
                    var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(Arg(1)));
                    intent.AddFlags(ActivityFlags.NewTask);
                    StartActivity(Application.Context, intent);
                    break;
                default:
                    throw new ArgumentException("unknown command " + p[0]);
            }
            return "";
        }

        void Interact()
        {
            TopActivity?.OnUserInteraction();
        }

        static void Select(View view, int n)
        {
            if (view is Android.Support.V4.View.ViewPager pager)
                pager.SetCurrentItem(n);
            else if (view is Spinner spinner)
                spinner.SetSelection(n);
            else if (view is AdapterView list)
                list.PerformItemClick(list.GetChildAt(n), n, n);
            else
                ((ViewGroup)view).GetChildAt(n).PerformClick();
        }

        string Query(string uri)
        {
            var text = new StringBuilder();
            using (var cursor = Application.Context.ContentResolver.Query(Android.Net.Uri.Parse(uri), null, null, null, null))
            {
                if (cursor == null)
                    return "[query] nothing\n";
                text.AppendLine("[query] " + string.Join(" | ", cursor.GetColumnNames()));
                for (var more = cursor.MoveToFirst(); more; more = cursor.MoveToNext())
                    text.AppendLine("  " + string.Join(" | ", Enumerable.Range(0, cursor.ColumnCount).Select(i => cursor.IsNull(i) ? "" : cursor.GetString(i))));
            }
            return text.ToString();
        }

        /// <summary>A view by its id name: in the open dialog first, then in the top activity.</summary>
        View Find(string name)
        {
            var roots = Roots().ToList();
            var view = roots.SelectMany(Walk).FirstOrDefault(v => v.Id != -1 && Name(v) == name);
            if (view == null)
                throw new ArgumentException("no view " + name + " on the screen");
            return view;
        }

        IEnumerable<View> Roots()
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
                yield return dialog.Window.DecorView;
            if (TopActivity != null)
                yield return TopActivity.Window.DecorView;
        }

        static IEnumerable<View> Walk(View view)
        {
            if (view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var child in Walk(group.GetChildAt(i)))
                        yield return child;
        }

        static string Name(View view)
        {
            try { return view.Resources.GetResourceEntryName(view.Id); }
            catch (Exception) { return view.Id.ToString(); }
        }

        /// <summary>The top activity, its fragments, an open dialog, toasts since the last screen, then each shown view with an id.</summary>
        public string Screen(bool takeToasts = true)
        {
            var text = new StringBuilder();
            var activity = TopActivity;
            text.AppendLine("[activity] " + (activity == null ? "none" : activity.GetType().Name));
            if (activity is Android.Support.V4.App.FragmentActivity fragments)
                foreach (var f in fragments.SupportFragmentManager.Fragments)
                    text.AppendLine("[fragment] " + f.GetType().Name);
            foreach (var d in Dialogs.OfType<AlertDialog>())
                text.AppendLine("[dialog] " + d.Title + " | " + d.Message);
            lock (shownToasts)
            {
                foreach (var t in shownToasts)
                    text.AppendLine("[toast] " + t);
                if (takeToasts)
                    shownToasts.Clear();
            }
            foreach (var root in Roots())
            {
                root.Layout(0, 0, 720, 1280);
                foreach (var view in Walk(root))
                    if (view.Id != -1 || view is TextView t && !string.IsNullOrEmpty(t.Text) || Detail(view) != null)
                        text.AppendLine("  " + (view.Id != -1 ? Name(view) : "-") + " (" + view.GetType().Name + ")" + State(view));
            }
            return text.ToString();
        }

        static string State(View view)
        {
            var s = "";
            if (view is CompoundButton check)
                s += check.Checked ? " [x]" : " [ ]";
            if (view is TextView tv && !string.IsNullOrEmpty(tv.Text))
                s += " \"" + tv.Text.Replace("\n", " ") + "\"";
            else if (view is TextView hint && !string.IsNullOrEmpty(hint.Hint))
                s += " hint \"" + hint.Hint + "\"";
            if (view is AdapterView list)
                s += " rows " + list.ChildCount + (view is Spinner spinner ? " selected " + spinner.SelectedItemPosition : "");
            if (view is Android.Support.V4.View.ViewPager pager)
                s += " page " + pager.CurrentItem;
            if (view is Android.Webkit.WebView web)
                s += " url " + web.Url;
            if (!view.Enabled)
                s += " disabled";
            var detail = Detail(view);
            if (detail != null)
                s += " {" + detail + "}";
            return s;
        }

        /// <summary>What a view that describes itself (a chart) says.</summary>
        static string Detail(View view)
        {
            var detail = view is TextView ? null : view.ToString();
            return detail == null || detail.StartsWith(view.GetType().FullName) ? null : detail;
        }

        public void Dispose()
        {
            queue.CompleteAdding();
            subscription.Dispose();
        }
    }
}
