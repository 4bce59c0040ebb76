// Stand-in for the Xamarin.Forms Android platform (renderer): the Forms services, one UI thread with its
// SynchronizationContext, timers, page appearing, and the wait for an idle UI.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsTextPlatform
{
    public static partial class TextPlatform
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly List<UiTimer> timers = new List<UiTimer>();
        static readonly StringBuilder messages = new StringBuilder();
        static readonly object subscriber = new object();
        static Thread uiThread;
        static int pending, generation;
        static UiContext context;
        static long lastActivity;
        static List<Page> shown = new List<Page>();

        // Idle: nothing queued for SettleMs, no timer due within TimerHorizonMs, and no async void handler
        // still running (unless an alert waits for an answer or nothing happened for BusyQuietMs).
        public static int SettleMs = 300, BusyQuietMs = 3000, TimerHorizonMs = 2500, TimeoutMs = 30000;
        public static Application App { get; private set; }
        public static bool IsUiThread => Thread.CurrentThread == uiThread;

        public static void Init()
        {
            if (uiThread != null) return;
            context = new UiContext();
            uiThread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            uiThread.Start();
            Device.PlatformServices = new Services();
            Device.Info = new Info();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertyStore>();
            // Xamarin.Forms.Xaml registers the XAML resource loader that DependencyService finds by scanning the loaded assemblies.
            Assembly.Load("Xamarin.Forms.Xaml");
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) => { lock (dialogs) dialogs.Add(a); });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) => { lock (dialogs) dialogs.Add(a); });
        }

        // Creates the app on the UI thread (its constructor sets MainPage), optionally runs OnStart, shows the main page.
        // A later Start replaces the app: what the previous one left open (dialogs, popups, timers, awaits) is dropped.
        public static Application Start(Func<Application> createApp, bool sendStart = true)
        {
            Init();
            InvokeOnUi(() =>
            {
                generation++;
                SynchronizationContext.SetSynchronizationContext(context = new UiContext());
                lock (timers) timers.Clear();
                lock (dialogs) dialogs.Clear();
                PopupNavigation.Instance.PopAllAsync(false);
                shown.Clear();
                App = createApp();
                if (sendStart) App.SendStart();
            });
            return App;
        }

        public static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        public static T Invoke<T>(Func<T> func)
        {
            if (IsUiThread) return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } });
            return done.Task.GetAwaiter().GetResult();
        }

        // Runs the action on the UI thread, then waits until the UI is idle.
        public static void InvokeOnUi(Action action)
        {
            Invoke(() => { action(); return 0; });
            WaitIdle();
        }

        public static bool WaitIdle(int timeoutMs = -1)
        {
            if (IsUiThread) throw new InvalidOperationException("WaitIdle called on the UI thread.");
            var end = clock.ElapsedMilliseconds + (timeoutMs < 0 ? TimeoutMs : timeoutMs);
            while (clock.ElapsedMilliseconds < end)
            {
                Thread.Sleep(20);
                var now = clock.ElapsedMilliseconds;
                var quiet = now - Interlocked.Read(ref lastActivity);
                bool timerSoon;
                lock (timers) timerSoon = timers.Any(t => t.Due - now <= TimerHorizonMs);
                if (Volatile.Read(ref pending) == 0 && !timerSoon && quiet >= SettleMs
                    && (Volatile.Read(ref context.Ops) <= 0 || quiet >= BusyQuietMs || TopDialog() != null))
                    return true;
            }
            return false;
        }

        public static void Log(string text)
        {
            lock (messages) messages.AppendLine(text);
        }

        static string TakeMessages()
        {
            lock (messages) { var s = messages.ToString(); messages.Clear(); return s; }
        }

        static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine("UI thread error: " + e);
            Log("! error: " + e.GetType().Name + ": " + e.Message);
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref lastActivity, clock.ElapsedMilliseconds);
                try { action(); SyncPages(); } catch (Exception e) { Report(e); }
                Interlocked.Exchange(ref lastActivity, clock.ElapsedMilliseconds);
                Interlocked.Decrement(ref pending);
            }
        }

        // What the renderer does when pages come and go: Appearing/Disappearing, and the page counts as shown.
        static void SyncPages()
        {
            var chain = new List<Page>();
            for (var p = TopPage(); p != null; p = InnerPage(p)) chain.Add(p);
            for (int i = shown.Count - 1; i >= 0; i--)
                if (!chain.Contains(shown[i])) ((IPageController)shown[i]).SendDisappearing();
            foreach (var p in chain)
            {
                p.IsPlatformEnabled = true;
                ((IPageController)p).SendAppearing();
            }
            shown = chain;
            foreach (var p in PopupNavigation.Instance.PopupStack) p.IsPlatformEnabled = true;
        }

        static Page TopPage()
        {
            var main = Application.Current?.MainPage;
            return main?.Navigation.ModalStack.LastOrDefault() ?? main;
        }

        static Page InnerPage(Page p) => p switch
        {
            FlyoutPage f => f.IsPresented ? f.Flyout : f.Detail,
            IPageContainer<Page> c => c.CurrentPage,
            _ => null
        };

        sealed class UiContext : SynchronizationContext
        {
            public int Ops;
            public override void Post(SendOrPostCallback d, object state) => TextPlatform.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });
            public override void OperationStarted() => Interlocked.Increment(ref Ops);
            public override void OperationCompleted() => Interlocked.Decrement(ref Ops);
            public override SynchronizationContext CreateCopy() => this;
        }

        sealed class UiTimer
        {
            public long Due;
            readonly int timerGeneration = generation;
            readonly TimeSpan interval;
            readonly Func<bool> callback;
            Timer timer;

            public UiTimer(TimeSpan interval, Func<bool> callback)
            {
                this.interval = interval;
                this.callback = callback;
                Schedule();
            }

            void Schedule()
            {
                Due = clock.ElapsedMilliseconds + (long)interval.TotalMilliseconds;
                lock (timers) timers.Add(this);
                timer = new Timer(_ => Post(Fire), null, interval, Timeout.InfiniteTimeSpan);
            }

            void Fire()
            {
                lock (timers) timers.Remove(this);
                if (timerGeneration == generation && callback()) Schedule();
            }
        }

        sealed class UiTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() => timer = new Timer(_ => Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        sealed class Info : DeviceInfo
        {
            /// <summary>
            /// The screen is fixed at a 1080 by 1920 phone at scale 3 whatever the host, whereas
            /// the Android platform reports the real display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// Gives an empty dictionary, so the Device.Styles entries the Android platform
            /// supplies are absent here.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        // Application.Properties, kept for the life of the process.
        sealed class PropertyStore : IDeserializer
        {
            /// <summary>
            /// Application.Properties live only in this static field for the life of the process;
            /// the Android platform writes them to a file, so they survive a restart there.
            /// </summary>
            static Dictionary<string, object> saved = new Dictionary<string, object>();
            public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(saved));
            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                saved = new Dictionary<string, object>(properties);
                return Task.CompletedTask;
            }
        }

        sealed class Services : IPlatformServices
        {
            public bool IsInvokeRequired => !IsUiThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light here, while the Android platform reports the system's current theme.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => Post(action);
            public Ticker CreateTicker() => new UiTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) =>
                string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
                NamedSize.Body => 16, NamedSize.Caption => 12, NamedSize.Title => 24, NamedSize.Subtitle => 16, _ => 14
            };
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// Gives a null stream instead of downloading the URI as the Android platform does.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);
            /// <summary>
            /// Throws here, where the Android platform gives the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            /// <summary>
            /// Only logs the address, where Android would open it through an activity that views
            /// the URI.
            /// </summary>
            public void OpenUriAction(Uri uri) => Log("(open " + uri + ")");
            public void StartTimer(TimeSpan interval, Func<bool> callback) => new UiTimer(interval, callback);
            public void QuitApplication() => Log("(app quit)");
            /// <summary>
            /// Every view measures at most 100 by 20 units (smaller only if the constraints are
            /// smaller), rather than by the content of a native control as on Android.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(Math.Min(100, widthConstraint), Math.Min(20, heightConstraint)));
        }
    }
}
