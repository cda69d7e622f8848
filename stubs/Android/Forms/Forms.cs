// Stand-in for Xamarin.Forms.Forms of Xamarin.Forms' Android platform assembly: Init, which a
// MainActivity calls as Forms.Init(this, savedInstanceState), installs the platform services
// (main thread, timers, Ticker, named sizes, measuring), Device.Info, the phone idiom, the system
// resources that Application's constructor needs and the store of Application.Properties.
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly object gate = new object();

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// activity: the Android activity (Context), bundle: its saved state; both as object until
        /// the Android types stand here. A second call (another activity) keeps what is set.
        /// </summary>
        public static void Init(object activity, object bundle)
        {
            lock (gate)
            {
                if (IsInitialized)
                {
                    return;
                }
                MainThreadQueue.Start();
                Device.PlatformServices = new AndroidPlatformServices();
                Device.Info = new AndroidDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlowDirection(FlowDirection.LeftToRight);
                DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
                DependencyService.Register<IDeserializer, Deserializer>();
                IsInitialized = true;
            }
        }
    }
}
