using System.Net;
using System.Runtime.Serialization.Json;

namespace ToolSet.ColorPicker.TorroLor.Common.Helpers
{
    /// <summary>
    /// Provides useful methods for loading data from the Internet
    /// (in the scope of the repository).
    /// </summary>
    public static class WebClientHelper
    {
        /// <summary>
        /// Deserializes a JSON object located on the specified url to the specified <typeparamref name="T"/> type.
        /// </summary>
        public static T DownloadJsonModel<T>(string url) where T : class
        {
            // Both the client and the response stream are disposed when ReadObject returns, so the
            // whole model is read before the connection closes.
            using (var webClient = new WebClient())
            using (var stream = webClient.OpenRead(url))
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                return (T)serializer.ReadObject(stream);
            }
        }
    }
}
