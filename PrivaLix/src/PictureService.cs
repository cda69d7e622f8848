using System;
using System.Linq;
using PrivaLix.interfaces;
using Xamarin.Forms;

namespace PrivaLix
{
    public class PictureService
    {

        public static IPictureService Current
        {
            get {
                var ret = Implementation.Value;

                if (ret == null)
                    throw NotImplementedInReferenceAssembly();

                return ret;
            }
        }

        static Lazy<IPictureService> Implementation = new Lazy<IPictureService>(() => CreatePictureService(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        static IPictureService CreatePictureService()
        {

#if NETSTANDARD1_0 || NETSTANDARD2_0 || WINDOWS_UWP || TIZEN || APPLETV
            return null;
#else
            return new PictureServiceImplementation();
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
