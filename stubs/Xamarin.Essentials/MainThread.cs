// Stand-in for Xamarin.Essentials' MainThread: the phone's main thread is the one behind
// Xamarin.Forms' Device.PlatformServices (its work queue); without a platform (e.g. in a test)
// the calling thread acts as the main thread.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread
        {
            get
            {
                try
                {
                    return !Device.PlatformServices.IsInvokeRequired;
                }
                catch (InvalidOperationException)
                {
                    // Forms.Init has not run: no platform, no other main thread.
                    return true;
                }
            }
        }

        /// <summary>
        /// Runs the action at once when called on the main thread, else queues it there.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
            }
            else
            {
                Device.PlatformServices.BeginInvokeOnMainThread(action);
            }
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync<object>(new Func<object>(() => { action(); return null; }));
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            BeginInvokeOnMainThread(() =>
            {
                try
                {
                    tcs.TrySetResult(func());
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }
    }
}
