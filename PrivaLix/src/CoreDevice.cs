/*
 * Holds integer platform codes: zero for missing, one for Android, two for iOS.
 */
namespace PrivaLix
{
    public class CoreDevice
    {
        public CoreDevice()
        {
        }

        public static readonly int Missing = 0;
        public static readonly int Android = 1;
        public static readonly int iOS = 2;
    }
}
