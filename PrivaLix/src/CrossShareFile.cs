/*
 * Exposes the platform share-file service as a lazily created singleton, reached through Current,
 * which throws NotImplementedException when the factory yields null.
 */
using PrivaLix.interfaces;
using System;
using Xamarin.Forms;

namespace PrivaLix
{
    /// <summary>
    /// Cross platform implemetations for ShareFile
    /// </summary>
    public class CrossShareFile
    {
        /// <summary>
        /// Current ShareFile Implementation
        /// </summary>
        public static IShareFile Current
        {
            get
            {
                var ret = Implementation.Value;

                if (ret == null)
                    throw NotImplementedInReferenceAssembly();
                return ret;
            }
        }
        
        /// <summary>
        /// With PublicationOnly, concurrent first calls may each run the factory, but only the
        /// first instance to finish is kept. A factory exception is not cached, so the next access
        /// tries again.
        /// </summary>
        static Lazy<IShareFile> Implementation = new Lazy<IShareFile>(() => CreateShareFile(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        static IShareFile CreateShareFile()
        {
            return new ShareFileImplementation();
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return
                new NotImplementedException(
                    "This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
