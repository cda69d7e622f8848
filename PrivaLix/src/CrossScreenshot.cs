using System;
using System.Linq;
using PrivaLix.interfaces;

namespace PrivaLix
{
    /// <summary>
    /// Cross platform implemetations for Screenshot
    /// </summary>
    public static class CrossScreenshot
    {
        public static Boolean IsSupported
        {
            get {
                if (implementation.Value != null)
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Current Screenshot Implementation
        /// </summary>
        public static IScreenshot Current
        {
            get {
                var ret = implementation.Value;

                if (ret == null)
                    throw NotImplementedInReferenceAssembly();
                return ret;
            }
        }

        static System.Lazy<IScreenshot> implementation = new Lazy<IScreenshot>(() => CreateScreenshot(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        static IScreenshot CreateScreenshot()
        {
#if NETSTANDARD1_0 || NETSTANDARD2_0 || WINDOWS_UWP || TIZEN || APPLETV || MONOMAC
            return null;
#else
            return new ScreenshotImplementation();
#endif
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return
                new NotImplementedException(
                    "This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
