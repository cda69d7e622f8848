// Stand-in for Android's main (UI) thread and its Looper/Handler queue, which Xamarin.Forms'
// Android platform posts to (BeginInvokeOnMainThread, StartTimer, the animation Ticker).
// One dedicated thread runs the queued work in order; delayed work runs when it falls due.
// Tests and the phone stand-in run code on it with Post / Invoke / InvokeAsync and wait for
// it with RunUntilIdle.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Platform.Android
{
    public static class MainThreadQueue
    {
        private static readonly object gate = new object();
        private static readonly Queue<Action> ready = new Queue<Action>();
        private static readonly List<KeyValuePair<DateTime, Action>> delayed = new List<KeyValuePair<DateTime, Action>>();
        private static Thread thread;
        private static bool running;
        private static Exception pending;

        /// <summary>
        /// Raised on the main thread when queued work throws (as an app crash would be reported).
        /// Without a handler the exception is kept and rethrown by the next RunUntilIdle.
        /// </summary>
        public static event Action<Exception> UnhandledException;

        /// <summary>True on the main thread.</summary>
        public static bool IsMainThread
        {
            get { return thread != null && Thread.CurrentThread == thread; }
        }

        /// <summary>Starts the main thread (once); Post and Invoke start it as well.</summary>
        public static void Start()
        {
            lock (gate)
            {
                if (thread != null)
                {
                    return;
                }
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
            }
        }

        /// <summary>Queues work for the main thread and returns at once.</summary>
        public static void Post(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            Start();
            lock (gate)
            {
                ready.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Queues work for the main thread once the delay has passed.</summary>
        public static void PostDelayed(TimeSpan delay, Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            Start();
            lock (gate)
            {
                DateTime due = DateTime.UtcNow + (delay > TimeSpan.Zero ? delay : TimeSpan.Zero);
                int index = delayed.FindIndex(d => d.Key > due);
                delayed.Insert(index < 0 ? delayed.Count : index, new KeyValuePair<DateTime, Action>(due, action));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the func on the main thread and waits for its result (inline when already there).</summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
            {
                return func();
            }
            return InvokeAsync(func).GetAwaiter().GetResult();
        }

        public static void Invoke(Action action)
        {
            Invoke<object>(() => { action(); return null; });
        }

        /// <summary>Runs the func on the main thread; the task ends with its result or exception.</summary>
        public static Task<T> InvokeAsync<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    tcs.SetResult(func());
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Waits until the main thread has no work ready (delayed work not yet due does not count).
        /// On the main thread itself it runs the ready work inline. Rethrows work's exception that
        /// no UnhandledException handler took. False when the timeout passed first.
        /// </summary>
        public static bool RunUntilIdle(TimeSpan? timeout = null)
        {
            Start();
            DateTime end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
            if (IsMainThread)
            {
                Action action;
                while (DateTime.UtcNow < end && (action = TakeReady()) != null)
                {
                    Run(action);
                }
            }
            else
            {
                lock (gate)
                {
                    while (running || ready.Count > 0 || DueCount() > 0)
                    {
                        TimeSpan left = end - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero)
                        {
                            break;
                        }
                        Monitor.Wait(gate, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
                    }
                }
            }
            Exception e = Interlocked.Exchange(ref pending, null);
            if (e != null)
            {
                ExceptionDispatchInfo.Capture(e).Throw();
            }
            lock (gate)
            {
                return ready.Count == 0 && DueCount() == 0 && (!running || IsMainThread);
            }
        }

        private static int DueCount()
        {
            DateTime now = DateTime.UtcNow;
            return delayed.FindAll(d => d.Key <= now).Count;
        }

        private static Action TakeReady()
        {
            lock (gate)
            {
                MoveDue();
                return ready.Count > 0 ? ready.Dequeue() : null;
            }
        }

        private static void MoveDue()
        {
            DateTime now = DateTime.UtcNow;
            while (delayed.Count > 0 && delayed[0].Key <= now)
            {
                ready.Enqueue(delayed[0].Value);
                delayed.RemoveAt(0);
            }
        }

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
            while (true)
            {
                Action action;
                lock (gate)
                {
                    while (true)
                    {
                        MoveDue();
                        if (ready.Count > 0)
                        {
                            action = ready.Dequeue();
                            running = true;
                            break;
                        }
                        running = false;
                        Monitor.PulseAll(gate);
                        if (delayed.Count > 0)
                        {
                            TimeSpan wait = delayed[0].Key - DateTime.UtcNow;
                            Monitor.Wait(gate, wait > TimeSpan.Zero ? wait : TimeSpan.Zero);
                        }
                        else
                        {
                            Monitor.Wait(gate);
                        }
                    }
                }
                Run(action);
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Action<Exception> handler = UnhandledException;
                if (handler != null)
                {
                    handler(e);
                }
                else
                {
                    Interlocked.CompareExchange(ref pending, e, null);
                }
            }
        }

        /// <summary>Makes awaits on the main thread continue there, as on Android.</summary>
        private sealed class MainThreadSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainThreadQueue.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                MainThreadQueue.Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
