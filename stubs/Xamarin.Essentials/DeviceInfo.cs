// Stand-in for Xamarin.Essentials' DeviceInfo and DevicePlatform: the stand-in phone.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// These properties can be set here, while Xamarin.Essentials makes them read-only and reads
    /// them from the real phone; VersionString here gives the host computer's OS version.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Model { get; set; } = "AndroidHost";

        public static string Manufacturer { get; set; } = "stubs";

        public static string VersionString { get; set; } = Environment.OSVersion.Version.ToString();

        public static DevicePlatform Platform { get; set; } = DevicePlatform.Android;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string devicePlatform;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        DevicePlatform(string devicePlatform)
        {
            this.devicePlatform = devicePlatform;
        }

        public bool Equals(DevicePlatform other) => devicePlatform == other.devicePlatform;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => devicePlatform == null ? 0 : devicePlatform.GetHashCode();

        public override string ToString() => devicePlatform ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }
}
