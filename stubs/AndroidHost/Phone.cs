// The stand-in phone (plays the Android host's part): it runs the app's activities (the one marked
// [Activity(MainLauncher = true)] first) through their lifecycle on the one main thread, keeps the
// app's data in its data folder, shows the visible page as text and takes typed commands. The console
// (Program) and the tests drive this same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Plugin.FirebasePushNotification;
using Plugin.LocalNotification;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Activity = Android.App.Activity;
using Application = Xamarin.Forms.Application;

namespace AndroidHost
{
    /// <summary>
    /// Acts as the device around the app. It finds the launcher activity by its attribute, keeps an
    /// activity stack and drives each activity's lifecycle on the one MainThreadQueue thread. It
    /// also routes the platform's static events into a log and turns typed commands into taps, keys
    /// and push deliveries. After each command, Settle waits until the main thread, pending starts
    /// and the thread pool are quiet and the screen text has stopped changing, then the queued
    /// messages and the screen are returned. Observe sends Appearing and Disappearing as pages
    /// enter or leave the visible chain.
    /// </summary>
    public class Phone : IActivityHost
    {
        public const string Help =
@"commands:
  screen                 show the screen again
  tap N | tap TEXT       tap element N (button, tappable view, list item, cell, tab, toolbar item)
  type N TEXT            type TEXT into entry/editor N (replaces its text)
  enter N                press the keyboard's done key in entry N
  pick N INDEX|TEXT      choose an item of picker N
  date N yyyy-MM-dd      set date picker N
  time N HH:mm           set time picker N
  toggle N               flip switch/checkbox N
  back                   the Back key
  menu                   open/close the flyout menu
  push k=v;k=v           deliver a push data message
  notifications          list the notification tray
  notifications tap N    tap notification N
  launch                 start the app from the home screen (after it was closed)
  quit";

        readonly List<Activity> stack = new List<Activity>();
        readonly object stackGate = new object();
        readonly List<string> log = new List<string>();
        readonly List<string> pendingMessages = new List<string>();
        Type launcherType;
        int pendingStarts;
        Screen lastScreen;

        /// <summary>How long the screen must stay unchanged before a command counts as done.</summary>
        public TimeSpan QuietPeriod { get; set; } = TimeSpan.FromMilliseconds(500);

        /// <summary>The longest a command waits for the app to settle.</summary>
        public TimeSpan SettleTimeout { get; set; } = TimeSpan.FromSeconds(20);

        public string DataDir { get; private set; }

        public bool IsQuit { get; private set; }

        /// <summary>Everything the phone reported besides screens (crashes, opened URLs, device actions).</summary>
        public IReadOnlyList<string> Log
        {
            get { lock (log) return log.ToList(); }
        }

        /// <summary>The activities, bottom first.</summary>
        public IReadOnlyList<Activity> Activities
        {
            get { lock (stackGate) return stack.ToList(); }
        }

        public Activity TopActivity
        {
            get { lock (stackGate) return stack.Count > 0 ? stack[stack.Count - 1] : null; }
        }

        // ---------------------------------------------------------------- start

        /// <summary>Starts the app from the launcher activity found in the loaded assemblies (the head).</summary>
        public string Start(string dataDir)
        {
            return Start(dataDir, FindLauncherActivity());
        }

        public string Start(string dataDir, Type launcherActivity)
        {
            launcherType = launcherActivity ?? throw new ArgumentNullException(nameof(launcherActivity));
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);

            // The app's own storage on the phone: everything under the data folder.
            Xamarin.Essentials.FileSystem.AppDataDirectory = DataDir;
            PCLStorage.FileSystem.Root_Path = DataDir;
            // The app's isolated store (Forms' Application.Properties, System.IO.IsolatedStorage)
            // lies under LocalApplicationData: the data dir, fixed by the first store a process opens.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataDir);
            FirebasePushNotificationManager.Token_File = Path.Combine(DataDir, "firebase_token");

            ActivityHost.Current = this;
            active = this;
            HookEvents();

            Launch();
            Settle();
            return TakeMessages() + Screen();
        }

        // The platform's events are static; they go to the phone started last.
        static Phone active;
        static bool hooked;

        static void HookEvents()
        {
            if (hooked)
                return;
            hooked = true;
            MainThreadQueue.UnhandledException += e => active?.Report("» the app crashed: " + e);
            AndroidPlatformServices.UriOpened += uri => active?.Report("» opened " + uri);
            AndroidPlatformServices.QuitRequested += () => active?.Report("» the app asked to quit");
            Xamarin.Essentials.DeviceOutput.Performed += line => active?.Report(line);
        }

