// Stand-in for the animation Ticker of Xamarin.Forms' Android platform (driven by Android's
// frame callbacks there): while animations run it signals them on the main thread every frame.
using System;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidTicker : Ticker
    {
        private static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(16);
        private readonly object gate = new object();
        private bool enabled;

        protected override void EnableTimer()
        {
            lock (gate)
            {
                if (enabled)
                {
                    return;
                }
                enabled = true;
            }
            MainThreadQueue.PostDelayed(Frame, Tick);
        }

        protected override void DisableTimer()
        {
            lock (gate)
            {
                enabled = false;
            }
        }

        private void Tick()
        {
            lock (gate)
            {
                if (!enabled)
                {
                    return;
                }
            }
            SendSignals(-1);
            lock (gate)
            {
                if (!enabled)
                {
                    return;
                }
            }
            MainThreadQueue.PostDelayed(Frame, Tick);
        }
    }
}
