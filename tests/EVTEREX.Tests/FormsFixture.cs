using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace EVTEREX.Tests
{
    /// <summary>
    /// Tests that use Xamarin.Forms share its global state (Device, Application.Current), so they
    /// run one after another in this collection, on the stand-in phone's main thread.
    /// </summary>
    [CollectionDefinition("Forms", DisableParallelization = true)]
    public class FormsCollection
    {
    }

    public static class FormsFixture
    {
        /// <summary>Runs Forms.Init (once) as a MainActivity does, then the func on the main thread.</summary>
        public static T OnMainThread<T>(Func<T> func)
        {
            Forms.Init(null, null);
            return MainThreadQueue.Invoke(func);
        }

        public static void OnMainThread(Action action)
        {
            OnMainThread<object>(() => { action(); return null; });
        }
    }
}
