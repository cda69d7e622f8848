// Stand-in for the IDeserializer of Xamarin.Forms' Android platform: Application.Properties
// kept as "PropertyStore.forms" in the app's isolated store (GetUserStoreForApplication).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Reads and writes the string-keyed property dictionary as binary XML in one file of the app's
    /// store, giving null when the file is missing or empty. A file that cannot be deserialized
    /// throws here, while Xamarin.Forms' own Android deserializer catches that and returns null.
    /// </summary>
    internal class Deserializer : IDeserializer
    {
        private const string PropertyStoreFile = "PropertyStore.forms";
        private static readonly Type[] KnownTypes = { typeof(string), typeof(bool), typeof(int), typeof(long), typeof(float), typeof(double), typeof(decimal), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan), typeof(Guid) };

        public async Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IIsolatedStorageFile store = Device.PlatformServices.GetUserStoreForApplication();
            if (!await store.GetFileExistsAsync(PropertyStoreFile).ConfigureAwait(false))
            {
                return null;
            }
            using (Stream stream = await store.OpenFileAsync(PropertyStoreFile, FileMode.Open, FileAccess.Read).ConfigureAwait(false))
            {
                if (stream.Length == 0)
                {
                    return null;
                }
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
                {
                    var serializer = new DataContractSerializer(typeof(Dictionary<string, object>), KnownTypes);
                    return (IDictionary<string, object>)serializer.ReadObject(reader);
                }
            }
        }

        public async Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            IIsolatedStorageFile store = Device.PlatformServices.GetUserStoreForApplication();
            using (Stream stream = await store.OpenFileAsync(PropertyStoreFile, FileMode.Create, FileAccess.Write).ConfigureAwait(false))
            using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                var serializer = new DataContractSerializer(typeof(Dictionary<string, object>), KnownTypes);
                serializer.WriteObject(writer, new Dictionary<string, object>(properties));
                writer.Flush();
            }
        }
    }
}
