using PrivaLix.debug;

namespace PrivaLix
{
    /// <summary>
    /// Store screenshot mode (debug menu): a preset names the screen it is made for; while it runs
    /// the app hides ads (CoreRun.Screenshot_Modus) and leaves timed layers and notification
    /// resyncs alone.
    /// </summary>
    public class CoreScreenshot
    {
        public const string Android_5 = "Android_5";
        public const string iPhone_5_5 = "iPhone_5_5";
        public const string iPhone_6_5 = "iPhone_6_5";
        public const string iPad_12_9 = "iPad_12_9";

        public static bool Screenshot_Is_Running { get; private set; } = false;

        public static void Screenshot_Prepare(string Preset, bool Resume_Progress)
        {
            CoreLog.debug("CoreScreenshot Screenshot_Prepare " + Preset + " resume " + Resume_Progress);
            Screenshot_Is_Running = true;
            CoreRun.Screenshot_Modus = true;
        }
    }
}