        static Type FindLauncherActivity()
        {
            try
            {
                Assembly.Load("EVTEREXDroid");
            }
            catch (Exception)
            {
                // No head assembly beside the phone: look in what is loaded.
            }
            var found = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type t in types)
                {
                    if (typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                        found.Add(t);
                }
            }
            if (found.Count == 0)
                throw new InvalidOperationException("No activity with [Activity(MainLauncher = true)] is loaded (is the head EVTEREXDroid built?).");
            return found.OrderByDescending(t => t.Assembly.GetName().Name == "EVTEREXDroid").First();
        }

        /// <summary>The launcher's intent, as the home screen (or a notification) starts the app with.</summary>
        void Launch(Action<Intent> extras = null)
        {
            var intent = new Intent(Android.App.Application.Context, launcherType) { Action = "android.intent.action.MAIN" };
            extras?.Invoke(intent);
            StartActivity(Android.App.Application.Context, intent);
        }

        // ---------------------------------------------------------------- the activity manager

        public void StartActivity(Context from, Intent intent)
        {
            // An intent with no component fails here with InvalidOperationException, while
            // Android's startActivity throws ActivityNotFoundException.
            if (intent.ComponentType == null)
                throw new InvalidOperationException("No activity found to handle the intent (action " + intent.Action + ").");
            Interlocked.Increment(ref pendingStarts);
            MainThreadQueue.Post(() =>
            {
                try
                {
                    StartOnMain(intent);
                }
                finally
                {
                    Interlocked.Decrement(ref pendingStarts);
                }
            });
        }

        void StartOnMain(Intent intent)
        {
            Type type = intent.ComponentType;
            ActivityAttribute attribute = type.GetCustomAttribute<ActivityAttribute>();
            Android.Content.PM.LaunchMode mode = attribute?.LaunchMode ?? Android.Content.PM.LaunchMode.Multiple;
            Activity top = TopActivity;

            // singleTop: the activity on top gets the intent; singleTask: the one in the task does,
            // and the activities above it are closed.
            Activity existing = null;
            // SingleInstance is handled like SingleTask within the one shared stack, while on
            // Android a singleInstance activity lives alone in its own task, so activities it
            // starts go to another task.
            if (mode == Android.Content.PM.LaunchMode.SingleTop && top != null && top.GetType() == type && !top.IsFinishing)
                existing = top;
            else if (mode == Android.Content.PM.LaunchMode.SingleTask || mode == Android.Content.PM.LaunchMode.SingleInstance)
                existing = Activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            if (existing != null)
            {
                if (existing != top)
                {
                    foreach (Activity above in Activities.SkipWhile(a => a != existing).Skip(1).Reverse().ToList())
                        Close(above);
                }
                else
                {
                    ActivityLifecycle.Pause(existing);
                }
                ActivityLifecycle.NewIntent(existing, intent);
                ActivityLifecycle.Resume(existing);
                Remember("activity " + type.Name + " got a new intent");
                return;
            }

            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            if (top != null)
                ActivityLifecycle.Pause(top);
            lock (stackGate)
                stack.Add(activity);
            Remember("activity " + type.Name + " starts");
            // Create always gets a null bundle because activities are never destroyed and
            // recreated here (rotation, process death), so Android's saved-state path never runs.
            ActivityLifecycle.Create(activity, null);
            ActivityLifecycle.Start(activity);
            ActivityLifecycle.Resume(activity);
            if (top != null)
            {
                ActivityLifecycle.Stop(top);
                // noHistory: the activity leaves the stack once the user has moved on.
                if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true && !top.IsFinishing)
                    top.Finish();
            }
        }

        public void Finish(Activity activity)
        {
            MainThreadQueue.Post(() => Close(activity));
        }

        /// <summary>Takes the activity off the stack; the one below comes back when it was on top.</summary>
        void Close(Activity activity)
        {
            bool wasTop;
            Activity below;
            lock (stackGate)
            {
                int index = stack.IndexOf(activity);
                if (index < 0)
                    return;
                wasTop = index == stack.Count - 1;
                stack.RemoveAt(index);
                below = wasTop && stack.Count > 0 ? stack[stack.Count - 1] : null;
            }
            if (wasTop)
                ActivityLifecycle.Pause(activity);
            if (below != null)
            {
                ActivityLifecycle.Start(below);
                ActivityLifecycle.Resume(below);
            }
            ActivityLifecycle.Stop(activity);
            ActivityLifecycle.Destroy(activity);
            Remember("activity " + activity.GetType().Name + " closed");
        }

        public void RunOnUiThread(Action action)
        {
            if (MainThreadQueue.IsMainThread)
                action();
            else
                MainThreadQueue.Post(action);
        }

        // ---------------------------------------------------------------- screen

        /// <summary>The visible screen as text; the numbers it shows are the ones the commands take.</summary>
        public string Screen()
        {
            Screen screen = MainThreadQueue.Invoke(Observe);
            lastScreen = screen;
            return screen.Text;
        }

        /// <summary>The number of the first element on the screen whose text contains text; -1 when none.</summary>
        public int Find(string text)
        {
            if (lastScreen == null)
                Screen();
            Screen.Target target = lastScreen.Find(text);
            return target?.Number ?? -1;
        }

        // ---------------------------------------------------------------- commands

        /// <summary>Runs one command and gives what the phone shows then.</summary>
        public string Run(string command)
        {
            command = (command ?? "").Trim();
            if (IsQuit)
                return "the phone is off";
            string verb = command.Split(' ', 2)[0].ToLowerInvariant();
            string rest = command.Length > verb.Length ? command.Substring(verb.Length).Trim() : "";
            try
            {
                switch (verb)
                {
                    case "":
                    case "screen":
                        return TakeMessages() + Screen();
                    case "help":
                        return Help;
                    case "quit":
                    case "exit":
                        IsQuit = true;
                        return "bye";
                    case "back":
                        Activity top = TopActivity;
                        if (top == null)
                            return "(the app is closed)";
                        MainThreadQueue.Invoke(() => top.OnBackPressed());
                        break;
                    case "menu":
                        MainThreadQueue.Invoke(ToggleMenu);
                        break;
                    case "launch":
                        // launch refuses while an activity is up, while Android's home screen
                        // would bring the running task to the front.
                        if (TopActivity != null)
                            return "the app is running already";
                        Launch();
                        break;
                    case "push":
                        Push(rest);
                        break;
                    case "notifications":
                        if (rest.StartsWith("tap", StringComparison.OrdinalIgnoreCase))
                        {
                            string result = TapNotification(rest.Substring(3).Trim());
                            if (result != null)
                                return result;
                            break;
                        }
                        return Tray();
                    case "tap":
                    case "type":
                    case "enter":
                    case "pick":
                    case "date":
                    case "time":
                    case "toggle":
                        string error = OnTarget(verb, rest);
                        if (error != null)
                            return error;
                        break;
                    default:
                        return "unknown command: " + verb + "\n" + Help;
                }
            }
            catch (Exception e)
            {
                Report("» error: " + e.GetType().Name + ": " + e.Message);
            }
            Settle();
            return TakeMessages() + Screen();
        }

        string OnTarget(string verb, string rest)
        {
            if (lastScreen == null)
                Screen();
            string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return "which element? (" + verb + " N ...)";
            Screen.Target target;
            string argument = parts.Length > 1 ? parts[1] : "";
            if (int.TryParse(parts[0], out int number))
                target = lastScreen.Targets.FirstOrDefault(t => t.Number == number);
            else if (verb == "tap")
            {
                target = lastScreen.Find(rest);
                argument = "";
            }
            else
                return "which element? (" + verb + " N ...)";
            if (target == null)
                return "no element " + parts[0] + " on the screen";
            string error = null;
            MainThreadQueue.Invoke(() => error = target.Act(verb, argument));
            return error;
        }

        void ToggleMenu()
        {
            Page page = Application.Current?.MainPage;
            while (page != null)
            {
                if (page is FlyoutPage flyout)
                {
                    flyout.IsPresented = !flyout.IsPresented;
                    return;
                }
                page = (page as NavigationPage)?.CurrentPage ?? (page as TabbedPage)?.CurrentPage;
            }
            Report("» this screen has no menu");
        }

        /// <summary>A data message from the push service, received off the main thread as on Android.</summary>
        void Push(string rest)
        {
            var data = new Dictionary<string, object>();
            foreach (string pair in rest.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0)
                    throw new FormatException("push takes key=value pairs separated by ';'");
                data[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1);
            }
            Task.Run(() => CrossFirebasePushNotification.Current.Deliver_Data_Message(data)).GetAwaiter().GetResult();
            Report("» push delivered (" + data.Count + " keys)");
        }

        List<Tray_Entry> TrayEntries() => NotificationCenter.Current.Tray.ToList();

        string Tray()
        {
            List<Tray_Entry> entries = TrayEntries();
            if (entries.Count == 0)
                return "(no notifications)";
            var sb = new StringBuilder();
            for (int i = 0; i < entries.Count; i++)
            {
                Tray_Entry e = entries[i];
                sb.Append(e.Is_Shown ? "[" + (i + 1) + "] " : "    (scheduled " + e.Notify_Time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + ") ");
                sb.Append(e.Request.Title);
                if (!string.IsNullOrEmpty(e.Request.Description))
                    sb.Append(" — ").Append(e.Request.Description);
                sb.AppendLine();
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// As on Android: the notification leaves the tray and the app's launcher activity starts
        /// with the request in the extra Plugin.LocalNotification.RETURN_REQUEST.
        /// </summary>
        string TapNotification(string which)
        {
            List<Tray_Entry> entries = TrayEntries();
            if (!int.TryParse(which, out int n) || n < 1 || n > entries.Count || !entries[n - 1].Is_Shown)
                return "no shown notification " + which;
            NotificationRequest request = entries[n - 1].Request;
            NotificationCenter.Current.Cancel(request.NotificationId);
            Launch(intent => intent.PutExtra(NotificationCenter.ReturnRequest, NotificationCenter.Return_Request_Extra(request)));
            return null;
        }

        // ---------------------------------------------------------------- waiting and reporting

        /// <summary>Waits until the main thread is idle and the screen has stayed the same for QuietPeriod.</summary>
        public void Settle()
        {
            DateTime deadline = DateTime.UtcNow + SettleTimeout;
            int poolBaseline = BusyPoolThreads();
            string last = null;
            DateTime since = DateTime.UtcNow;
            while (DateTime.UtcNow < deadline)
            {
                MainThreadQueue.RunUntilIdle(deadline - DateTime.UtcNow);
                string now = MainThreadQueue.Invoke(Observe).Text;
                if (now != last || Volatile.Read(ref pendingStarts) > 0 || BackgroundBusy(poolBaseline))
                {
                    last = now;
                    since = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - since >= QuietPeriod)
                    return;
                Thread.Sleep(50);
            }
        }

        /// <summary>Work queued to or running on the thread pool beyond what ran when the wait began.</summary>
        static bool BackgroundBusy(int baseline)
        {
            return ThreadPool.PendingWorkItemCount > 0 || BusyPoolThreads() > baseline;
        }

        static int BusyPoolThreads()
        {
            ThreadPool.GetMaxThreads(out int max, out int _);
            ThreadPool.GetAvailableThreads(out int available, out int _);
            return max - available;
        }

        // ---------------------------------------------------------------- pages appearing

        readonly List<Page> appeared = new List<Page>();
        Application appearedApp;

        /// <summary>
        /// Sends Appearing / Disappearing as the platform's renderers do when pages come into view
        /// or leave it (navigation, tabs, the flyout, modal pages), then reads the screen. Main thread.
        /// </summary>
        Screen Observe()
        {
            try
            {
                UpdateAppearing();
            }
            catch (Exception e)
            {
                Report("» the app crashed: " + e);
            }
            return AndroidHost.Screen.Capture(this);
        }

        void UpdateAppearing()
        {
            Application app = Application.Current;
            if (app != appearedApp)
            {
                appeared.Clear();
                appearedApp = app;
            }
            if (!(TopActivity is FormsAppCompatActivity) || app?.MainPage == null)
                return;
            var visible = new List<Page>();
            IReadOnlyList<Page> modals = app.MainPage.Navigation.ModalStack;
            Page root = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            // The page in view fills the screen, as the platform lays it out.
            Rectangle screen = ScreenBounds();
            if (root.Bounds != screen)
                root.Layout(screen);
            VisibleChain(root, visible);
            foreach (Page gone in appeared.Where(p => !visible.Contains(p)).Reverse().ToList())
            {
                appeared.Remove(gone);
                gone.SendDisappearing();
            }
            foreach (Page shown in visible.Where(p => !appeared.Contains(p)).ToList())
            {
                appeared.Add(shown);
                shown.SendAppearing();
            }
        }

        /// <summary>The screen in device-independent units, from the display the phone reports.</summary>
        static Rectangle ScreenBounds()
        {
            Xamarin.Essentials.DisplayInfo display = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
            double density = display.Density > 0 ? display.Density : 1;
            return new Rectangle(0, 0, Math.Round(display.Width / density), Math.Round(display.Height / density));
        }

        static void VisibleChain(Page page, List<Page> chain)
        {
            if (page == null)
                return;
            chain.Add(page);
            switch (page)
            {
                case FlyoutPage flyout:
                    if (flyout.IsPresented)
                        VisibleChain(flyout.Flyout, chain);
                    VisibleChain(flyout.Detail, chain);
                    return;
                case NavigationPage navigation:
                    VisibleChain(navigation.CurrentPage, chain);
                    return;
                case TabbedPage tabbed:
                    VisibleChain(tabbed.CurrentPage, chain);
                    return;
                case CarouselPage carousel:
                    VisibleChain(carousel.CurrentPage, chain);
                    return;
            }
        }

        internal void Report(string line)
        {
            Remember(line);
            lock (pendingMessages)
                pendingMessages.Add(line);
        }

        void Remember(string line)
        {
            lock (log)
                log.Add(line);
        }

        string TakeMessages()
        {
            lock (pendingMessages)
            {
                if (pendingMessages.Count == 0)
                    return "";
                string text = string.Join("\n", pendingMessages) + "\n";
                pendingMessages.Clear();
                return text;
            }
        }
    }
}
